/*
 * Quit prompt that also shows a native ad or, if that fails, a prize panel. Start fills the
 * parent, hooks the ad script's callbacks, starts loading, and registers a back-key handler that
 * closes the panel; OnDestroy removes it by the same key. OnClick closes (0), opens an external
 * link (1) or quits the app (2).
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class QuitScript : MonoBehaviour {

	/*广告信息类*/
	public static AdData adFull;
	/*广告组合类*/
	public static AdDataList adDataList;
	private AdItem adItem = null;
	private Transform ad;
	private Transform loading;
	private Transform prize;
	private float delayFail;
	private float ro_z;
	void Start () {
		RectTransform rect = GetComponent<RectTransform> ();
		rect.offsetMin = new Vector2 (0, 0);
		rect.offsetMax = new Vector2 (0, 0);
		transform.localScale = Vector3.one;
		delayFail=0;
		loading = transform.Find ("loading");
		ad = transform.Find ("ad");
		prize = transform.Find ("prize");
		NativeAdScript adScript = GetComponent<NativeAdScript> ();
		adScript.NativeAdCoverFinished = NativeSuccessed;
		adScript.NativeAdLoadFailed = NativeFailed;
		adScript.LoadAd ();
		BackKeyManager.Init.ReceiveDelegateArgsFunc ("QuitScript", BackKeyPressed, true, 0f);
	}
	void Update(){
		// While loading shows, the spinner turns 3 degrees per frame; after 3 unscaled seconds
		// with no result the load counts as failed, and hiding loading stops this count.
		if (loading.gameObject.activeSelf) {
			loading.rotation = Quaternion.AngleAxis (ro_z, Vector3.forward);
			ro_z -= 3;
			delayFail+=GameHelper.Init.UnscaleDeltaTime ();
			if (delayFail >= 3) {
				NativeFailed ();
				delayFail = 0;
			}
		}
	}
	bool BackKeyPressed(string key){
		OnClick (0);
		return false;
	}
	void OnDestroy(){
		BackKeyManager.Init.RescindDelegate ("QuitScript");
	}
	void NativeFailed(){
		// Both outcomes hide the spinner and slide their panel to y 10 on unscaled time.
		loading.gameObject.SetActive (false);
		loading.DOKill ();
		prize.gameObject.SetActive (true);
		prize.DOLocalMoveY (10, 0.6f).SetEase (Ease.OutBack).SetUpdate(true);
	}
	void NativeSuccessed(){
		loading.gameObject.SetActive (false);
		loading.DOKill ();
		ad.gameObject.SetActive (true);
		ad.DOLocalMoveY (10, 0.6f).SetEase (Ease.OutBack).SetUpdate(true);
	}
	public void OnClick(int index){
		switch (index){
			case 0:
			Destroy (this.gameObject);
			break;
			case 1:
			Application.OpenURL("https://app.appsflyer.com/com.example.games.sampleapp?pid=SampleApp");
			break;
			case 2:
			Application.Quit();
			break;
			default:
			break;
		}
	}
}
