/*
 * While the left button is held and time runs, casts a ray from the main camera at the pointer;
 * hitting a collider named "payTable" opens the PayTable prefab under cvs_Main/cvs_UI, and
 * checkTime then blocks another for one second.
 */
using UnityEngine;

public class PayTableHelper : MonoBehaviour {
	float checkTime;
	void Update(){
		checkTime -= Time.deltaTime;
		if (checkTime <= 0 && Time.timeScale > 0 && Input.GetMouseButton (0)) {
			RaycastHit hit;
			var isHit = Physics.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit);
			if (isHit && hit.collider.name == "payTable") {
				checkTime = 1;
				var payTableObj = Instantiate (Resources.Load ("Prefabs/UI/PayTable")) as GameObject;
				GameObject go=GameObject.Find ("cvs_Main/cvs_UI");
				payTableObj.transform.SetParent (go.transform, false);
			}

		}


	}
}
