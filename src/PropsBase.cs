/*
 * Drives one prop button in the play screen, chosen by PropsCate. Start finds the child widgets
 * and sets the button's look. While the tutorial step GuideIndex is below Unlock, the button is
 * grey and disabled unless the player holds at least one of that prop; from Unlock on, Start
 * enables it. Update copies the matching stock count to the badge and hides the badge at zero. For
 * Spider it also runs a one-time guide arrow and dim mask, which end when the player selects the
 * spider button.
 */
using DG.Tweening;
using Language;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PropsBase : MonoBehaviour {

	public Material Gray;
	Button btn;
	Image im_btn;
	Image im_pgs;
	Image im_count;
	Image im_mask;
	Text lb_count;
	Transform arrow;
	/// <summary>
	/// Tutorial step from which Start enables the button; at exactly this step the Spider guide
	/// runs.
	/// </summary>
	public int Unlock = 0;
	public PropsCate PropsCate;

	bool checkArrow = false;
	bool spiderCheck = false;
	Color white=new Color(1,1,1,1);
	/// <summary>
	/// Grey tint for the disabled look, 140 of 255 per channel.
	/// </summary>
	Color gray=new Color(140f/255,140f/255,140f/255,1f);
	// Use this for initialization
	void Start () {
		btn = transform.Find ("btn").GetComponent<Button> ();
		im_btn = btn.GetComponent<Image> ();
		im_count = transform.Find ("im_Count").GetComponent<Image> ();
		lb_count = im_count.transform.Find ("lb_Count").GetComponent<Text> ();
		// Widgets are looked up by child name, so the prefab must keep btn, im_Count and lb_Count.
		if (GameDataManager.GameData.GuideIndex < Unlock) {
			bool isgray=true;
			switch (PropsCate) {
			case PropsCate.Wall:
				isgray = GameDataManager.GameData.PlayerWall <= 0;
				break;
			case PropsCate.Push:
				isgray = GameDataManager.GameData.PlayerPush <= 0;
				break;
			case PropsCate.Spider:
				isgray = GameDataManager.GameData.PlayerSpider <= 0;
				// The Spider guide parts are found here and stay hidden until Update shows them.
				checkArrow = true;
				arrow = transform.Find ("arrow");
				arrow.gameObject.SetActive (false);
				im_mask = transform.Find ("mask").GetComponent<Image> ();
				im_mask.gameObject.SetActive (false);
				break;
			case PropsCate.SlotLarger:
				isgray = GameDataManager.GameData.PlayerSlotLarge <= 0;
				break;
			default:
				break;
			}
			if (isgray) {
				btn.interactable = false;
				im_btn.color = gray;
				im_count.color = gray;

			} else {
				btn.interactable = true;
				im_btn.color = white;
				im_count.color = white;
			}

		} else {
			btn.interactable = true;
			im_btn.color = white;
			im_count.color = white;
			switch (PropsCate) {
			case PropsCate.Wall:
				
				break;
			case PropsCate.Push:
				
				break;
			case PropsCate.Spider:
				if (GameDataManager.GameData.GuideIndex == Unlock) {
					checkArrow = true;
					arrow = transform.Find ("arrow");
					arrow.gameObject.SetActive (false);
					im_mask = transform.Find ("mask").GetComponent<Image> ();
					im_mask.gameObject.SetActive (false);
				}

				break;
			default:
				break;
			}
		}
	}

	/// <param name="isgray">If set to <c>true</c> isgray.</param>
	public void ChangeState(bool isgray){
		if (isgray) {
			btn.interactable = false;
			im_btn.color = gray;
			im_count.color = gray;

		} else {
			btn.interactable = true;
			im_btn.color = white;
			im_count.color = white;
		}
	}
	// Update is called once per frame
	void Update () {
		switch (PropsCate) {
		case PropsCate.Wall:
			// The label is rewritten only when its text differs from the count; the badge hides at
			// zero.
			if (lb_count.text != GameDataManager.GameData.PlayerWall.ToString()) {
				lb_count.text = GameDataManager.GameData.PlayerWall.ToString ();
				if (GameDataManager.GameData.PlayerWall == 0) {
					if (im_count.gameObject.activeSelf) {
						im_count.gameObject.SetActive (false);
					}
				} else {
					if (!im_count.gameObject.activeSelf) {
						im_count.gameObject.SetActive (true);
					}
				}
			}
			break;
		case PropsCate.Push:
			if (lb_count.text != GameDataManager.GameData.PlayerPush.ToString()) {
				lb_count.text = GameDataManager.GameData.PlayerPush.ToString ();
				if (GameDataManager.GameData.PlayerPush == 0) {
					if (im_count.gameObject.activeSelf) {
						im_count.gameObject.SetActive (false);
					}
				} else {
					if (!im_count.gameObject.activeSelf) {
						im_count.gameObject.SetActive (true);
					}
				}
			}		
			break;
		case PropsCate.SlotLarger:
			if (lb_count.text != GameDataManager.GameData.PlayerSlotLarge.ToString()) {
				lb_count.text = GameDataManager.GameData.PlayerSlotLarge.ToString ();
				if (GameDataManager.GameData.PlayerSlotLarge == 0) {
					if (im_count.gameObject.activeSelf) {
						im_count.gameObject.SetActive (false);
					}
				} else {
					if (!im_count.gameObject.activeSelf) {
						im_count.gameObject.SetActive (true);
					}
				}
			}
			break;
		case PropsCate.Spider:
			// On the first frame at the Unlock step, if Start prepared the guide, this enables the
			// button, bounces the arrow between x -70 and -55 every 0.6 s without end, and fades
			// the mask to alpha 98/255 over 0.5 s.
			if (GameDataManager.GameData.GuideIndex == Unlock) {
				if (!spiderCheck) {
					spiderCheck = true;
					if (checkArrow) {
						btn.interactable = true;
						im_btn.color = white;
						im_count.color = white;
						checkArrow = false;
						arrow.gameObject.SetActive (true);
						arrow.transform.localPosition = new Vector3 (-70, 0, 0);
						arrow.DOLocalMoveX (-55, 0.6f).SetLoops (-1, LoopType.Yoyo);
						im_mask.gameObject.SetActive (true);
						im_mask.color = new Color (0, 0, 0, 0);
						im_mask.DOColor (new Color (0, 0, 0, 98f / 255f), 0.5f);
					}

				} else {
					// On later frames, selecting a UI element whose parent is named go_Spider
					// while the arrow shows moves GuideIndex past Unlock, which ends this branch,
					// and hides the guide.
					if (EventSystem.current.currentSelectedGameObject != null) {
						if (EventSystem.current.currentSelectedGameObject.transform.parent.name == "go_Spider") {
							// arrow stays null when Start did not prepare the guide.
							if (arrow != null) {
								if (arrow.gameObject.activeSelf) {
									GameDataManager.GameData.GuideIndex++;
									arrow.gameObject.SetActive (false);
									im_mask.gameObject.SetActive (false);
								}
							}
						}
					}
				}
			}
			// Unlike the other cases, the Spider label is set every frame.
			lb_count.text = GameDataManager.GameData.PlayerSpider.ToString ();
			if (GameDataManager.GameData.PlayerSpider == 0) {
				if (im_count.gameObject.activeSelf) {
					im_count.gameObject.SetActive (false);
				}
			} else {
				if (!im_count.gameObject.activeSelf) {
					im_count.gameObject.SetActive (true);
				}
			}
			break;
		case PropsCate.GiftBox:
			if (lb_count.text != GameDataManager.GameData.PlayerGift.ToString()) {
				lb_count.text = GameDataManager.GameData.PlayerGift.ToString ();
				if (GameDataManager.GameData.PlayerGift == 0) {
					if (im_count.gameObject.activeSelf) {
						im_count.gameObject.SetActive (false);
					}
				} else {
					if (!im_count.gameObject.activeSelf) {
						im_count.gameObject.SetActive (true);
					}
				}
			}
			break;
		default:
			break;
		}

	}
}
