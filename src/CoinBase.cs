/*
 * Drives the coin counter in the HUD. Each frame it mirrors the player's coin total. While the
 * total is below VB.Init.RemainingUpperLimit, it slides out a panel showing the PlayerClock
 * countdown; at or above the limit it slides the panel back and deactivates it. A coroutine
 * wobbles the store icon at random intervals.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Language;
using DG.Tweening;

public class CoinBase : MonoBehaviour {

	public Image Store;

	public Text lb_Coin;
	public Text lb_Coin_Time;

	// Use this for initialization
	void Start () {
		this.StartCoroutine (StoreEffect ());
	}

	float shakeCoin;
	Transform trans_go;
	int CoinChageSize;

	// Update is called once per frame
	void Update () {
		if (this.lb_Coin != null) {
			this.lb_Coin.text = GameDataManager.GameData.PlayerCoins.ToString ();
		}
		// The show and hide flags make each slide tween start once per transition rather than
		// every frame.
		if (GameDataManager.GameData.PlayerCoins < VB.Init.RemainingUpperLimit) {
			if (!this.show) {
				this.show = true;
				if (!this.lb_Coin_Time.transform.parent.gameObject.activeSelf) {
					this.lb_Coin_Time.transform.parent.gameObject.SetActive (true);
					this.lb_Coin_Time.transform.parent.DOLocalMoveX (70.7f, 0.8f);
				}
			}
			this.hide = false;
			// The clock is truncated to a whole number and padded to two digits, so 7.9 shows
			// "07".
			this.lb_Coin_Time.text = string.Format ("{0:00}", (int)GameDataManager.GameData.PlayerClock);
		}
		else {
			this.show = false;
			if (!this.hide) {
				this.lb_Coin_Time.text = string.Format ("{0:00}", 0);
				this.hide = true;
				this.lb_Coin_Time.transform.parent.DOLocalMoveX (48f, 0.8f).OnComplete (delegate() {
					this.lb_Coin_Time.transform.parent.gameObject.SetActive (false);
				});
			}
		}
	}

	IEnumerator StoreEffect () {
		this.Store.transform.DORotate (new Vector3 (0f, 0f, 8f), 0.5f).SetUpdate(true);
		this.Store.transform.DORotate (new Vector3 (0f, 0f, -8f), 0.5f).SetDelay(0.5f).SetUpdate(true);
		this.Store.transform.DORotate (new Vector3 (0f, 0f, 0f), 0.5f).SetDelay(1f).SetUpdate(true);
		// Waits out the 1.5 s wobble plus a random 0–2 s pause, then restarts itself. The loop
		// runs until the object is disabled or destroyed.
		yield return new WaitForSeconds (1.5f + Random.Range(0f, 2f));
		this.StartCoroutine (StoreEffect ());
	}

	bool hide,show;
}
