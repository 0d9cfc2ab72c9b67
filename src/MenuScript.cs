/*
 * Runs the in-game UI state: pausing with Escape, the crash image, the game-over screen with coin
 * rewards, and scene changes from buttons. Pause, resume and GameOver each switch Time.timeScale,
 * the camera audio sources, the canvases and banner ads together. The static flags gameOver and
 * Ispause persist between scene loads, so Start resets them along with timeScale. Update watches
 * PlayerMovement.Isdead and schedules GameOver once. GameOver turns PlayerMovement's stats into
 * coins, adds them to the saved total and freezes time.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuScript : MonoBehaviour
{
	private int CoinScore;
	private int CoinDistance;
	private int CoinNearMiss;
	private int CoinHighSpeed;
	private int CoinTotal;

	public Button resume, restart, mainMenu;

	public Image BG, oncrash;
	public Canvas pausecanvas,Gamecanvas, gameover;
	public Text _speed, c_s, c_d, c_n,NearMiss ,dist,speed,total;

	public static bool gameOver, Ispause;

	public GameObject maincamera, maincamera2;
	public static bool isLevelComplete;

	void Start () {
		if (StartGame.currentMode != "career") {
			// Outside career mode the theme is drawn from 0, 1 or 2, the three cases
			// GroundController.Start handles, because the upper bound of the int Range is
			// exclusive.
			StartGame.Patch = Random.Range (0, 3);
		}
		isLevelComplete = false;

		maincamera.GetComponent<AudioSource> ().enabled = true;
		maincamera2.GetComponent<AudioSource> ().enabled = true;

		// A stored SOUND of 0, which includes a key that was never set, silences all audio.
		if (PlayerPrefs.GetInt ("SOUND") == 0) {
			AudioListener.pause = true;
		} else {
			AudioListener.pause = false;
		}
		Time.timeScale = 1;
		Ispause = false;
		Gamecanvas.gameObject.SetActive (true); 
		pausecanvas.gameObject.SetActive (false);

		gameOver = false;
		if (PlayerPrefs.GetInt ("Removeads", 0) == 0) {
			AdsManager.Instance.hideBanner ();
		}
	}
	void Update () {
		if (!gameOver) {
			if (Input.GetKeyDown (KeyCode.Escape) && Ispause == false) {
				pause ();
			} else if (Input.GetKeyDown (KeyCode.Escape) && Ispause == true) {
				resumefun ();
			}
		}

		// The gameOver flag makes this schedule GameOver only once while Isdead stays true, and it
		// also disables the Escape toggle. Invoke waits two seconds of scaled time.
		if (PlayerMovement.Isdead) {
			oncrash.gameObject.SetActive (true);
			resume.gameObject.SetActive (false);
			if (!gameOver) {
				Invoke ("GameOver", 2);
				gameOver = true;
			}
		}
	}

	public void pause()
	{
		Ispause = true;
		// A timeScale of 0 stops FixedUpdate, so spawning and ground generation halt while paused.
		Time.timeScale = 0;
		maincamera.GetComponent<AudioSource> ().enabled = false;
		maincamera2.GetComponent<AudioSource> ().enabled = false;

		Gamecanvas.gameObject.SetActive (false);
		pausecanvas.gameObject.SetActive (true);

		if (PlayerPrefs.GetInt ("Removeads", 0) == 0) {
			AdsManager.Instance.showBanner();
			AdsManager.Instance.showUnityAdmob ();
		}
	}
	public void resumefun()
	{
		maincamera.GetComponent<AudioSource> ().enabled = true;
		maincamera2.GetComponent<AudioSource> ().enabled = true;

		Ispause = false;
		Time.timeScale = 1;
		// Time and audio sources are restored first, and then the saved sound choice is reapplied.
		if (PlayerPrefs.GetInt("SOUND") == 0)
		{
			AudioListener.pause = true;
		}
		else
		{
			AudioListener.pause = false;
		}
		Gamecanvas.gameObject.SetActive (true); 
		pausecanvas.gameObject.SetActive (false); 

		if (PlayerPrefs.GetInt ("Removeads", 0) == 0) {
			AdsManager.Instance.hideBanner();
		}


	}

	public void RestartLevel()
	{
		Application.LoadLevel(Application.loadedLevel); 
	}

	public void MainMenu()
	{
		Ispause = false;
		// Both the menu and next buttons load scene build index 1.
		Application.LoadLevel(1); 
	}
	public void Next()
	{
		Application.LoadLevel(1); 
	}
	public void GameOver()
	{
		CoinNearMiss = PlayerMovement.NearMiss;
		CoinDistance = (int)PlayerMovement.distCoin;
		CoinScore = (int)PlayerMovement.ScrCoin;
		CoinHighSpeed = (int)PlayerMovement.speedCoin;

		// Example: 3 near misses give 60, a distCoin of 2.7 truncates to 2 and gives 200, a
		// speedCoin of 15.9 gives 150, and a ScrCoin of 1234 gives 123.
		CoinNearMiss *= 20;
		CoinDistance *= 100;
		CoinHighSpeed *= 10;
		CoinScore /= 10;


		// A run shorter than one distance unit still earns 50 distance coins.
		if (CoinDistance < 1) {
			CoinDistance = 50;
		}
		if (StartGame.currentMode == "career") {
			// Career runs add 100 per level number, for example 400 on level 4.
			CoinTotal = CoinNearMiss + CoinDistance + CoinHighSpeed + CoinScore+ (StartGame.currentlevel*100);
		} else {
			CoinTotal = CoinNearMiss + CoinDistance + CoinHighSpeed + CoinScore;
		}
		// The reward is added to the saved coins total, which reads as 0 if the key is unset.
		PlayerPrefs.SetInt("coins", (CoinTotal + PlayerPrefs.GetInt("coins")));

		_speed.text = CoinHighSpeed.ToString ("F0");
		c_s.text = CoinScore.ToString ("F0");
		c_d.text = CoinDistance.ToString ("F0");
		c_n.text = CoinNearMiss.ToString ("F0");
		// These labels show the raw stats rather than the coins.
		NearMiss.text = PlayerMovement.NearMiss.ToString ("F0");
		dist.text = PlayerMovement.distCoin.ToString ("F1")+" KMs";
		speed.text = PlayerMovement.speedCoin.ToString("F0")+" KM/H";
		total.text = CoinTotal.ToString ("F0");

		maincamera.GetComponent<AudioSource>().enabled = false;
		maincamera2.GetComponent<AudioSource>().enabled = false;
		AudioListener.pause = true;

		oncrash.gameObject.SetActive (false);
		gameover.gameObject.SetActive (true); 
		Gamecanvas.gameObject.SetActive (false); 

		if (isLevelComplete) {
			if (PlayerPrefs.GetInt ("Removeads", 0) == 0) {
				AdsManager.Instance.showBanner();
				AdsManager.Instance.showUnityAdmob ();
			}
		}else{
			if (PlayerPrefs.GetInt ("Removeads", 0) == 0) {
				AdsManager.Instance.showBanner();
				AdsManager.Instance.showUnityAdmob ();
			}
		}
			// Freezing time last keeps the game-over screen still until a button loads a scene.
			Time.timeScale = 0;

	}
}
