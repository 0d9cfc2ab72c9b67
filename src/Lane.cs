/*
 * Pushes vehicles that enter its trigger along the lane. Each one is turned to the lane's rotation
 * flipped 180 degrees about Y and moved forward.
 */
using UnityEngine;

public class Lane : MonoBehaviour {
	private Vector3 vehicleRotation;
	void OnTriggerEnter(Collider col){

		if (col.gameObject .tag == "Vehicles") {
			print ("Vehicles");
			col.transform.localEulerAngles = vehicleRotation;
			col.transform.localPosition+=transform.forward*20f*Time.deltaTime;
		}

	}
	// Use this for initialization
	void Start () {
		// Scene 0 immediately loads scene 1.
		if (Application.loadedLevel == 0)
			Application.LoadLevel (1);
		vehicleRotation = transform.localEulerAngles;
		rot ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void rot(){
		vehicleRotation = vehicleRotation + new Vector3 (0f, 180f,0f); 
	}
}
