using UnityEngine;

/// <summary>
/// The rider's bike in "Stage1". It speeds up along its forward and counts the ride for the tally
/// in MenuScript: near misses, distance in KM, score in metres and top speed in KM/H.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
	public static bool Isdead;
	public static int NearMiss;
	public static float distCoin, ScrCoin, speedCoin;

	// KM/H gained per second, up to topSpeed KM/H.
	public float acceleration = 20f;
	public float topSpeed = 200f;
	float speed;

	void Start () {
		// The statics outlive a scene load, so each ride starts from zero.
		Isdead = false;
		NearMiss = 0;
		distCoin = 0;
		ScrCoin = 0;
		speedCoin = 0;
	}

	void FixedUpdate () {
		if (Isdead) {
			return;
		}
		speed = Mathf.Min (speed + acceleration * Time.deltaTime, topSpeed);
		float metres = speed / 3.6f * Time.deltaTime;
		transform.position += transform.forward * metres;
		ScrCoin += metres;
		distCoin = ScrCoin / 1000f;
		speedCoin = Mathf.Max (speedCoin, speed);

		// Career level n is complete after n + 1 KM; it opens the next level, 19 being the last.
		if (StartGame.currentMode == "career" && distCoin >= StartGame.currentlevel + 1) {
			MenuScript.isLevelComplete = true;
			int next = (int)Mathf.Min (StartGame.currentlevel + 1, 19);
			if (PlayerPrefs.GetInt ("levels") < next) {
				PlayerPrefs.SetInt ("levels", next);
			}
			// The ride ends the way a crash does, so MenuScript shows the tally.
			Isdead = true;
		}
	}

	void OnTriggerEnter (Collider col) {
		if (col.gameObject.tag == "Vehicles") {
			Isdead = true;
		} else if (col.gameObject.tag == "NearMiss") {
			NearMiss++;
		}
	}
}
