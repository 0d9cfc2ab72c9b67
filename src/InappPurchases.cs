/*
 * Sets up in-app billing once per app run and applies bought items. Start initializes OpenIAB with
 * the Google Play store and key only on its first run, then hides the buy buttons for items
 * PlayerPrefs already records as owned. Purchase stores the requested product id in Pid. On the
 * success event that id picks which item to grant, and the product is then consumed.
 */
using UnityEngine;
using System.Collections.Generic;
using OnePF;

public class InappPurchases : MonoBehaviour
{
   
    #region SKU Constants
    private const string SKU = "sku";
	private string Pid;
    #endregion SKU Constants

    #region Editor Fields
    public string PublicKey; // this you can obtain in Google Play developer console
    #endregion Editor Fields

    private Inventory _inventory;

    /// <summary>
    /// Static, so once the first Start sets it false it stays false for every later instance and
    /// scene, and only that first OnEnable subscribes the handlers.
    /// </summary>
    static bool initializeOnce = true;

	public GameObject removeads;
	public GameObject unlocklevels; 
	public static bool unlock;
    /// <summary>
    /// Subscribe to billing events here.
    /// </summary>
    void OnEnable()
    {
        if (initializeOnce) {
			OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
			OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
		}
    }

    void OnDisable()
    {
        if (initializeOnce) {
			OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
		}
    }

	void Start()
    {
        if (initializeOnce)
        {   

			initializeOnce = false;
        
			// Map SKU for each store
			OpenIAB.mapSku(SKU, OpenIAB_Android.STORE_GOOGLE, SKU);
		    Options options = new Options();
     
			options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
			options.prefferedStoreNames =  new string[] { OpenIAB_Android.STORE_GOOGLE };
			options.availableStoreNames =  new string[] { OpenIAB_Android.STORE_GOOGLE};
			options.storeKeys = new Dictionary<string, string>{
				{OpenIAB_Android.STORE_GOOGLE,PublicKey
				}
			};

			options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
			
			OpenIAB.init(options);
        }

		// GetInt returns 0 for a missing key, so on a fresh install both buttons stay visible.
		if (PlayerPrefs.GetInt ("Removeads") >= 1) {
			removeads.SetActive (false);
		}

		// The unlock purchase writes exactly 19, so 19 or more counts as unlocked.
		if (PlayerPrefs.GetInt ("levels") >= 19) {
			unlocklevels.SetActive (false);
		}

    }
    #region Billing
    public void Purchase(string sku)
    {
         OpenIAB.purchaseProduct(sku);        
		 // Pid is set after the request starts, and purchaseSucceededEvent checks it rather than
		 // the Purchase argument.
		 Pid = sku;

    }

    public void Consume(string sku)
    {
		// Does nothing while _inventory is null or holds no purchase for this SKU.
		if (_inventory != null && _inventory.HasPurchase(sku))
        {
            OpenIAB.consumeProduct(_inventory.GetPurchase(sku));
        }
    }
    #endregion Billing

    #region Listeners
    void purchaseSucceededEvent(Purchase purchase)
    {
		Debug.Log("purchaseSucceededEvent: " + purchase);


		if (Pid == "removeads")
        {
			PlayerPrefs.SetInt ("Removeads", 1);
			removeads.SetActive (false);
			AdsManager.Instance.hideBanner ();

        }

		if (Pid == "unlocklevels") {
			PlayerPrefs.SetInt ("levels", 19);
			unlocklevels.SetActive(false);
			unlock = true;
		}
		// Consumes the same id so it can be bought again, while the PlayerPrefs flags keep the
		// granted state.
		Consume (Pid);
    }

    void purchaseFailedEvent(int errorCode, string errorMessage)
    {
        Debug.Log("purchaseFailedEvent: " + errorMessage);
    }

    #endregion Listeners

}
