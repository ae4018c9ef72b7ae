/*
 * Rating prompt whose bg slides in from y 650 and back out on unscaled time. The back key acts
 * like the close button and is unregistered in OnDestroy. OnClick records the answer in game data,
 * then leaves through Exit.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class RateScript : MonoBehaviour {

	Transform trans_bg;
	public ReviewType ReviewType;
	void Start () {
		RectTransform rect = GetComponent<RectTransform> ();
		rect.offsetMin= new Vector2 (0, 0);
		rect.offsetMax= new Vector2 (0, 0);
		transform.localScale = Vector3.one;
		trans_bg = transform.Find ("bg");
		trans_bg.localPosition = new Vector3(0,650,0);
		trans_bg.DOLocalMoveY (0, 0.6f).SetEase(Ease.OutBack).SetUpdate(true);
		BackKeyManager.Init.ReceiveDelegateArgsFunc ("RateScript", BackKeyPressed, true, 0f);
	}
	bool BackKeyPressed(string key){
		OnClick (0);
		return false;
	}
	void Update () {
	
	}
	void OnDestroy(){
		BackKeyManager.Init.RescindDelegate ("RateScript");
	}
	void Exit(Action callBack){
		// DOComplete returns how many tweens it finished. A click during a running slide only ends
		// that slide; the exit starts only when no tween was running, and it then runs callBack
		// and destroys the panel.
		if (trans_bg.DOComplete () == 0) {
			trans_bg.DOLocalMoveY (650, 0.6f).SetEase (Ease.InBack).SetUpdate(true).OnComplete (delegate() {
				if (callBack != null) {
					callBack.Invoke ();
				}
				Destroy (this.gameObject);
			});
		}
	}
	public void OnClick(int index){
		AudioManager.Init.PlayBtnClick ();
		switch (index){
			case 0:
			GameDataManager.GameData.ReviewType=ReviewType.No;
			if (ReviewType == ReviewType.Achieve) {
				// Declining an Achieve prompt resets ReviewPopupIndex to 0.
				GameDataManager.GameData.ReviewPopupIndex = 0;
			}
				Exit (null);
			break;
			case 1:
				GameDataManager.GameData.ReviewType=ReviewType.Yes;
			Exit (delegate {
				// The 2-wall reward is granted only on the first rating.
				if (!GameDataManager.GameData.IsRateUs) {
					GameDataManager.GameData.PlayerWall+=2;
				}
				GameDataManager.GameData.IsRateUs = true;
				GameHelper.Init.Review ();
			});
			break;
			case 2:
			GameHelper.Init.Feedback();
			break;
			default:
			break;
		}
	}
}
