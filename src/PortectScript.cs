/*
 * Ice swaps the collider's physics material to Material_Ice for 15 seconds of scaled time, then
 * Update restores Material_Normal; calling Ice again restarts the 15 seconds.
 */
using UnityEngine;

public class PortectScript : MonoBehaviour {
	
	public PhysicMaterial Material_Normal;
	public PhysicMaterial Material_Ice;
	float iceTime = 0;
	bool ice = false;
	void Start () {
		
	}
	public void Ice(){
		GetComponent<Collider> ().material = Material_Ice;
		iceTime = 15;
		ice = true;
	}
	// Update is called once per frame
	void Update () {
		if (ice) {
			iceTime -= Time.deltaTime;
			if (iceTime <= 0) {
				ice = false;
				GetComponent<Collider>().material = Material_Normal;
			}
		}
	}
}
