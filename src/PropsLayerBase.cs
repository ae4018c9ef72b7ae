/*
 * Buy dialog for one prop. Init(index) must run before any click: it reads the unit price from
 * PropsPrice[index - 1] and finds the labels. For index 1 to 3 (wall, push, spider) it also loads
 * the prop image and localized description. OnClick closes (0), raises (1) or lowers (2) the
 * count, never below 1. With 3 it spends diamonds if the player has enough, then closes.
 */
using Language;
using UnityEngine;
using UnityEngine.UI;

public class PropsLayerBase : MonoBehaviour {

	Image im_props;
	Text lb_count;
	Text lb_price;
	LanguageText lb_desc;
	int UnitPrice;
	int BuyCount=1;
	int Index = 1;//1wall 2push 3spider
	/// <summary>
	/// The price shown and charged; for example, 3 units at 20 each make 60.
	/// </summary>
	int TotalPrice{
		get{ return BuyCount * UnitPrice;}
	}
	// Use this for initialization
	void Start () {
		RectTransform rect = GetComponent<RectTransform> ();
		// Zero offsets make the panel fill its anchors, and the scale is reset to one.
		rect.offsetMin= new Vector2 (0, 0);
		rect.offsetMax= new Vector2 (0, 0);
		transform.localScale = Vector3.one;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Init(int index){
		BuyCount = 1;
		Index = index;
		UnitPrice=XmlConfigManager.Init._XmlConfig.Common.PropsPrice[index-1];
		im_props = transform.Find ("im_bg/im_props").GetComponent<Image> ();
		lb_desc = transform.Find ("im_bg/lb_desc").GetComponent<LanguageText> ();
		lb_count= transform.Find ("im_bg/im_count_bg/lb_count").GetComponent<Text> ();
		lb_price= transform.Find ("im_bg/btn_buy/lb_price").GetComponent<Text> ();
		switch (index) {
		case 1:
			im_props.sprite = Resources.Load<Sprite> ("Textures/PlayScene/Coin_Wall");
			// Only the wall description gets an extra value, VB.Init.WallMaxOvertime.
			lb_desc.SetText ("UI", "Prop_Coin_Wall", VB.Init.WallMaxOvertime);
			break;
		case 2:
			im_props.sprite = Resources.Load<Sprite> ("Textures/PlayScene/Coin_Push");
			lb_desc.SetText ("UI", "Prop_Coin_Push");
			break;
		case 3:
			im_props.sprite = Resources.Load<Sprite> ("Textures/PlayScene/Coin_Spider");
			lb_desc.SetText ("UI", "Prop_Coin_Spider");
			break;
		default:
			break;
		}
		im_props.SetNativeSize ();
		lb_count.text = BuyCount.ToString ();
		lb_price.text = TotalPrice.ToString ();
	}

	public void OnClick(int index){
		AudioManager.Init.PlayBtnClick ();
		switch (index) {
		case 0:
			Destroy (gameObject);
			break;
		case 1:
			BuyCount++;
			lb_count.text = BuyCount.ToString ();
			lb_price.text = TotalPrice.ToString ();
			break;
		case 2:
			if (BuyCount > 1) {
				BuyCount--;
				lb_count.text = BuyCount.ToString ();
				lb_price.text = TotalPrice.ToString ();
			}
			break;
		case 3:
			switch (Index) {
			case 1:
				// Without enough diamonds nothing happens and the dialog stays open; the charge
				// goes through DiamondChange as a negative amount, tagged with the prop name and
				// count.
				if (GameDataManager.GameData.PlayerDiamond >= TotalPrice) {
					GameDataManager.Init.DiamondChange (-TotalPrice,"BuyItem", "Wall", BuyCount,"BuyItem");
					OnClick (0);
				}
				break;
			case 2:
				if (GameDataManager.GameData.PlayerDiamond >= TotalPrice) {
					GameDataManager.Init.DiamondChange (-TotalPrice,"BuyItem", "Push", BuyCount,"BuyItem");
					OnClick (0);
				}
				break;
			case 3:
				if (GameDataManager.GameData.PlayerDiamond >= TotalPrice) {
					GameDataManager.Init.DiamondChange (-TotalPrice,"BuyItem", "Spider", BuyCount,"BuyItem");
					OnClick (0);
				}
				break;
			default:
				break;
			}
			break;
		default:
			break;
		}
	}
}
