/*
 * Toggles a quit-confirmation panel with Escape while the menu and its parent are active. It shows
 * banner and interstitial ads unless ad removal is stored, and handles the quit, cancel and
 * store-link buttons.
 */
using UnityEngine;

public class QuitePanel : MonoBehaviour {
	public GameObject menu;
	public GameObject quitePanel;
	bool isquite;

	// Use this for initialization
	void Start () {
		quitePanel.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {

		if ((menu.activeSelf)&&(menu.transform.parent.gameObject.activeSelf) &&Input.GetKeyDown (KeyCode.Escape)) {
			// isquite mirrors the panel state, and NoBuuton resets it so the next Escape opens the
			// panel again.
			isquite = !isquite;

			if (isquite) {
				quitePanel.SetActive (true);
				// A default of 0 means ads were not removed, and InappPurchases sets this key to 1
				// when ad removal is bought.
				if (PlayerPrefs.GetInt ("Removeads", 0) == 0) {
					AdsManager.Instance.showBanner ();
					AdsManager.Instance.showUnityAdmob ();
				}
			}
            else
            {
				quitePanel.SetActive (false);
				if (PlayerPrefs.GetInt ("Removeads", 0) == 0) {
					AdsManager.Instance.hideBanner ();
				}
                
            }
		}


	}
    
	public void YesBuuton()
    {

		Application.Quit ();
	
	}
    
	public void NoBuuton()
    {
    
		isquite = false;
		quitePanel.SetActive (false);
		if (PlayerPrefs.GetInt ("Removeads", 0) == 0) {
			AdsManager.Instance.hideBanner ();
		}

    }

	public void SniperGame(){
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.snipergame");
	}

	public void BMXGame(){
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.cyclegame");
	}
	public void Policy(){
		Application.OpenURL ("https://studio.example/privacy-policy/");
	}
}
