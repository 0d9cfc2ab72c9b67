/*
 * Runs the main menu of a bike game. On start it reads saved progress from PlayerPrefs (open
 * levels, the chosen bike, coins and bought areas) and sets which canvases and panels are visible.
 * Button handlers move between the main canvas and its two child panels, the mode canvas and the
 * level list, and they step through a carousel of bike models whose price tag and lock panel
 * follow the "unlock1" to "unlock3" keys. Purchases take from the "coins" key and set unlock
 * flags. A chosen mode or level is kept in static fields, and after a 2.5 second Invoke delay
 * Game_Start loads the "Stage1" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class StartGame : MonoBehaviour
{
       /// <summary>
       /// Per-instance copy of the chosen mode, used only by the Mode* handlers before they copy it
       /// into the static currentMode.
       /// </summary>
       string Mode;
       /// <summary>
       /// Set by Patches and written to the "Patch" key by ModeFuel, ModeTime and ModeTraffic.
       /// </summary>
       public static int Patch = 0;
       /// <summary>
       /// These statics are plain C# fields, so they keep their values after SceneManager.LoadScene
       /// replaces this menu; other scripts can read them there.
       /// </summary>
       public static string currentMode;
       public static int currentlevel;
       public Canvas MainCanvas;
       public Canvas GameModes;
       public Canvas Loading;
       public GameObject nocoins;
       public GameObject BGMusic;
       public GameObject japanUnlock;
       public GameObject BeachUnlock;
       /// <summary>
       /// Both toggles start as true, which matches Start writing 1 to "SOUND" and "MUSIC"; Music
       /// and Sound flip them.
       /// </summary>
       bool isMusic = true;
       bool isSound = true;
       public Button musicButtonOn, musicButtonOff;
       public Button SoundButtonOn, SoundButtonOff;
       public Image settingMenu, helpImg;
       bool loadScene;
       public static bool setting;
       public static bool ishelp;
       [SerializeField]
       int scene;
       public Text coins;
       public GameObject LevelsToUnlock;
       /// <summary>
       /// Indexed by CurrentBike, which Next and Previous wrap within 0 to 3, so the array needs at
       /// least four entries.
       /// </summary>
       public GameObject[] Bikes;
       public static int CurrentBike;
       public GameObject Platform;
       public GameObject Lock;
        public GameObject _Garage;
        public GameObject GarageScene;
       /// <summary>
       /// Runs once on scene load. The later isLevelComplete block overrides the default panel
       /// setup made just before it, so that block must stay after it.
       /// </summary>
       void Start()
       {
        GarageScene.SetActive(true);
        // Enables buttons 0 through the saved "levels" value inclusive. With no saved key GetInt
        // returns 0, so only the first level button is enabled; the level parent needs more
        // children than that saved value.
        for (int i = 0; i <= PlayerPrefs.GetInt("levels"); i++)
           {
               LevelsToUnlock.transform.GetChild(i).GetComponent<Button>().interactable = true;
           }
        // Shows the bike last saved by Next or Previous, which is index 0 by default.
        Bikes[PlayerPrefs.GetInt("bike")].SetActive(true);
        CurrentBike= PlayerPrefs.GetInt("bike");
        Time.timeScale = 1;
        nocoins.SetActive(false);
        // Every menu load resets both settings to on, whatever the player chose before.
        PlayerPrefs.SetInt("SOUND", 1);
        PlayerPrefs.SetInt("MUSIC", 1);
        helpImg.gameObject.SetActive(false);
        settingMenu.gameObject.SetActive(false);
        MainCanvas.gameObject.SetActive(true);
        GameModes.gameObject.SetActive(false);
        Loading.gameObject.SetActive(false);
        // "unlock" is set to 1 by JapanUnlock, so an area bought earlier starts with its lock
        // overlay hidden.
        if (PlayerPrefs.GetInt("unlock") == 1)
        {
            japanUnlock.SetActive(false);
        }
        if (PlayerPrefs.GetInt("unlockBeach") == 1)
        {
            BeachUnlock.SetActive(false);
        }
            // After a finished level the main menu is skipped and only the parent of the level
            // buttons is opened.
            if(MenuScript.isLevelComplete)
            {
                helpImg.gameObject.SetActive(false);
                settingMenu.gameObject.SetActive(false);
                MainCanvas.gameObject.SetActive(false);
                GameModes.gameObject.SetActive(false);
                Loading.gameObject.SetActive(false);
                LevelsToUnlock.transform.parent.gameObject.SetActive(true);
            }

        // "F0" on an int prints no decimals, so 12500 shows as "12500".
        coins.text = PlayerPrefs.GetInt("coins").ToString("F0");
       }
       /// <summary>
       /// Steps the carousel forward and wraps 3 to 0. It hides all models, shows the new one and
       /// saves the index right away, even when that bike is not yet owned.
       /// </summary>
       public void Next()
       {
              CurrentBike++;
               if (CurrentBike>3)
               {
                   CurrentBike = 0;
               }
               foreach (var item in Bikes)
               {
                   item.SetActive(false);
               }
               Bikes[CurrentBike].SetActive(true);
               PlayerPrefs.SetInt("bike", CurrentBike);
        // Price label is index × 5000: bike 1 shows "5000 $", bike 2 "10000 $", bike 3 "15000 $",
        // the same amounts PurchasBike charges.
        Lock.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = (CurrentBike * 5000).ToString() + " $";
        // Each following branch acts only for its own index, so only one takes effect. The lock
        // panel is hidden for bike 0 and for owned bikes and shown for the others.
        if (CurrentBike == 0)
               {
                   Lock.transform.parent.gameObject.SetActive(false);
               }
                if (PlayerPrefs.GetInt("unlock1") == 1)
                {
                    if (CurrentBike == 1)
                    {
                        Lock.transform.parent.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (CurrentBike == 1)
                    {
                        Lock.transform.parent.gameObject.SetActive(true);
                    }
                }

                if (PlayerPrefs.GetInt("unlock2") == 1)
                {
                    if (CurrentBike == 2)
                    {
                        Lock.transform.parent.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (CurrentBike == 2)
                    {
                        Lock.transform.parent.gameObject.SetActive(true);
                    }
                }

                if (PlayerPrefs.GetInt("unlock3") == 1)
                {
                    if (CurrentBike == 3)
                    {
                        Lock.transform.parent.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (CurrentBike == 3)
                    {
                        Lock.transform.parent.gameObject.SetActive(true);
                    }
                }
        }

       /// <summary>
       /// Same as Next but steps backward, wrapping 0 to 3.
       /// </summary>
       public void Previous()
       {
           CurrentBike--;
           if (CurrentBike< 0)
           {
               CurrentBike = 3;
           }
               foreach (var item in Bikes)
               {
                   item.SetActive(false);
               }
               Bikes[CurrentBike].SetActive(true);
               PlayerPrefs.SetInt("bike", CurrentBike);
        Lock.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = (CurrentBike * 5000).ToString() + " $";
        if (CurrentBike == 0)
               {
                   Lock.transform.parent.gameObject.SetActive(false);
               }
                if (PlayerPrefs.GetInt("unlock1") == 1)
                {
                    if (CurrentBike == 1)
                    {
                        Lock.transform.parent.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (CurrentBike == 1)
                    {
                        Lock.transform.parent.gameObject.SetActive(true);
                    }
                }

                if (PlayerPrefs.GetInt("unlock2") == 1)
                {
                    if (CurrentBike == 2)
                    {
                        Lock.transform.parent.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (CurrentBike == 2)
                    {
                        Lock.transform.parent.gameObject.SetActive(true);
                    }
                }

                if (PlayerPrefs.GetInt("unlock3") == 1)
                {
                    if (CurrentBike == 3)
                    {
                        Lock.transform.parent.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (CurrentBike == 3)
                    {
                        Lock.transform.parent.gameObject.SetActive(true);
                    }
                }
        }

        /// <summary>
        /// Swaps main canvas child 0 for child 1. Unlike Next and Previous, it only ever hides the
        /// lock panel, so for an unowned bike the panel keeps whatever state it had before.
        /// </summary>
        public void Garage()
       {
            MainCanvas.transform.GetChild(0).gameObject.SetActive(false);
            MainCanvas.transform.GetChild(1).gameObject.SetActive(true);
            if (CurrentBike == 0)
           {
               Lock.transform.parent.gameObject.SetActive(false);
           }
           if (PlayerPrefs.GetInt("unlock1") == 1)
            {
                    if (CurrentBike == 1)
                    {
                        Lock.transform.parent.gameObject.SetActive(false);
                    }
            }
           if (PlayerPrefs.GetInt("unlock2") == 1)
           {
               if (CurrentBike == 2)
               {
                   Lock.transform.parent.gameObject.SetActive(false);
               }
           }
           if (PlayerPrefs.GetInt("unlock3") == 1)
           {
               if (CurrentBike == 3)
               {
                   Lock.transform.parent.gameObject.SetActive(false);
               }
           }
        }

       /// <summary>
       /// Undoes Garage by showing child 0 of the main canvas again.
       /// </summary>
       public void GarageSelect()
       {
        MainCanvas.transform.GetChild(1).gameObject.SetActive(false);
        MainCanvas.transform.GetChild(0).gameObject.SetActive(true);
        }

       public void Play()
       {
           MainCanvas.gameObject.SetActive(false);
           GameModes.gameObject.SetActive(true);
        if (PlayerPrefs.GetInt("Removeads", 0) == 0)
        {
            AdsManager.Instance.hideBanner();
        }
    }

        /// <summary>
        /// Changes only the static index; it neither saves the "bike" key nor switches the visible
        /// model.
        /// </summary>
        public void BikeSelection(int bikenum)
        {
            CurrentBike = bikenum;
        }
        /// <summary>
        /// "career" opens the level list, where Levels later starts the game. Any other mode string
        /// starts loading right away.
        /// </summary>
        public void modes(string mode)
        {
            currentMode = mode;
            if (currentMode == "career")
            {
                MainCanvas.transform.GetChild(1).gameObject.SetActive(false);
                MainCanvas.transform.GetChild(0).gameObject.SetActive(false);
                GameModes.gameObject.SetActive(false);
                // transform.root is the top ancestor of the level buttons, so this turns on their
                // whole hierarchy. Start and Stageback use transform.parent instead.
                LevelsToUnlock.transform.root .gameObject.SetActive(true);
            

                if (PlayerPrefs.GetInt("Removeads", 0) == 0)
                {
                    AdsManager.Instance.hideBanner();
                }
            }
            else
            {
                MainCanvas.transform.GetChild(1).gameObject.SetActive(false);
                MainCanvas.transform.GetChild(0).gameObject.SetActive(false);
                LevelsToUnlock.transform.root.gameObject.SetActive(false);
                GameModes.gameObject.SetActive(false);
                _Garage.SetActive(false);
                Loading.gameObject.SetActive(true);
                // Invoke finds Game_Start by name, so renaming that method breaks this call
                // without an error at compile time. The Loading panel stays up during the delay.
                Invoke("Game_Start", 2.5f);
  
            }
        }

        public void Patches(int PatchNum)
        {
            Patch = PatchNum;
        }

        /// <summary>
        /// Saves the chosen level in the static currentlevel for the next scene, hides the level
        /// list and garage, and loads after the same delay.
        /// </summary>
        public void Levels(int levelNum)
        {
            currentlevel = levelNum;
            Loading.gameObject.SetActive(true);
            LevelsToUnlock.transform.root.gameObject.SetActive(false);
            _Garage.SetActive(false);

            Invoke("Game_Start", 2.5f);
            if (PlayerPrefs.GetInt("Removeads", 0) == 0)
            {
                AdsManager.Instance.showBanner();
            }
        }

        /// <summary>
        /// Saves the mode and the current Patch value before loading. Unlike modes, it does not
        /// turn on the Loading panel; Game_Start does that at load time.
        /// </summary>
        public void ModeFuel()
        {
            Mode = "fuel";
            currentMode = Mode;
            PlayerPrefs.SetString("mode", Mode);
            PlayerPrefs.SetInt("Patch", Patch);
            if (PlayerPrefs.GetInt("Removeads", 0) == 0)
            {
                AdsManager.Instance.showBanner();
            }
            Invoke("Game_Start", 2.5f);
        }

        public void ModeTime()
        {
            Mode = "time";
            currentMode = Mode;
            PlayerPrefs.SetString("mode", Mode);
            PlayerPrefs.SetInt("Patch", Patch);
            if (PlayerPrefs.GetInt("Removeads", 0) == 0)
            {
                AdsManager.Instance.showBanner();
            }
            Invoke("Game_Start", 2.5f);
        }

        public void ModeTraffic()
        {
            Mode = "traffic";
            currentMode = Mode;
            PlayerPrefs.SetString("mode", Mode);
            PlayerPrefs.SetInt("Patch", Patch);
            if (PlayerPrefs.GetInt("Removeads", 0) == 0)
            {
                AdsManager.Instance.showBanner();
            }
            Invoke("Game_Start", 2.5f);
        }

        /// <summary>
        /// Shows an interstitial, unless "Removeads" is set, just before loading. LoadScene in its
        /// default single mode unloads this menu, and the static fields keep the choices.
        /// </summary>
        void Game_Start()
        {
            if (PlayerPrefs.GetInt("Removeads", 0) == 0)
            {
                AdsManager.Instance.ShowInterstitail();
            }
            Loading.gameObject.SetActive(true);
            SceneManager.LoadScene("Stage1");
        }

        public void Rate()
        {
            // Passes a share title and the store page address to SocialNetworks.ShareURL.
            SocialNetworks.ShareURL("BikeRider",
                                "https://play.google.com/store/apps/details?id=com.ellevex.Bike.Racer.Traffic.Rider.Bike.Racing");
        }
        /// <summary>
        /// Goes back from the level list to the mode canvas.
        /// </summary>
        public void Stageback()
        {
            MainCanvas.gameObject.SetActive(false);
            GameModes.gameObject.SetActive(true);
            Loading.gameObject.SetActive(false);
            LevelsToUnlock.transform.parent.gameObject.SetActive(false);
    }
       /// <summary>
       /// Goes back from the mode canvas to the main canvas and turns on its first child panel.
       /// </summary>
       public void Modeback()
       {
           MainCanvas.gameObject.SetActive(true);
        MainCanvas.transform.GetChild(0).gameObject.SetActive(true);
        GameModes.gameObject.SetActive(false);
           Loading.gameObject.SetActive(false);
       }
       /// <summary>
       /// The static flag sets whether the settings panel is visible; each press flips it.
       /// </summary>
       public void Setting()
       {
           setting = !setting;
           if (setting)
           {
               settingMenu.gameObject.SetActive(true);

           }
           else
           {
               settingMenu.gameObject.SetActive(false);

           }
       }

       /// <summary>
       /// Music playback follows whether the BGMusic object is active, and the on and off buttons
       /// swap so that only one is shown.
       /// </summary>
       public void Music()
       {
           isMusic = !isMusic;
           if (isMusic)
           {
               PlayerPrefs.SetInt("MUSIC", 1);
               BGMusic.gameObject.SetActive(true);
               musicButtonOn.gameObject.SetActive(true);
               musicButtonOff.gameObject.SetActive(false);
           }
           else
           {
               PlayerPrefs.SetInt("MUSIC", 0);
               BGMusic.gameObject.SetActive(false);
               musicButtonOn.gameObject.SetActive(false);
               musicButtonOff.gameObject.SetActive(true);
           }
       }

       /// <summary>
       /// Turning sound back on turns BGMusic on again only if music is also on; turning sound off
       /// changes the buttons and the saved key but leaves BGMusic as it is.
       /// </summary>
       public void Sound()
       {
           isSound = !isSound;
           if (isSound)
           {
               PlayerPrefs.SetInt("SOUND", 1);
               BGMusic.gameObject.SetActive(isMusic);
               SoundButtonOn.gameObject.SetActive(true);
               SoundButtonOff.gameObject.SetActive(false);
           }
           else
           {
               PlayerPrefs.SetInt("SOUND", 0);
               SoundButtonOn.gameObject.SetActive(false);
               SoundButtonOff.gameObject.SetActive(true);
           }
       }

       /// <summary>
       /// Shows or hides the help image on each press, the same way Setting handles its panel.
       /// </summary>
       public void help()
       {
           ishelp = !ishelp;
           if (ishelp)
           {
               helpImg.gameObject.SetActive(true);
           }
           else
           {
               helpImg.gameObject.SetActive(false);
           }
       }

       /// <summary>
       /// Costs 10000 coins: a balance of 12000 becomes 2000 and "unlock" is set to 1; with 9999
       /// the not-enough-coins popup opens instead.
       /// </summary>
       public void JapanUnlock()
       {
            if (PlayerPrefs.GetInt("coins") >= 10000)
            {
                PlayerPrefs.SetInt("coins", (PlayerPrefs.GetInt("coins")) - 10000);
                PlayerPrefs.SetInt("unlock", 1);
                japanUnlock.SetActive(false);
            }
            else
            {
                nocoins.SetActive(true);
            }
        // Refreshes the coin label after either branch.
        coins.text = PlayerPrefs.GetInt("coins").ToString("F0");
    }

        /// <summary>
        /// Same as JapanUnlock but costs 50000 and sets "unlockBeach".
        /// </summary>
        public void BeachUnlockbtn()
        {
            if (PlayerPrefs.GetInt("coins") >= 50000)
            {
                PlayerPrefs.SetInt("coins", (PlayerPrefs.GetInt("coins")) - 50000);
                PlayerPrefs.SetInt("unlockBeach", 1);
                BeachUnlock.SetActive(false);
            }
            else
            {
                nocoins.SetActive(true);
            }
            coins.text = PlayerPrefs.GetInt("coins").ToString("F0");
        }

       /// <summary>
       /// Closes the popup opened by failed purchases.
       /// </summary>
       public void close()
       {
           nocoins.SetActive(false);
       }

        /// <summary>
        /// Charges 5000, 10000 or 15000 coins for bikes 1, 2 or 3 and saves the matching unlockN
        /// flag. For bike 0 nothing is charged and only the label is refreshed.
        /// </summary>
        public void PurchasBike()
        {
            if(CurrentBike == 1)
            {
                if (PlayerPrefs.GetInt("coins") >= 5000)
                {
                    PlayerPrefs.SetInt("coins", (PlayerPrefs.GetInt("coins")) - 5000);
                    PlayerPrefs.SetInt("unlock1", 1);
                    Lock.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    nocoins.SetActive(true);
                }
            }
            else if(CurrentBike == 2)
            {
                if (PlayerPrefs.GetInt("coins") >= 10000)
                {
                    PlayerPrefs.SetInt("coins", (PlayerPrefs.GetInt("coins")) - 10000);
                    PlayerPrefs.SetInt("unlock2", 1);
                    Lock.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    nocoins.SetActive(true);
                }
            }
            else if (CurrentBike == 3)
            {
                if (PlayerPrefs.GetInt("coins") >= 15000)
                {
                    PlayerPrefs.SetInt("coins", (PlayerPrefs.GetInt("coins")) - 15000);
                    PlayerPrefs.SetInt("unlock3", 1);
                    Lock.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    nocoins.SetActive(true);
                }
            }
            // Plain ToString on an int gives the same digits as "F0" used elsewhere.
            coins.text = PlayerPrefs.GetInt("coins").ToString();
        }

        /// <summary>
        /// Runs every frame: the coin label is read from PlayerPrefs again, so changes made by
        /// other scripts show up.
        /// </summary>
        void Update()
       {
           coins.text = PlayerPrefs.GetInt("coins").ToString("F0");
        // Turns the platform 1 degree per frame, so its speed depends on frame rate: about 60
        // degrees per second at 60 fps.
        Platform.transform.eulerAngles += new Vector3(0, 1, 0);
           // While InappPurchases.unlock is true, the level buttons up to the saved "levels" value
           // are enabled again on every frame.
           if (InappPurchases.unlock)
           {
               for (int i = 0; i <= PlayerPrefs.GetInt("levels"); i++)
               {
                   LevelsToUnlock.transform.GetChild(i).GetComponent<Button>().interactable = true;
               }
           }
       }

       public static bool reward;
       /// <summary>
       /// Sets reward to true as soon as the rewarded ad is requested, not when it finishes;
       /// nothing in this class sets it back to false.
       /// </summary>
       public void Reward()
       {
            AdsManager.Instance.showRewardedUnity();
           reward = true;
       }
}
