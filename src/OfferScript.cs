/*
 * Shows a timed offer panel and records paid offers. popup adds a Sale panel when the offer config
 * has a first item, otherwise a Bonus panel for the limit item, and gives it the seconds left
 * until that item's end time. Paid is hooked to the store's product event between Start and
 * OnDestroy, and passes each successful purchase on to the offer config.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OfferScript : MonoBehaviour {

	public Sprite[] gems;
	public Sale SalePrefab;
	public Bonus BonusPrefab;

	Transform baseBg;
	Text[] lb_times;
	bool[] isdelays;
	Animator am_offer;
	bool isinit=false;
	void Start () {
		// The flag keeps Paid from being subscribed twice if Start runs again.
		if (isinit) {
			return;
		}
		isinit = true;


		IAPInterface.Init.AddedProduct +=Paid;
	}
	void OnDestroy(){
		IAPInterface.Init.AddedProduct -=Paid;

	}
	public void popup(){
		if (OfferConfigManager.Init.FirstItem != null) {
			Sale sale = Instantiate (SalePrefab);
			sale.transform.SetParent (transform, false);
			// Remaining time is end time minus current UTC, so an item that has already ended
			// gives a negative count.
			sale.time = (OfferConfigManager.Init.FirstItem.EndTime - TimeManager.Init.UtcNow ()).TotalSeconds;
		} else if (OfferConfigManager.Init.LimitItem != null) {
			Bonus bonus = Instantiate (BonusPrefab);
			bonus.transform.SetParent (transform, false);
			bonus.time = (OfferConfigManager.Init.LimitItem.EndTime - TimeManager.Init.UtcNow ()).TotalSeconds;
			bonus.storeSpecificId = OfferConfigManager.Init.LimitItem.ProductID;
			bonus.BonusPercent = OfferConfigManager.Init.LimitItem.BonusPercent;
		}
	}
	public void Init(){
		OfferConfigManager.Init.IsShowEffect = false;
	}

	void Paid(bool secc,bool bonus){
		if (secc) {
			OfferConfigManager.Init.GotOffer (bonus);
		}
	}
	public void OnClick(int index){
		// The click sound plays only when a UI element is selected; only index 2 acts, opening the
		// popup.
		if (EventSystem.current.currentSelectedGameObject != null){
			AudioManager.Init.PlayBtnClick();
		}
		switch (index){
			case 0:
			break;
			case 1:
			break;
			case 2:
			popup ();
			break;
			default:
			break;
		}
	}

}
