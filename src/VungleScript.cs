/*
 * Wraps the Vungle SDK as a persistent singleton that initializes it, pauses the game while an ad
 * shows and relays SDK events as ADEventArgs. PlayAd saves the time scale, freezes time and
 * disables the EventSystem; Reset undoes this once per show. Both SDK finish callbacks broadcast
 * onAdFinishedEvent only when Reset actually undid a show, so one ad reports once even if both
 * fire. Playable follows the SDK's playable state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VungleScript : MonoBehaviour {
	private const string APP_ID_Android = "YOUR_VUNGLE_ANDROID_APP_ID";
	private const string APP_ID_IOS = "YOUR_VUNGLE_IOS_APP_ID";
	private const string APP_ID_WSA = "YOUR_VUNGLE_WSA_APP_ID";

	public static VungleScript Init;

	private float timeScale;
	public bool Playable { get; private set; }
	public bool IsShow{ get; private set;}
	
	GameObject eventSystem;

	public event EventHandler<ADEventArgs> onAdFinishedEvent;
	public event EventHandler<ADEventArgs> adPlayableEvent;

	/// <summary>
	/// Keeps the first instance across scene loads and destroys any later duplicate.
	/// </summary>
	void Awake () {
		if (Init == null) {
			DontDestroyOnLoad (gameObject);
			Init = this;
		} else if (Init != this) {
			Destroy (gameObject);
			return;
		}
	}

	void Start () {
		Vungle.init (APP_ID_Android, APP_ID_IOS, APP_ID_WSA);
		initializeEventHandlers ();
	}
	
	public void PlayAd(Dictionary<string, object> options)
	{
		IsShow = true;
		// Kept while it lives: Find does not see it once an ad has made it inactive.
		if (eventSystem == null) eventSystem = GameObject.Find ("EventSystem");
		if (eventSystem != null) eventSystem.SetActive (false);
		this.timeScale = Time.timeScale;
		Time.timeScale = 0f;
		Vungle.playAdWithOptions(options);
	}

	/// <summary>
	/// Returns false when no ad is showing; a saved time scale near zero is restored as 1 so the
	/// game does not stay frozen.
	/// </summary>
	public bool Reset()
	{
		if (!IsShow) {
			return false;
		}

		IsShow = false;
		
		if (Math.Abs (timeScale) < 0.01f) {
			timeScale = 1f;
		}
		Time.timeScale = timeScale;
		if (eventSystem != null) {
			eventSystem.SetActive (true);
		}
		return true;
	}

	private void initializeEventHandlers() {
		DebugLog("Ad start initialze...");

		Vungle.onAdStartedEvent += ()=>{
			// Clears Playable on start without raising adPlayableEvent.
			Playable = false;
			DebugLog("Ad event is starting!  Pause your game  animation or sound here.");
		};
		Vungle.onAdFinishedEvent += (AdFinishedEventArgs args)=>{
			bool success = Reset();
			
			//broadcast
			if (success && onAdFinishedEvent != null) {
				onAdFinishedEvent(this, new ADEventArgs (args.IsCompletedView));
			}
			
			DebugLog("######### IsShow "+ IsShow);
			DebugLog ("Ad finished - watched time:" + args.TimeWatched + ", total duration:" + args.TotalDuration + ", was call to action clicked:" + args.WasCallToActionClicked + ", is completed view:" + args.IsCompletedView);
		};
		Vungle.onAdViewedEvent += (double arg1, double arg2)=>{
			bool success = Reset();
			
			//broadcast
			if (success && onAdFinishedEvent != null) {
				// Reports success when the two reported values differ by less than 1000.
				onAdFinishedEvent (this, new ADEventArgs (Mathf.Abs ((float)arg1 - (float)arg2) < 1000f));
			}
			
			DebugLog ("Ad onAdViewedEvent arg1 : " + arg1 + "  args2 : " + arg2 + " Mathf.Abs : " + Mathf.Abs((float)arg1 - (float)arg2));
		};
		
		Vungle.adPlayableEvent += (bool adPlayable)=>{
			Playable = adPlayable;
			if(adPlayableEvent != null)
			{
				adPlayableEvent(this, new ADEventArgs (adPlayable));
			}
			DebugLog("Ad's playable state has been changed! Now: "+ adPlayable);
		};

		Vungle.onLogEvent+= (string log)=>{
			DebugLog("Log: "+ log);
		};
	}

	void DebugLog(string message)
	{
	}
}
