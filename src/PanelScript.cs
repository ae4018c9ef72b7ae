/*
 * Builds a scrolling list of help entries and scrolls it by drag. Init makes one HelpDetails child
 * per configured help item, fills its icon and localized text, and slides the first six into
 * place. drag_OnGesture moves every child by the same amount while dragging and keeps the last few
 * deltas that go the same way. On release it flings by their average and snaps back if the list
 * went past either end. The first child's y minus 222 is the scroll offset behind every limit.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
public class PanelScript : MonoBehaviour {

	public GameObject HelpDetails;


	private DateTime initTime;
	private bool pressed;

	void Start () {
		var drag = GetComponent<DragRecognizer>();
		drag.OnGesture += drag_OnGesture;
		initTime=TimeManager.Init.Now ();
		Init ();
	}

	void Init(){
		for (int i = 0; i < XmlConfigManager.Init._XmlConfig.Help.List.Count; i++) {
			GameObject go = GameObject.Instantiate (HelpDetails);
			go.transform.SetParent (transform, false);
			// The first six start six rows lower and rise in a stagger: i = 0 goes from -474 to
			// 222, and i = 1 goes to 104 after 0.08 s. Later rows are placed directly.
			if (i < 6) {
				go.transform.localPosition=new Vector3(0,222-(i+6)*116,0);
				go.transform.DOLocalMoveY (222 - i * 118, 0.5f).SetEase (Ease.OutQuart).SetDelay (0.08f*i).SetUpdate (true);
			} else {
				go.transform.localPosition=new Vector3(0,212-i*116,0);
			}
			Image Img_icon = go.transform.Find ("icon").GetComponent<Image> ();
			Img_icon.sprite = Resources.Load<Sprite> (XmlConfigManager.Init._XmlConfig.Help.List [i].icon);
			Text lb_ctx = go.transform.Find ("Text").GetComponent<Text> ();
			lb_ctx.text = Language.LanguageService.Instance.GetFromFile("Help","help"+XmlConfigManager.Init._XmlConfig.Help.List[i].ID.ToString());
		}
	}
	List<float> move=new List<float>();
	Transform firstChild;
	float  offset;
	void  drag_OnGesture (DragGesture gesture) {
		// Drags in the first second after Start are ignored.
		if (TimeManager.Init.Now () - initTime <= TimeSpan.FromSeconds (1)) {
			return;
		}
		if (gesture.State == GestureRecognitionState.Started) {
			move.Clear ();
			for (int i = 0; i < transform.childCount; i++) {
				Transform child = transform.GetChild (i);
				// Running tweens are killed so they do not fight the finger.
				child.transform.DOKill ();
			}
		}
		if (gesture.State == GestureRecognitionState.InProgress) {
			if (firstChild == null && transform.childCount > 0) {
				firstChild = transform.GetChild (0);
			}
			offset = firstChild.localPosition.y - 222;
			// Delta is scaled to an 800-unit reference height, so on a 1600-pixel screen a
			// 10-pixel move becomes 5.
			float delta = gesture.DeltaMove.y * (800f / Screen.height);
			if (move.Count > 0) {
				// A change of direction clears the history, so the fling averages only moves in
				// one direction; at most four are kept.
				if (move [move.Count - 1] > 0 && delta < 0 || move [move.Count - 1] < 0 && delta > 0) {
					move.Clear ();
				}
			}
			move.Add (delta);
			if (move.Count > 4) {
				move.RemoveAt (0);
			}
			if (delta < 0) {
				float target = offset + delta;
				if (target < -150)
					target = -150;
				delta = target - offset;
			} else {
				// Offset is clamped to -150 below and to 150 plus (children - 5) * 116 above; with
				// 8 children the top limit is 498.
				int maxOffset = (transform.childCount - 5) * 116;
				if (maxOffset < 0) {
					maxOffset = 0;
				}
				float target = offset + delta;
				if (target > 150 + maxOffset)
					target = 150 + maxOffset;
				delta = target - offset;
			}
			for (int i = 0; i < transform.childCount; i++) {
				transform.GetChild (i).transform.localPosition += new Vector3 (0, delta, 0); 
			}
		}
		if (gesture.State == GestureRecognitionState.Ended) {
			if (firstChild == null && transform.childCount > 0) {
				firstChild = transform.GetChild (0);
			}
			offset = firstChild.localPosition.y - 222;
		

			move.Add (gesture.DeltaMove.y * (800f / Screen.height));
			float sum = 0;
			for (int i = 0; i < move.Count; i++) {
				sum += move [i];
			}
			// The final delta was just added, so the count is at least one here.
			float avg = sum / move.Count;
			int maxOffset = (transform.childCount - 5) * 130;
			if (maxOffset < 0) {
				maxOffset = 0;
			}
			// Fling distance is the average times 23, clamped to the bounds and turned back into
			// an average. With avg 10, offset 0 and no extra rows, 230 is cut to 150, giving avg
			// of about 6.52.
			int flingFactor = 23;
			if (avg < 0) {
				float target = offset + avg*flingFactor;
				if (target < -150)
					target = -150;
				avg = (target - offset) / flingFactor;
			} else {
				float target = offset + avg * flingFactor;
				if (target > 150 + maxOffset)
					target = 150 + maxOffset;
				avg = (target - offset) / flingFactor;
			}

			for (int i = 0; i < transform.childCount; i++) {
				Transform child = transform.GetChild (i);
				child.transform.DOLocalMoveY (child.transform.localPosition.y + avg*flingFactor, 0.6f).SetEase (Ease.OutQuart).SetUpdate (true); 
			}
			offset += avg * flingFactor;
			// Past either end, rows tween after 0.1 s back to the top layout (222 - i * 116), or
			// to that layout shifted by maxOffset.
			if (offset < 0) {
				for (int i = 0; i < transform.childCount; i++) {
					Transform child = transform.GetChild (i);
					child.transform.DOLocalMoveY (222 - i * 116, 0.5f).SetEase (Ease.OutQuart).SetDelay (0.1f).SetUpdate (true); 
				}
			} else if (offset > maxOffset) {
				for (int i = 0; i < transform.childCount; i++) {
					Transform child = transform.GetChild (i);
					child.transform.DOLocalMoveY (222 - i * 116 + maxOffset, 0.5f).SetEase (Ease.OutQuart).SetDelay (0.1f).SetUpdate (true); 
				}
			}
			move.Clear ();


		}
	}
	void Update () {
	
	}
}
