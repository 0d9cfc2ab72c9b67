using UnityEngine;

public class Lane : MonoBehaviour {
	private Vector3 vector;
	void OnTriggerEnter(Collider col){

		if (col.gameObject .tag == "Vehicles") {
			print ("Vehicles");
			col.transform.localEulerAngles = vector;
			col.transform.localPosition+=transform.forward*20f*Time.deltaTime;
		}

	}
	// Use this for initialization
	void Start () {
		if (Application.loadedLevel == 0)
			Application.LoadLevel (1);
		vector = transform.localEulerAngles;
		rot ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void rot(){
		vector = vector + new Vector3 (0f, 180f,0f); 
	}
}
