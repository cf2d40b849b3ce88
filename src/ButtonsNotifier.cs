using System;
using System.Collections.Generic;
using UnityEngine;
using BeeAdsSDK;

// STORAGE IS CASE SENSITIVE FOR DATA PLEASE TYPE THE INDEX NUMBERS CORRECTLY
public class ButtonsNotifier : MonoBehaviour
{
    /// <summary>
    /// Receives the product codes chosen by the purchase handlers below; onPurchase passes it the
    /// value held in purchaseType.
    /// </summary>
    public InApp obj;

    /// <summary>
    /// Every screen here is one of these panels, and switching screens only sets alpha to 0 or 1.
    /// Each navigation handler pairs hiding one panel with showing the next, so a new transition
    /// needs both assignments or two screens end up visible together.
    /// </summary>
    public UIPanel MainMenu, Settings, CarSelection, LevelSelection, BuyCashSelection,ratePopup,GameMode;
    private int rateCount;

    public UIPanel Background;

    public UISprite Facebook, Rating, NoAds, Restore;

    /// <summary>
    /// Layout positions of the extra buttons, recorded by SaveMoreButtonsPositions before anything
    /// moves them; OnMoreButtonsClick tweens Rating, NoAds and Restore back to these values when it
    /// expands them.
    /// </summary>
    public Vector3 FacbookPosition, RatingsPosition, NoAdsPosition, RestorePosition;


    /// <summary>
    /// Starts Closed to match ScaleMoreButtons, which shrinks the extra buttons to zero in Start;
    /// OnMoreButtonsClick flips it on each press, so the first press expands.
    /// </summary>
    private ToggleButtonStates morebuttonstate = ToggleButtonStates.Closed;
    /// <summary>
    /// Open means on for sound and music and means tilt for the control choice; Closed means off,
    /// or analog control. SetPreferences fills them from PlayerPrefs and OnSettingsBackClick writes
    /// them back.
    /// </summary>
    private ToggleButtonStates soundstate, musicstate, tiltcontrolstate;
    /// <summary>
    /// Duration in seconds for every scale, position and rotation tween in OnMoreButtonsClick; the
    /// settings indicators use a duration of 0 instead and switch in the same frame.
    /// </summary>
    public float MoreButtonsTransitionTime = 0.2f;

    /// <summary>
    /// sound and music are indicators scaled to one while their setting is on and to zero while
    /// off; control01 and control02 form a pair of which exactly one is shown. MoreButtons is the
    /// toggle the extra buttons collapse onto.
    /// </summary>
    public UISprite sound, music, control01, control02, MoreButtons;

    //Car Selection UI
    public UI2DSprite selectedCar;
    /// <summary>
    /// Every sprite in the Resources folder named "0" plus the car number, indexed by currentColor;
    /// it is reloaded on each car change, and the same index selects that paint's price in
    /// Shared.Instance.carColor.
    /// </summary>
    public Sprite[] carTextures;
    /// <summary>
    /// Index into both carTextures and Shared.Instance.carColor; Start sets it to 0 and the
    /// car-change handlers keep it as it is.
    /// </summary>
    public int currentColor;
    /// <summary>
    /// Stat that popup2YesClicked upgrades: 1 speed, 2 handling, 3 braking, set by upgradeSpeed,
    /// upgradeHandling and upgradeBraking; a completed purchase sets it back to 0.
    /// </summary>
    public int powerUpSelected;
    /// <summary>
    /// One-based car number from 1 to cars.Length, so every lookup in carLocked, carsStructure and
    /// cars subtracts one. It is saved as "0" plus the number, so car 3 is stored as "03", which is
    /// also the name of that car's sprite folder.
    /// </summary>
    public int currentCar;
    /// <summary>
    /// Filled by Shared.Instance.loadPowerUps in Start. Entry currentCar − 1 maps "powerup1" (speed
    /// bar), "powerup2" (handling bar) and "powerup3" (braking bar) to three tier price strings. A
    /// tier is bought once its string is "0", and tiers are bought in order, so the first nonzero
    /// string is the tier on sale.
    /// </summary>
    public List<Dictionary<string, List<string>>> carsStructure = new List<Dictionary<string, List<string>>>();
    public List<string> powerUps = new List<string>();
    public Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
    /// <summary>
    /// One default sprite per car, filled in Start from sprite "01" of folders "01" to "07"; the
    /// Inspector array needs at least seven slots, and its Length is the upper bound when switching
    /// cars.
    /// </summary>
    public Sprite[] cars;
    public UIPanel loadingPanel;
    /// <summary>
    /// The cash total appears on four screens; every handler that changes Shared.Instance.currency
    /// rewrites all four labels.
    /// </summary>
    public UILabel cashAmount,cashAmtLevel,cashAmtShop,cashAmtMode;
    /// <summary>
    /// Overlay shown while the current car or its paint is locked, with carLockLabel holding that
    /// price; each lock check that shows it also disables nextBt.
    /// </summary>
    public UIPanel carLock;
    public UIButton nextBt;
    public UILabel  carLockLabel;
    /// <summary>
    /// Three segments per stat, indexed 0 to 2; carPowerUps sets their fillAmount from the car's
    /// base values plus the upgrade tiers bought.
    /// </summary>
    public UISprite[] speedBar, handlingBar, brakingBar;
    public UILabel powerUpLabel1,powerUpLabel2,powerUpLabel3;
    public UIButton powerUp1Bt, powerUp2Bt, powerUp3Bt;
    public UIPanel popupInapp;
    public UIButton inAppYes, inAppNo;
    /// <summary>
    /// Code for obj.purchaseProd: 1, 2 and 3 come from on25000Click, on100000Click and
    /// on250000Click, 4 from onUnlockAllClick, 5 from onAdsPurchase, 6 from onRestore and 7 from
    /// onMultiplierPurchase. 0 is only the starting value, and with it onPurchase sends nothing.
    /// </summary>
    private int purchaseType = 0;
    public UISprite unlockAll;
    public UIButton adsButton;
    public UIButton unlockBt,multiplierBt;
    /// <summary>
    /// Lock overlays for levels 2 and 3. Start deactivates them when "levelShared" is 1 and also
    /// sets their alpha from that flag and the "level2" and "level3" purchase strings.
    /// </summary>
    public UISprite level2Locked,level3Locked;

    //Audios
    public AudioSource[] audio;
    /// <summary>
    /// First AudioSource on this GameObject, playing the menu music; its volume is the music toggle
    /// and is kept apart from the listener volume that the sound toggle sets.
    /// </summary>
    private AudioSource audioS;

    public UI2DSprite bg;
    public Sprite bgiphone,bgipad,bhiphone5;

    //Facebook Related
    public UIPanel FBShareModePanel;

    /// <summary>
    /// Lock objects over modes 2 and 3, deactivated in Start when "modeShared" is 1 and by
    /// modeSelectionShareNow.
    /// </summary>
    public GameObject ModSelectionLock2,ModSelectionLock3;
    public UIPanel FBShareLevelSelectionPanel;

    public string leaderboardName = "Numeric Leaderboard";  // google leader board name

    //Facebook
    Dictionary<string,string[]> feedProperties;

    public UIPanel popupLevel;
    /// <summary>
    /// Level stored by onLevelLockedClick and read by onLevelPopupYes, so the popup always acts on
    /// the last lock tapped.
    /// </summary>
    private int levelNum;
    /// <summary>
    /// Set when the cash shop opens from a level lock, so OnBuyCashBackClick returns to level
    /// selection rather than car selection; that method clears it again.
    /// </summary>
    private bool isFromLevelSelection = false;

    /// <summary>
    /// Confirmation for unlocking the current car or its paint, closed by popupYesClicked or
    /// popupNoClicked.
    /// </summary>
    public UIPanel popup; 
    public UIPanel reviewToUnlockCarsPanel;

    /// <summary>
    /// Upgrade confirmation opened by upgradeSpeed, upgradeHandling and upgradeBraking and closed
    /// by popup2YesClicked or popup2NoClicked.
    /// </summary>
    public UIPanel popup2;   

    public void onMoreGamesClick()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

        //Inapp

    public void on25000Click()
    {
        // Each purchase handler stores its code and calls onPurchase straight away, so the code
        // only has to last until that call.
        purchaseType = 1;
        onPurchase();

    }

    public void on100000Click()
    {

        purchaseType = 2;
        onPurchase();
    }

    public void on250000Click()
    {
        purchaseType = 3;
        onPurchase();
    }

    public void onUnlockAllClick()
    {
        purchaseType = 4;
        onPurchase();
    }

    public void onAdsPurchase()
    {
        purchaseType = 5;
        onPurchase();
    }

    public void onPurchaseClose()
    {
        popupInapp.alpha = 0;
    }

    public void onMultiplierPurchase()
    {
        purchaseType = 7;
        onPurchase();
    }

    public void onRestore()
    {
        purchaseType = 6;
        onPurchase();
    }

    public void onPurchase()
    {
        // With 0, the starting value, nothing is sent; otherwise the code set by the most recent
        // purchase handler goes to obj.
        if (purchaseType != 0)
        {
            obj.purchaseProd(purchaseType);
        }

    }


    void Awake()
    {
        bg.sprite2D = bgiphone;
        
        // SetPreferences must run before the checks below: musicstate and soundstate default to
        // Closed, the enum's 0, so reading them unset would mute both music and sound.
        SetPreferences();

        // Replaces the Inspector array with the AudioSources on this GameObject; audio[0] needs at
        // least one, and that first source is treated as the music track.
        audio = GetComponents<AudioSource>();
        audioS = audio[0];
        
        audioS.Play();
        // The music source ignores AudioListener.volume, so the sound toggle, which sets the
        // listener volume, never silences music; music is muted only through audioS.volume.
        audioS.ignoreListenerVolume = true ;
        if (musicstate == ToggleButtonStates.Closed)
            audioS.volume = 0;
        // AudioListener.volume is global and lasts across scene loads, so a muted sound setting
        // also holds in the scenes loaded later.
        if (soundstate == ToggleButtonStates.Closed)
            AudioListener.volume = 0;
     }


    public void modeSelectionShare2UnlockPress()
    {
        // Only shows the share prompt; the mode unlock itself happens in modeSelectionShareNow.
        FBShareModePanel.alpha = 1;
    }

    public void modeSelectionShareNow()
    {
        // The panel closes either way, but the unlock is saved and applied only while
        // Shared.Instance.isFBLogIn is true.
        FBShareModePanel.alpha = 0;
        if(Shared.Instance.isFBLogIn)
        {
            PlayerPrefs.SetInt("modeShared",1);
            ModSelectionLock2.SetActive(false);
            ModSelectionLock3.SetActive(false);
        }
    }

    public void modeSelectionShareLater()
    {
        FBShareModePanel.alpha = 0;
    }

    // Use this for initialization
    void Start()
    {
        // "modeShared" opens the mode locks and "levelShared" the level locks, as the two share
        // methods below do.
        if(PlayerPrefs.GetInt("modeShared",0) == 1)
        {
            ModSelectionLock2.SetActive(false);
            ModSelectionLock3.SetActive(false);
        }
        else
        {
            ModSelectionLock2.SetActive(true);
            ModSelectionLock3.SetActive(true);
        }
        
        if(PlayerPrefs.GetInt("levelShared",0) == 1)
        {
            level2Locked.gameObject.SetActive(false);
            level3Locked.gameObject.SetActive(false);
        }
        else
        {
            level2Locked.gameObject.SetActive(true);
            level3Locked.gameObject.SetActive(true);
        }
        // Currency is loaded before the four labels are written, and LoadData runs before the lock
        // checks below read Shared.Instance.carLocked.
        Shared.Instance.LoadScore();
        cashAmount.text = "" + Shared.Instance.currency;
        cashAmtLevel.text = "" + Shared.Instance.currency;
        cashAmtShop.text = "" + Shared.Instance.currency;
        cashAmtMode.text = "" + Shared.Instance.currency;
        Shared.Instance.LoadData();
        loadingPanel.alpha = 0;
        Shared.Instance.LoadCarVelocity();
        Shared.Instance.LoadCarHandling();
        Shared.Instance.LoadCarBraking();
        if (int.TryParse(PlayerPrefs.GetString("SelectedCar", "01"), out currentCar))
        {

        }
        // Example: a saved "03" parses to 3, and "0" + 3 rebuilds the folder name "03" for the
        // paint sprites; with no saved value the default "01" selects car 1.
        currentCar = int.Parse(PlayerPrefs.GetString("SelectedCar", "01"));
        carTextures = Resources.LoadAll<Sprite>("0" + currentCar);
        // Once isUnlockDone returns 1, the unlock-all offer is hidden and its button disabled.
        if (Shared.Instance.isUnlockDone() == 1)
        {
            unlockAll.alpha = 0;
            unlockBt.enabled = false;
        }
        currentColor = 0;
        // Fills Shared.Instance.carColor with this car's paint prices, keyed by the plain number
        // such as "3", not the zero-padded "03" used for SelectedCar.
        Shared.Instance.loadCarColor(currentCar.ToString());
        // Mono reads this variable to choose its reflection-based serializer; it is set before
        // loadPowerUps so that any serialization that call performs runs in that mode.
        System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        carsStructure = Shared.Instance.loadPowerUps(carsStructure);
        // carPowerUps runs before the lock check so that, for a locked car, the branch below can
        // disable the upgrade buttons after carPowerUps has enabled them; the car-change handlers
        // keep the same order.
        carPowerUps();
        // Locks are checked in priority order: a car price above 0 shows that price and blocks
        // Next and all upgrades, and only an owned car has its paint price checked, which blocks
        // Next alone. Example: carLocked "0" and carColor[0] "500" show 500 with Next off.
        if (float.Parse(Shared.Instance.carLocked[currentCar - 1]) > 0)
        {
            carLock.alpha = 1f;
            nextBt.enabled = false;
            carLockLabel.text = Shared.Instance.carLocked[currentCar - 1];
            powerUp1Bt.enabled = false;
            powerUp2Bt.enabled = false;
            powerUp3Bt.enabled = false;
        }
        else if (float.Parse(Shared.Instance.carColor[currentColor]) > 0)
        {
            carLock.alpha = 1f;
            nextBt.enabled = false;
            carLockLabel.text = Shared.Instance.carColor[currentColor];
        }
        else
        {            
            carLock.alpha = 0f;
            nextBt.enabled = true;
        }
        // Positions must be captured before any collapse, because collapsing moves the buttons
        // onto MoreButtons and expanding reads these saved values to move them back.
        SaveMoreButtonsPositions();
        ScaleMoreButtons();

        cars[0] = Resources.Load<Sprite>("01/01");
        cars[1] = Resources.Load<Sprite>("02/01");
        cars[2] = Resources.Load<Sprite>("03/01");
        cars[3] = Resources.Load<Sprite>("04/01");
        cars[4] = Resources.Load<Sprite>("05/01");
        cars[5] = Resources.Load<Sprite>("06/01");        
        cars[6] = Resources.Load<Sprite>("07/01");

        // currentColor was set to 0 above, so the saved car opens in its first paint.
        selectedCar.sprite2D = carTextures[currentColor];

       

        // The count goes 0, 1, then back to 0, so the stored value resets every second launch,
        // and the rating prompt shows then.
        rateCount = PlayerPrefs.GetInt("gameLaunch", 0);

        rateCount += 1; // incrrease the rate count
        if (rateCount >= 2)
        {
            PlayerPrefs.SetInt("gameLaunch", 0);
            ratePopup.alpha = 1;
        }
        else
            PlayerPrefs.SetInt("gameLaunch", rateCount);
        
        // A level bought in onLevelPopupYes is unlocked as well as a shared one.
        if(PlayerPrefs.GetInt("levelShared",0) == 0 && !PlayerPrefs.GetString("level2", "").Equals("no"))
            level2Locked.alpha = 1;
        else
            level2Locked.alpha = 0;
        
        if(PlayerPrefs.GetInt("levelShared",0) == 0 && !PlayerPrefs.GetString("level3", "").Equals("no"))
            level3Locked.alpha = 1;
        else
            level3Locked.alpha = 0;
    }

    /// <summary>
    /// Has the (sender, EventArgs) shape of an event handler; it shows the ad only while
    /// isRemoveAdsDone returns 0, the same guard OnCarSelectionNextClick uses.
    /// </summary>
    public void HandleAdLoaded(object sender, EventArgs args)
    {
        Debug.Log("Google Ad Loaded");
        if(Shared.Instance.isRemoveAdsDone() == 0)
        {
            AdsSDKManager.Instance.ShowAdd();
            if(Social.Active.localUser.authenticated)
            {
            }
        }
    }       

    /// <summary>
    /// Callback passed to Authenticate by onLeaderBoard; it only logs, so after signing in the
    /// player must press the leaderboard button again to see the leaderboard UI.
    /// </summary>
    void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("Authenticated, checking achievements");
        }
        else
        {
            Debug.Log("Failed to authenticate");
        }
    }

    void OnEnable()
    {
    }
    public void onLeaderBoard()
    {
        if (Social.Active.localUser.authenticated)
        {
            Social.Active.ShowLeaderboardUI();
        }
        else
        {
            Social.Active.localUser.Authenticate(ProcessAuthentication);
        }
    }

    public void showRewardVideo()
    {
        AdsSDKManager.Instance.showRewardVideo();
    }

    void OnApplicationPause(bool pauseStatus)
    {

    }

    /// <summary>
    /// Hides the prompt before handing the market URL to OpenURL; nothing here records that the
    /// player rated, so the counter in Start keeps raising the prompt every second launch.
    /// </summary>
    public void rateYes()
    {
        ratePopup.alpha = 0;
        Application.OpenURL("market://details?id=com.bravaren.real.traffic.city.car.racing.simulator");
    }

    public void rateNo()
    {
        ratePopup.alpha = 0;
    }

    /// <summary>
    /// Rebuilds all nine bar segments by assignment, so calling it repeatedly never stacks values.
    /// Each case sets segment 0 to 0.2, segment 1 to 0.1 and segment 2 to 0, then adds the car's
    /// own speed, braking and handling steps to every segment. Example, car 1: speed 0.3, 0.2, 0.1;
    /// braking 0.4, 0.3, 0.2; handling 0.6, 0.5, 0.4. The three blocks after the switch then add
    /// bought upgrade tiers and set the buttons and labels.
    /// </summary>
    public void carPowerUps()
    {
        switch (currentCar)
        {
            case 1:
                // Only the three added steps differ between cases; the bases 0.2, 0.1 and 0 for
                // segments 0, 1 and 2 are the same for all seven cars.
                for (int i = 0; i < 3; i++)
                {
                    if (i == 1)
                    {
                        speedBar[i].fillAmount = 0.1f;
                        brakingBar[i].fillAmount = 0.1f;
                        handlingBar[i].fillAmount = 0.1f;
                    }
                    else if (i == 0)
                    {
                        speedBar[i].fillAmount = 0.2f;
                        brakingBar[i].fillAmount = 0.2f;
                        handlingBar[i].fillAmount = 0.2f;
                    }
                    else if (i == 2)
                    {
                        speedBar[i].fillAmount = 0;
                        brakingBar[i].fillAmount = 0;
                        handlingBar[i].fillAmount = 0;
                    }
                    speedBar[i].fillAmount = speedBar[i].fillAmount + 0.1f;
                    brakingBar[i].fillAmount = brakingBar[i].fillAmount + 0.2f;
                    handlingBar[i].fillAmount = handlingBar[i].fillAmount + 0.4f;
                }
                break;
            case 2:
                for (int i = 0; i < 3; i++)
                {
                    if (i == 1)
                    {
                        speedBar[i].fillAmount = 0.1f;
                        brakingBar[i].fillAmount = 0.1f;
                        handlingBar[i].fillAmount = 0.1f;
                    }
                    else if (i == 0)
                    {
                        speedBar[i].fillAmount = 0.2f;
                        brakingBar[i].fillAmount = 0.2f;
                        handlingBar[i].fillAmount = 0.2f;
                    }
                    else if (i == 2)
                    {
                        speedBar[i].fillAmount = 0;
                        brakingBar[i].fillAmount = 0;
                        handlingBar[i].fillAmount = 0;
                    }
                    // Car 2 ends with speed 0.5, 0.4, 0.3, braking 0.6, 0.5, 0.4 and handling 0.8,
                    // 0.7, 0.6 before any upgrade is added.
                    speedBar[i].fillAmount = speedBar[i].fillAmount + 0.3f;
                    brakingBar[i].fillAmount = brakingBar[i].fillAmount + 0.4f;
                    handlingBar[i].fillAmount = handlingBar[i].fillAmount + 0.6f;
                }
                break;
            case 3:
                for (int i = 0; i < 3; i++)
                {
                    if (i == 1)
                    {
                        speedBar[i].fillAmount = 0.1f;
                        brakingBar[i].fillAmount = 0.1f;
                        handlingBar[i].fillAmount = 0.1f;
                    }
                    else if (i == 0)
                    {
                        speedBar[i].fillAmount = 0.2f;
                        brakingBar[i].fillAmount = 0.2f;
                        handlingBar[i].fillAmount = 0.2f;
                    }
                    else if (i == 2)
                    {
                        speedBar[i].fillAmount = 0;
                        brakingBar[i].fillAmount = 0;
                        handlingBar[i].fillAmount = 0;
                    }
                    speedBar[i].fillAmount = speedBar[i].fillAmount + 0.5f;
                    brakingBar[i].fillAmount = brakingBar[i].fillAmount + 0.4f;
                    handlingBar[i].fillAmount = handlingBar[i].fillAmount + 0.4f;
                }
                break;
            case 4:
                for (int i = 0; i < 3; i++)
                {
                    if (i == 1)
                    {
                        speedBar[i].fillAmount = 0.1f;
                        brakingBar[i].fillAmount = 0.1f;
                        handlingBar[i].fillAmount = 0.1f;
                    }
                    else if (i == 0)
                    {
                        speedBar[i].fillAmount = 0.2f;
                        brakingBar[i].fillAmount = 0.2f;
                        handlingBar[i].fillAmount = 0.2f;
                    }
                    else if (i == 2)
                    {
                        speedBar[i].fillAmount = 0;
                        brakingBar[i].fillAmount = 0;
                        handlingBar[i].fillAmount = 0;
                    }
                    speedBar[i].fillAmount = speedBar[i].fillAmount + 0.5f;
                    brakingBar[i].fillAmount = brakingBar[i].fillAmount + 0.3f;
                    handlingBar[i].fillAmount = handlingBar[i].fillAmount + 0.4f;
                }
                break;
            case 5:
                for (int i = 0; i < 3; i++)
                {
                    if (i == 1)
                    {
                        speedBar[i].fillAmount = 0.1f;
                        brakingBar[i].fillAmount = 0.1f;
                        handlingBar[i].fillAmount = 0.1f;
                    }
                    else if (i == 0)
                    {
                        speedBar[i].fillAmount = 0.2f;
                        brakingBar[i].fillAmount = 0.2f;
                        handlingBar[i].fillAmount = 0.2f;
                    }
                    else if (i == 2)
                    {
                        speedBar[i].fillAmount = 0;
                        brakingBar[i].fillAmount = 0;
                        handlingBar[i].fillAmount = 0;
                    }
                    speedBar[i].fillAmount = speedBar[i].fillAmount + 0.4f;
                    brakingBar[i].fillAmount = brakingBar[i].fillAmount + 0.3f;
                    handlingBar[i].fillAmount = handlingBar[i].fillAmount + 0.5f;
                }
                break;
            case 6:
                for (int i = 0; i < 3; i++)
                {
                    if (i == 1)
                    {
                        speedBar[i].fillAmount = 0.1f;
                        brakingBar[i].fillAmount = 0.1f;
                        handlingBar[i].fillAmount = 0.1f;
                    }
                    else if (i == 0)
                    {
                        speedBar[i].fillAmount = 0.2f;
                        brakingBar[i].fillAmount = 0.2f;
                        handlingBar[i].fillAmount = 0.2f;
                    }
                    else if (i == 2)
                    {
                        speedBar[i].fillAmount = 0;
                        brakingBar[i].fillAmount = 0;
                        handlingBar[i].fillAmount = 0;
                    }
                    speedBar[i].fillAmount = speedBar[i].fillAmount + 0.4f;
                    brakingBar[i].fillAmount = brakingBar[i].fillAmount + 0.5f;
                    handlingBar[i].fillAmount = handlingBar[i].fillAmount + 0.5f;
                }
                break;
            case 7:
                for (int i = 0; i < 3; i++)
                {
                    if (i == 1)
                    {
                        speedBar[i].fillAmount = 0.1f;
                        brakingBar[i].fillAmount = 0.1f;
                        handlingBar[i].fillAmount = 0.1f;
                    }
                    else if (i == 0)
                    {
                        speedBar[i].fillAmount = 0.2f;
                        brakingBar[i].fillAmount = 0.2f;
                        handlingBar[i].fillAmount = 0.2f;
                    }
                    else if (i == 2)
                    {
                        speedBar[i].fillAmount = 0;
                        brakingBar[i].fillAmount = 0;
                        handlingBar[i].fillAmount = 0;
                    }
                    speedBar[i].fillAmount = speedBar[i].fillAmount + 0.5f;
                    brakingBar[i].fillAmount = brakingBar[i].fillAmount + 0.5f;
                    handlingBar[i].fillAmount = handlingBar[i].fillAmount + 0.4f;
                }
                break;
        }
        // The first tier priced above 0 is the one on sale and its price becomes the label, so the
        // branch reached tells how many tiers are bought. powerup1 drives the speed bar, powerup2
        // the handling bar and powerup3 the braking bar.
        if (float.Parse(carsStructure[currentCar - 1]["powerup1"][0]) > 0)
        {
            powerUp1Bt.enabled = true;
            powerUp1Bt.isEnabled = true;
            powerUpLabel1.text = carsStructure[currentCar - 1]["powerup1"][0];
        }
        else if (float.Parse(carsStructure[currentCar - 1]["powerup1"][1]) > 0)
        {
            powerUpLabel1.text = carsStructure[currentCar - 1]["powerup1"][1];
            powerUp1Bt.enabled = true;
            powerUp1Bt.isEnabled = true;
            // One tier bought: every segment gains 0.2, so car 1's speed bar becomes 0.5, 0.4,
            // 0.3.
            speedBar[0].fillAmount = speedBar[0].fillAmount + 0.2f;
            speedBar[1].fillAmount = speedBar[1].fillAmount + 0.2f;
            speedBar[2].fillAmount = speedBar[2].fillAmount + 0.2f;
        }

        else if (float.Parse(carsStructure[currentCar - 1]["powerup1"][2]) > 0)
        {
            powerUpLabel1.text = carsStructure[currentCar - 1]["powerup1"][2];
            powerUp1Bt.enabled = true;
            powerUp1Bt.isEnabled = true;
            // Tiers 0 and 1 are bought. The branches are mutually exclusive, so each one adds the
            // steps of the tiers before it as well as its own.
            speedBar[0].fillAmount = speedBar[0].fillAmount + 0.2f;
            speedBar[1].fillAmount = speedBar[1].fillAmount + 0.5f;
            speedBar[2].fillAmount = speedBar[2].fillAmount + 0.4f;
        }
        else
        {
            // No tier left to sell: the label reads MAX and the button is switched off. Car 1's
            // speed bar ends at 0.5, 0.7 and 0.9.
            powerUpLabel1.text = "MAX";
            // All three tiers are bought. The last segment gets an extra 0.4 on top of the steps above.
            speedBar[0].fillAmount = speedBar[0].fillAmount + 0.2f;
            speedBar[1].fillAmount = speedBar[1].fillAmount + 0.5f;
            speedBar[2].fillAmount = speedBar[2].fillAmount + 0.8f;
            powerUp1Bt.enabled = false;
            powerUp1Bt.isEnabled = false;
        }


        if (float.Parse(carsStructure[currentCar - 1]["powerup2"][0]) > 0)
        {
            powerUp2Bt.enabled = true;
            powerUp2Bt.isEnabled = true;
            powerUpLabel2.text = carsStructure[currentCar - 1]["powerup2"][0];

        }
        else if (float.Parse(carsStructure[currentCar - 1]["powerup2"][1]) > 0)
        {
            powerUpLabel2.text = carsStructure[currentCar - 1]["powerup2"][1];
            powerUp2Bt.enabled = true;
            powerUp2Bt.isEnabled = true;
            // Handling uses the same steps as speed; for car 1 with one tier bought this gives
            // 0.8, 0.7, 0.6.
            handlingBar[0].fillAmount = handlingBar[0].fillAmount + 0.2f;
            handlingBar[1].fillAmount = handlingBar[1].fillAmount + 0.2f;
            handlingBar[2].fillAmount = handlingBar[2].fillAmount + 0.2f;
        }

        else if (float.Parse(carsStructure[currentCar - 1]["powerup2"][2]) > 0)
        {
            powerUpLabel2.text = carsStructure[currentCar - 1]["powerup2"][2];
            powerUp2Bt.enabled = true;
            powerUp2Bt.isEnabled = true;
            handlingBar[0].fillAmount = handlingBar[0].fillAmount + 0.2f;
            handlingBar[1].fillAmount = handlingBar[1].fillAmount + 0.5f;
            handlingBar[2].fillAmount = handlingBar[2].fillAmount + 0.4f;
        }
        else
        {
            powerUpLabel2.text = "MAX";
            handlingBar[0].fillAmount = handlingBar[0].fillAmount + 0.2f;
            handlingBar[1].fillAmount = handlingBar[1].fillAmount + 0.5f;
            handlingBar[2].fillAmount = handlingBar[2].fillAmount + 0.8f;
            powerUp2Bt.enabled = false;
            powerUp2Bt.isEnabled = false;

        }


        // Each branch that leaves a tier on sale enables its button again, overriding any earlier
        // disabling by a lock check or a purchase.
        if (float.Parse(carsStructure[currentCar - 1]["powerup3"][0]) > 0)
        {
            powerUp3Bt.enabled = true;
            powerUp3Bt.isEnabled = true;
            powerUpLabel3.text = carsStructure[currentCar - 1]["powerup3"][0];
        }
        else if (float.Parse(carsStructure[currentCar - 1]["powerup3"][1]) > 0)
        {
            powerUpLabel3.text = carsStructure[currentCar - 1]["powerup3"][1];
            powerUp3Bt.enabled = true;
            powerUp3Bt.isEnabled = true;
            brakingBar[0].fillAmount = brakingBar[0].fillAmount + 0.2f;
            brakingBar[1].fillAmount = brakingBar[1].fillAmount + 0.2f;
            brakingBar[2].fillAmount = brakingBar[2].fillAmount + 0.2f;
        }
        else if (float.Parse(carsStructure[currentCar - 1]["powerup3"][2]) > 0)
        {
            powerUpLabel3.text = carsStructure[currentCar - 1]["powerup3"][2];
            powerUp3Bt.enabled = true;
            powerUp3Bt.isEnabled = true;
            brakingBar[0].fillAmount = brakingBar[0].fillAmount + 0.2f;
            brakingBar[1].fillAmount = brakingBar[1].fillAmount + 0.5f;
            brakingBar[2].fillAmount = brakingBar[2].fillAmount + 0.4f;
        }
        else
        {
            // Braking follows the same steps; for car 1 at MAX the sums are 0.6, 0.8 and 1.0.
            powerUpLabel3.text = "MAX";
            brakingBar[0].fillAmount = brakingBar[0].fillAmount + 0.2f;
            brakingBar[1].fillAmount = brakingBar[1].fillAmount + 0.5f;
            brakingBar[2].fillAmount = brakingBar[2].fillAmount + 0.8f;
            powerUp3Bt.enabled = false;
            powerUp3Bt.isEnabled = false;
        }
    }

    public void SaveMoreButtonsPositions()
    {
        FacbookPosition = Facebook.transform.localPosition;
        RatingsPosition = Rating.transform.localPosition;
        NoAdsPosition = NoAds.transform.localPosition;
        RestorePosition = Restore.transform.localPosition;
    }

    /// <summary>
    /// Only the exact strings "ON" and "isTilt" count as on or tilt; a missing key takes those
    /// defaults, and any other stored text reads as off or analog. Duration 0 makes every indicator
    /// change in the same frame.
    /// </summary>
    public void SetPreferences()
    {
        soundstate = PlayerPrefs.GetString("Sound", "ON").Equals("ON") ? ToggleButtonStates.Open : ToggleButtonStates.Closed;
        musicstate = PlayerPrefs.GetString("Music", "ON").Equals("ON") ? ToggleButtonStates.Open : ToggleButtonStates.Closed;
        tiltcontrolstate = PlayerPrefs.GetString("Controller", "isTilt").Equals("isTilt") ? ToggleButtonStates.Open : ToggleButtonStates.Closed;

        if (soundstate == ToggleButtonStates.Closed)
        {
            TweenScale.Begin(sound.gameObject, 0, Vector3.zero);
        }
        else
        {
            TweenScale.Begin(sound.gameObject, 0, Vector3.one);
        }

        if (musicstate == ToggleButtonStates.Closed)
        {
            TweenScale.Begin(music.gameObject, 0, Vector3.zero);
        }
        else
        {
            TweenScale.Begin(music.gameObject, 0, Vector3.one);
        }

        // The two control indicators are always set as opposites, so one and only one of them is
        // visible.
        if (tiltcontrolstate == ToggleButtonStates.Open)
        {
            TweenScale.Begin(control01.gameObject, 0, Vector3.one);
            TweenScale.Begin(control02.gameObject, 0, Vector3.zero);

        }
        else
        {
            TweenScale.Begin(control01.gameObject, 0, Vector3.zero);
            TweenScale.Begin(control02.gameObject, 0, Vector3.one);
        }


    }

    /// <summary>
    /// Shrinks all four extra buttons, Facebook included, to zero scale at once without moving
    /// them; they stay at their layout positions until OnMoreButtonsClick tweens them.
    /// </summary>
    public void ScaleMoreButtons()
    {
        TweenScale.Begin(Facebook.gameObject, 0, Vector3.zero);
        TweenScale.Begin(Rating.gameObject, 0, Vector3.zero);
        TweenScale.Begin(NoAds.gameObject, 0, Vector3.zero);
        TweenScale.Begin(Restore.gameObject, 0, Vector3.zero);

    }

    /// <summary>
    /// Re-applies the sound and music indicator scales from the current states whenever settings
    /// open; the control indicators are left as they are.
    /// </summary>
    public void OnSettingsClick()
    {
        MainMenu.alpha = 0;
        Settings.alpha = 1;

        if (soundstate == ToggleButtonStates.Closed)
        {
            TweenScale.Begin(sound.gameObject, 0, Vector3.zero);
        }
        else
        {
            TweenScale.Begin(sound.gameObject, 0, Vector3.one);
        }

        if (musicstate == ToggleButtonStates.Closed)
        {
            TweenScale.Begin(music.gameObject, 0, Vector3.zero);
        }
        else
        {
            TweenScale.Begin(music.gameObject, 0, Vector3.one);
        }

    }

    /// <summary>
    /// Toggles take effect at once, but they reach PlayerPrefs only here, so until Back is pressed
    /// a change lasts only for the current session.
    /// </summary>
    public void OnSettingsBackClick()
    {
        Settings.alpha = 0;
        MainMenu.alpha = 1;
        PlayerPrefs.SetString("Sound", soundstate == ToggleButtonStates.Open ? "ON" : "OFF");
        PlayerPrefs.SetString("Music", musicstate == ToggleButtonStates.Open ? "ON" : "OFF");
        PlayerPrefs.SetString("Controller", tiltcontrolstate == ToggleButtonStates.Open ? "isTilt" : "isAnalog");
    }

    /// <summary>
    /// Collapsing shrinks Rating, NoAds and Restore, slides them onto the MoreButtons toggle and
    /// rotates it to 360 degrees; expanding grows them back to the saved positions and rotates it
    /// to 180. Facebook is not part of either tween.
    /// </summary>
    public void OnMoreButtonsClick()
    {       
        if (morebuttonstate == ToggleButtonStates.Open)
        {
            TweenScale.Begin(Rating.gameObject, MoreButtonsTransitionTime, Vector3.zero);
            TweenScale.Begin(NoAds.gameObject, MoreButtonsTransitionTime, Vector3.zero);
            TweenScale.Begin(Restore.gameObject, MoreButtonsTransitionTime, Vector3.zero);
            TweenPosition.Begin(Rating.gameObject, MoreButtonsTransitionTime, MoreButtons.transform.localPosition);
            TweenPosition.Begin(NoAds.gameObject, MoreButtonsTransitionTime, MoreButtons.transform.localPosition);
            TweenPosition.Begin(Restore.gameObject, MoreButtonsTransitionTime, MoreButtons.transform.localPosition);
            TweenRotation.Begin(MoreButtons.gameObject, MoreButtonsTransitionTime, Quaternion.Euler(0, 0, 360));
            
            
            morebuttonstate = ToggleButtonStates.Closed;

        }
        else
        {
            
            TweenScale.Begin(Rating.gameObject, MoreButtonsTransitionTime, Vector3.one);
            TweenScale.Begin(NoAds.gameObject, MoreButtonsTransitionTime, Vector3.one);
            TweenScale.Begin(Restore.gameObject, MoreButtonsTransitionTime, Vector3.one);
            TweenPosition.Begin(Rating.gameObject, MoreButtonsTransitionTime, RatingsPosition);
            TweenPosition.Begin(NoAds.gameObject, MoreButtonsTransitionTime, NoAdsPosition);
            TweenPosition.Begin(Restore.gameObject, MoreButtonsTransitionTime, RestorePosition);
            TweenRotation.Begin(MoreButtons.gameObject, MoreButtonsTransitionTime, Quaternion.Euler(0, 0, 180));

            morebuttonstate = ToggleButtonStates.Open;
        }
    }

    /// <summary>
    /// Sound is the global AudioListener.volume, which mutes every source except the music, since
    /// Awake set that source to ignore the listener volume.
    /// </summary>
    public void OnSettingsSoundClick()
    {
        if (soundstate == ToggleButtonStates.Open)
        {
            TweenScale.Begin(sound.gameObject, 0, Vector3.zero);
            soundstate = ToggleButtonStates.Closed;
			AudioListener.volume = 0;
        }
        else
        {
            TweenScale.Begin(sound.gameObject, 0, Vector3.one);
            soundstate = ToggleButtonStates.Open;
			AudioListener.volume = 1;
        }
    }

    /// <summary>
    /// Music is switched through the single music source's volume, either full or silent.
    /// </summary>
    public void OnSettingsMusicClick()
    {
        if (musicstate == ToggleButtonStates.Open)
        {
            TweenScale.Begin(music.gameObject, 0, Vector3.zero);
            musicstate = ToggleButtonStates.Closed;
            audioS.volume = 0;
        }
        else
        {
            TweenScale.Begin(music.gameObject, 0, Vector3.one);
            musicstate = ToggleButtonStates.Open;
            audioS.volume = 1;
        }
    }


    /// <summary>
    /// Pressing the option already active does nothing; only a change of option swaps the
    /// indicators and the state, and the same holds for OnSettingsControl02Click.
    /// </summary>
    public void OnSettingsControl01Click()
    {
        if (tiltcontrolstate == ToggleButtonStates.Closed)
        {
            TweenScale.Begin(control01.gameObject, 0, Vector3.one);
            TweenScale.Begin(control02.gameObject, 0, Vector3.zero);
            tiltcontrolstate = ToggleButtonStates.Open;
        }
    }

    public void OnSettingsControl02Click()
    {
        if (tiltcontrolstate == ToggleButtonStates.Open)
        {
            TweenScale.Begin(control01.gameObject, 0, Vector3.zero);
            TweenScale.Begin(control02.gameObject, 0, Vector3.one);
            tiltcontrolstate = ToggleButtonStates.Closed;
        }
    }

    public void OnRaceClick()
    {
        MainMenu.alpha = 0;
        CarSelection.alpha = 1;
    }

    public void OnCarSelectionBackClick()
    {
        MainMenu.alpha = 1;
        CarSelection.alpha = 0;
    }

    /// <summary>
    /// Moves on to mode selection and shows an ad at this step unless isRemoveAdsDone returns
    /// nonzero; no lock check is needed here, since every lock check that shows the overlay also
    /// disables nextBt.
    /// </summary>
    public void OnCarSelectionNextClick()
    {
        Debug.Log("test");
        CarSelection.alpha = 0;
        GameMode.alpha = 1;
        if(Shared.Instance.isRemoveAdsDone() == 0)
        {
            AdsSDKManager.Instance.ShowAdd();
        }
    }

     public void OnGameModeBack()
     {
         CarSelection.alpha = 1;
         GameMode.alpha = 0;
     }

     /// <summary>
     /// The three mode handlers differ only in the value 1, 2 or 3 stored in Shared.Instance.mode
     /// before level selection opens.
     /// </summary>
     public void GameMode1()
     {
         LevelSelection.alpha = 1;
         GameMode.alpha = 0;
         Shared.Instance.mode = 1;
     }

     public void GameMode2()
     {
         LevelSelection.alpha = 1;
         GameMode.alpha = 0;
         Shared.Instance.mode = 2;
     }

     public void GameMode3()
     {
         LevelSelection.alpha = 1;
         GameMode.alpha = 0;
         Shared.Instance.mode = 3;
     }
     public void OnLevelSelectionBackClick()
     {
         LevelSelection.alpha = 0;
         GameMode.alpha = 1;
     }

     /// <summary>
     /// The three level handlers differ only in the env string "01", "02" or "03"; each shows the
     /// loading panel and loads build index 1 in the background. Time.timeScale is global and
     /// survives scene loads, so it is reset to 1 first.
     /// </summary>
     public void OnLevelSelectionNextClick()
     {
         Background.alpha = 0;
         LevelSelection.alpha = 0;
         Time.timeScale = 1;
         loadingPanel.alpha = 1;
         Shared.Instance.env = "01";
         Application.LoadLevelAsync(1);
     }

    /// <summary>
    /// The cost is deducted without checking the balance first: 5000 for level 2, 10000 for level
    /// 3. The check is done in onLevelLockedClick, which opens this popup. Any other levelNum only
    /// closes the popup. Each unlock is saved as the string "no" under "level2" or "level3".
    /// </summary>
    public void onLevelPopupYes()
    {
        if (levelNum == 2)
        {
            Shared.Instance.currency -= 5000;
            Shared.Instance.SaveScore();
            cashAmount.text = "" + Shared.Instance.currency;
            cashAmtMode.text = "" + Shared.Instance.currency;
            cashAmtShop.text = "" + Shared.Instance.currency;
            cashAmtLevel.text = "" + Shared.Instance.currency;

            level2Locked.alpha = 0;
            PlayerPrefs.SetString("level2",  "no" );            
        }
        else if (levelNum == 3)
        {
            Shared.Instance.currency -= 10000;
            Shared.Instance.SaveScore();
            cashAmount.text = "" + Shared.Instance.currency;
            cashAmtMode.text = "" + Shared.Instance.currency;
            cashAmtShop.text = "" + Shared.Instance.currency;
            cashAmtLevel.text = "" + Shared.Instance.currency;

            level3Locked.alpha = 0;
            PlayerPrefs.SetString("level3", "no");
        }
        popupLevel.alpha = 0;
    }

public void onLevelPopupNo()
{
    popupLevel.alpha = 0;
}

    public void onLevel2LockedClick()
    {
        // These prices must match the amounts onLevelPopupYes deducts, 5000 and 10000; changing
        // one without the other makes the check and the charge disagree.
        onLevelLockedClick(2, 5000);
    }

    public void onLevel3LockedClick()
    {
        onLevelLockedClick(3, 10000);
    }

    /// <summary>
    /// As upgradeSpeed does for popup2, popupLevel opens only when the cash covers the level's
    /// price. Otherwise the cash shop opens, and its Back returns to level selection.
    /// </summary>
    private void onLevelLockedClick(int level, float price)
    {
        levelNum = level;
        // Example: with 7000 cash, level 2 at 5000 opens the popup, while level 3 at 10000 opens
        // the cash shop with isFromLevelSelection set.
        if (Shared.Instance.currency >= price)
        {
            popupLevel.alpha = 1f;
        }
        else
        {
            isFromLevelSelection = true;
            BuyCashSelection.alpha = 1f;
            LevelSelection.alpha = 0;
        }
    }


     public void OnLevelSelectionNextClick2()
    {
        Background.alpha = 0;
        LevelSelection.alpha = 0;
        Time.timeScale = 1;
        loadingPanel.alpha = 1;
        Shared.Instance.env = "02";
        Application.LoadLevelAsync(1);
    }

    public void OnLevelSelectionNextClick3()
{
        Background.alpha = 0;
        LevelSelection.alpha = 0;
        Time.timeScale = 1;
        loadingPanel.alpha = 1;
        Shared.Instance.env = "03";
        Application.LoadLevelAsync(1);
}
    public void levelSelectionShareNow()
    {
        // The panel closes even when isFBLogIn is false, and then nothing is unlocked or saved.
        FBShareLevelSelectionPanel.alpha = 0;
        if(Shared.Instance.isFBLogIn)
        {
            // Sets the same flag that Start reads to hide the level lock overlays at the next launch.
            PlayerPrefs.SetInt("levelShared",1);
            level2Locked.gameObject.SetActive(false);
            level3Locked.gameObject.SetActive(false);
        }
    }

    public void levelSelectionShareLater()
    {
        FBShareLevelSelectionPanel.alpha = 0;
    }

    /// <summary>
    /// Returns to whichever screen opened the shop: level selection when the flag is set, otherwise
    /// car selection, where every other shop opener in this class is reached from.
    /// </summary>
    public void OnBuyCashBackClick()
    {
        if (isFromLevelSelection)
        {
            BuyCashSelection.alpha = 0;
            LevelSelection.alpha = 1;
            isFromLevelSelection = false;
        }
        else
        {
            BuyCashSelection.alpha = 0;
            CarSelection.alpha = 1;
        }

    }

    public void OnCarSelectionBuyCashClick()
    {
        BuyCashSelection.alpha = 1;
        CarSelection.alpha = 0;
    }


    /// <summary>
    /// Increments currentColor and wraps past the last sprite to 0: with four sprites, index 3 goes
    /// to 0. The choice is saved as SelectedColor at once, even when that paint is locked.
    /// </summary>
    public void onCarPaintChangeLeft()
    {
        currentColor++;
        if (currentColor < carTextures.Length)
        {
            PlayerPrefs.SetString("SelectedColor", "" + currentColor);
            selectedCar.sprite2D = carTextures[currentColor];
            // While the car itself is locked this branch is empty, so the overlay keeps showing
            // the car's price rather than the paint's.
            if (float.Parse(Shared.Instance.carLocked[currentCar - 1]) > 0)
            {

            }
            else if (float.Parse(Shared.Instance.carColor[currentColor]) > 0)
            {
                carLock.alpha = 1f;
                nextBt.enabled = false;
                carLockLabel.text = Shared.Instance.carColor[currentColor];
            }
            else
            {
                carLock.alpha = 0f;
                nextBt.enabled = true;
            }
        }
        else
        {
            currentColor = 0;
            PlayerPrefs.SetString("SelectedColor", "0");
            selectedCar.sprite2D = carTextures[currentColor];
            if (float.Parse(Shared.Instance.carLocked[currentCar - 1]) > 0)
            {

            }
            else if (float.Parse(Shared.Instance.carColor[currentColor]) > 0)
            {
                carLock.alpha = 1f;
                nextBt.enabled = false;
                carLockLabel.text = Shared.Instance.carColor[currentColor];
            }
            else
            {
                carLock.alpha = 0f;
                nextBt.enabled = true;
            }
        }
    }

    /// <summary>
    /// Decrements currentColor and wraps from 0 to the last sprite: with four sprites, index 0 goes
    /// to 3. Lock handling is the same as in onCarPaintChangeLeft.
    /// </summary>
    public void onCarPaintChangeRight()
    {
        currentColor--;
        if (currentColor >= 0)
        {
            PlayerPrefs.SetString("SelectedColor", "" + currentColor);
            selectedCar.sprite2D = carTextures[currentColor];
            if (float.Parse(Shared.Instance.carLocked[currentCar - 1]) > 0)
            {

            }
            else if (float.Parse(Shared.Instance.carColor[currentColor]) > 0)
            {
                carLock.alpha = 1f;
                nextBt.enabled = false;
                carLockLabel.text = Shared.Instance.carColor[currentColor];
            }
            else
            {
                carLock.alpha = 0f;
                nextBt.enabled = true;
            }
        }
        else
        {
            currentColor = carTextures.Length - 1;
            PlayerPrefs.SetString("SelectedColor", "" + currentColor);
            selectedCar.sprite2D = carTextures[currentColor];
            if (float.Parse(Shared.Instance.carLocked[currentCar - 1]) > 0)
            {

            }
            else if (float.Parse(Shared.Instance.carColor[currentColor]) > 0)
            {
                carLock.alpha = 1f;
                nextBt.enabled = false;
                carLockLabel.text = Shared.Instance.carColor[currentColor];
            }
            else
            {
                carLock.alpha = 0f;
                nextBt.enabled = true;
            }
        }
    }

    /// <summary>
    /// Increments currentCar and wraps from cars.Length back to 1, e.g. 7 to 1 with seven cars.
    /// currentColor is kept, so the new car is shown at the same index of its own sprite folder.
    /// </summary>
    public void onCarChangeLeft()
    {
      currentCar++;
      if (currentCar <= cars.Length )
      {
        carPowerUps();
          selectedCar.sprite2D = cars[currentCar - 1];
          // loadCarColor must run before carColor is read, because carColor holds the prices of
          // whichever car was loaded last.
          Shared.Instance.loadCarColor(currentCar.ToString());
          if (float.Parse(Shared.Instance.carLocked[currentCar - 1]) > 0)
          {
              carLock.alpha = 1f;
              nextBt.enabled = false;
              carLockLabel.text = Shared.Instance.carLocked[currentCar - 1];
              powerUp1Bt.enabled = false;
              powerUp2Bt.enabled = false;
              powerUp3Bt.enabled = false;
          }
          else if (float.Parse(Shared.Instance.carColor[currentColor]) > 0)
          {
              carLock.alpha = 1f;
              nextBt.enabled = false;
              carLockLabel.text = Shared.Instance.carColor[currentColor];
          }
          else
          {
              carLock.alpha = 0f;
              nextBt.enabled = true;
          }
          // Saved in the zero-padded form that Start parses, even when the newly shown car is
          // locked.
          PlayerPrefs.SetString("SelectedCar", "0" + currentCar);
          Debug.Log("car selected " + currentCar);
          carTextures = Resources.LoadAll<Sprite>("0" + currentCar);
          selectedCar.sprite2D = carTextures[currentColor];


      }
      else
      {
          currentCar = 1;
          carPowerUps();
          Shared.Instance.loadCarColor(currentCar.ToString());
          if (float.Parse(Shared.Instance.carLocked[currentCar - 1]) > 0)
          {
              carLock.alpha = 1f;
              nextBt.enabled = false;
              carLockLabel.text = Shared.Instance.carLocked[currentCar - 1];
              powerUp1Bt.enabled = false;
              powerUp2Bt.enabled = false;
              powerUp3Bt.enabled = false;
          }
          else if (float.Parse(Shared.Instance.carColor[currentColor]) > 0)
          {
              carLock.alpha = 1f;
              nextBt.enabled = false;
              carLockLabel.text = Shared.Instance.carColor[currentColor];
          }
          else
          {
              carLock.alpha = 0f;
              nextBt.enabled = true;
          }
          carTextures = Resources.LoadAll<Sprite>("0" + currentCar);
          selectedCar.sprite2D = cars[currentCar - 1];
          selectedCar.sprite2D = carTextures[currentColor];
          PlayerPrefs.SetString("SelectedCar", "0" + currentCar);
          Debug.Log("car selected " + currentCar);
      }
    }

    /// <summary>
    /// Decrements currentCar and wraps from 1 to cars.Length. Unlike onCarChangeLeft, carColor is
    /// reloaded only when the car is owned, since only that branch reads it.
    /// </summary>
    public void onCarChangeRight()
    {
        currentCar--;
        if (currentCar > 0)
        {
            carPowerUps();
            selectedCar.sprite2D = cars[currentCar - 1];
            if (float.Parse(Shared.Instance.carLocked[currentCar - 1]) > 0)
            {
                carLock.alpha = 1f;
                nextBt.enabled = false;
                carLockLabel.text = Shared.Instance.carLocked[currentCar - 1];
                powerUp1Bt.enabled = false;
                powerUp2Bt.enabled = false;
                powerUp3Bt.enabled = false;
            }
            else
            {
                Shared.Instance.loadCarColor(currentCar.ToString());
                if (float.Parse(Shared.Instance.carColor[currentColor]) > 0)
                {
                    carLock.alpha = 1f;
                    nextBt.enabled = false;
                    carLockLabel.text = Shared.Instance.carColor[currentColor];
                }
                else
                {
                    carLock.alpha = 0f;
                    nextBt.enabled = true;
                }
            }
            carTextures = Resources.LoadAll<Sprite>("0" + currentCar);
            selectedCar.sprite2D = carTextures[currentColor];
            PlayerPrefs.SetString("SelectedCar", "0" + currentCar);
            Debug.Log("car selected " + currentCar);

        }
        else
        {
            currentCar = cars.Length;
            carPowerUps();
            if (float.Parse(Shared.Instance.carLocked[currentCar - 1]) > 0)
            {
                carLock.alpha = 1f;
                nextBt.enabled = false;
                carLockLabel.text = Shared.Instance.carLocked[currentCar - 1];
                powerUp1Bt.enabled = false;
                powerUp2Bt.enabled = false;
                powerUp3Bt.enabled = false;
            }
            else
            {
                Shared.Instance.loadCarColor(currentCar.ToString());
                if (float.Parse(Shared.Instance.carColor[currentColor]) > 0)
                {
                    carLock.alpha = 1f;
                    nextBt.enabled = false;
                    carLockLabel.text = Shared.Instance.carColor[currentColor];
                }
                else
                {
                    carLock.alpha = 0f;
                    nextBt.enabled = true;
                }
            }
            carTextures = Resources.LoadAll<Sprite>("0" + currentCar);
            selectedCar.sprite2D = cars[currentCar - 1];
            selectedCar.sprite2D = carTextures[currentColor];
            PlayerPrefs.SetString("SelectedCar", "0" + currentCar);
            Debug.Log("car selected " + currentCar);
        }
    }

    public void carUnlockClicked()
    {
        reviewToUnlockCarsPanel.alpha = 1f;
    }

    /// <summary>
    /// Unlocks every car, not only the current one, by writing "0" to each carLocked entry and
    /// saving with StoreData before the store page opens; the unlock does not depend on what the
    /// player does on that page.
    /// </summary>
    public void ReviewToUnlockCarsYes()
    {
        for (int i = 0; i < Shared.Instance.carLocked.Count; i++)
        {
            Shared.Instance.carLocked[i] = "0";
        }
        carLock.alpha = 0;
        Shared.Instance.StoreData();
        reviewToUnlockCarsPanel.alpha = 0f;
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.alvaro.projectcars");
    }

    public void ReviewToUnlockCarsNo()
    {
        reviewToUnlockCarsPanel.alpha = 0f;
    }	

    /// <summary>
    /// One confirmation serves both locks. An affordable car unlock is tried first, then an
    /// affordable paint unlock on an unlocked car. If neither applies, the player is sent to the
    /// cash shop.
    /// </summary>
    public void popupYesClicked()
    {
        // Both prices are read from their "0"-means-unlocked strings.
        float carPrice = float.Parse(Shared.Instance.carLocked[currentCar - 1]);
        // carColor is reloaded for the current car before the paint price is read, so the price
        // cannot come from another car's list.
        Shared.Instance.loadCarColor(currentCar.ToString());
        float paintPrice = float.Parse(Shared.Instance.carColor[currentColor]);
        // Example: with 12000 cash and a car price of 10000 the car branch runs and leaves 2000;
        // if carColor[currentColor] is "500", the overlay then shows 500 and Next stays off.
        if (carPrice > 0 && Shared.Instance.currency >= carPrice)
        {
            Shared.Instance.carLocked[currentCar - 1] = "0";
            Shared.Instance.StoreData();
            Shared.Instance.currency -= carPrice;
            Shared.Instance.SaveScore();
            cashAmount.text = "" + Shared.Instance.currency;
            cashAmtMode.text = "" + Shared.Instance.currency;
            cashAmtShop.text = "" + Shared.Instance.currency;
            cashAmtLevel.text = "" + Shared.Instance.currency;
            if (float.Parse(Shared.Instance.carColor[currentColor]) > 0)
            {
                carLock.alpha = 1f;
                nextBt.enabled = false;
                carLockLabel.text = Shared.Instance.carColor[currentColor];
                popup.alpha = 0;
            }
            else
            {
                nextBt.enabled = true;
                carLock.alpha = 0f;
                popup.alpha = 0;
            }
            // Re-enables the upgrade buttons that the car lock had disabled and redraws the bars
            // for the now owned car.
            carPowerUps();
        }
        else if (carPrice <= 0 && Shared.Instance.currency >= paintPrice && paintPrice > 0)
        {
            Shared.Instance.carColor[currentColor] = "0";
            // Saved per car, under the same plain car number that loadCarColor reads.
            Shared.Instance.storeCarColor(currentCar.ToString());
            Shared.Instance.currency -= paintPrice;
            Shared.Instance.SaveScore();

            cashAmount.text = "" + Shared.Instance.currency;
            cashAmtMode.text = "" + Shared.Instance.currency;
            cashAmtShop.text = "" + Shared.Instance.currency;
            cashAmtLevel.text = "" + Shared.Instance.currency;
            nextBt.enabled = true;
            carLock.alpha = 0;
            popup.alpha = 0;
        }
        else
        {
            BuyCashSelection.alpha = 1f;
            CarSelection.alpha = 0;
            popup.alpha = 0;
        }
    }

    public void popupNoClicked()
    {
        popup.alpha = 0;
    }

    /// <summary>
    /// Buys the first unbought tier of the stat in powerUpSelected: it deducts that tier's price
    /// string, raises the stored stat, writes "0" into the tier, saves both, and shows the next
    /// tier's price, or an empty label after the last. The balance is not checked here; the upgrade
    /// handlers decide whether popup2 opens.
    /// </summary>
    public void popup2YesClicked()
    {
        if (powerUpSelected == 1)
        {
            if (float.Parse(carsStructure[currentCar - 1]["powerup1"][0]) > 0 )
            {
                Shared.Instance.currency -= float.Parse(carsStructure[currentCar - 1]["powerup1"][0]);
                Shared.Instance.SaveScore();
                // Speed rises by 0.05 per tier: a stored "1.2" becomes "1.25", kept as a string in
                // Shared.Instance.carVelocity and saved by StoreCarVelocity.
                float speed = float.Parse(Shared.Instance.carVelocity[currentCar - 1]);
                speed += 0.05f;
                Shared.Instance.carVelocity[currentCar - 1] = "" + speed;
                Shared.Instance.StoreCarVelocity();
                carsStructure[currentCar - 1]["powerup1"][0] = "0";
                Shared.Instance.storePowerUps(carsStructure);
                powerUpLabel1.text = carsStructure[currentCar - 1]["powerup1"][1];
                popup2.alpha = 0;
                powerUpSelected = 0;
                cashAmount.text = "" + Shared.Instance.currency;
                cashAmtMode.text = "" + Shared.Instance.currency;
                cashAmtShop.text = "" + Shared.Instance.currency;
                cashAmtLevel.text = "" + Shared.Instance.currency;

            }
            else if (float.Parse(carsStructure[currentCar - 1]["powerup1"][1]) > 0)
            {
                Shared.Instance.currency -= float.Parse(carsStructure[currentCar - 1]["powerup1"][1]);
                Shared.Instance.SaveScore();
                float speed = float.Parse(Shared.Instance.carVelocity[currentCar - 1]);
                speed += 0.05f;
                Shared.Instance.carVelocity[currentCar - 1] = "" + speed;
                Shared.Instance.StoreCarVelocity();
                carsStructure[currentCar - 1]["powerup1"][1] = "0";
                Shared.Instance.storePowerUps(carsStructure);
                powerUpLabel1.text = carsStructure[currentCar - 1]["powerup1"][2];
                popup2.alpha = 0;
                powerUpSelected = 0;
                cashAmount.text = "" + Shared.Instance.currency;
                cashAmtMode.text = "" + Shared.Instance.currency;
                cashAmtShop.text = "" + Shared.Instance.currency;
                cashAmtLevel.text = "" + Shared.Instance.currency;

            }
            else if (float.Parse(carsStructure[currentCar - 1]["powerup1"][2]) > 0)
            {
                Shared.Instance.currency -= float.Parse(carsStructure[currentCar - 1]["powerup1"][2]);
                Shared.Instance.SaveScore();
                float speed = float.Parse(Shared.Instance.carVelocity[currentCar - 1]);
                speed += 0.05f;
                Shared.Instance.carVelocity[currentCar - 1] = "" + speed;
                Shared.Instance.StoreCarVelocity();
                carsStructure[currentCar - 1]["powerup1"][2] = "0";
                Shared.Instance.storePowerUps(carsStructure);
                powerUpLabel1.text = "";
                popup2.alpha = 0;
                powerUpSelected = 0;
                cashAmount.text = "" + Shared.Instance.currency;
                cashAmtMode.text = "" + Shared.Instance.currency;
                cashAmtShop.text = "" + Shared.Instance.currency;
                cashAmtLevel.text = "" + Shared.Instance.currency;
                // carPowerUps, called after this block, works out each button's state again from
                // the price lists, so a button whose stat still has tiers on sale is enabled again
                // there.
                powerUp1Bt.enabled = false;
                powerUp2Bt.enabled = false;
                powerUp3Bt.enabled = false;

            }
            // Overwrites the labels and button states set above from the updated carsStructure,
            // including MAX once the last tier is bought.
            carPowerUps();
        }
        else if (powerUpSelected == 2)
        {
            if (float.Parse(carsStructure[currentCar - 1]["powerup2"][0]) > 0 )
            {
                Shared.Instance.currency -= float.Parse(carsStructure[currentCar - 1]["powerup2"][0]);
                Shared.Instance.SaveScore();
                float handling = float.Parse(Shared.Instance.carHandling[currentCar - 1]);
                // Handling's steps differ from speed's: +1 for tier 0, then +0.5 for each of tiers
                // 1 and 2, so a stored "2" becomes "3", then "3.5", then "4".
                handling ++;
                Shared.Instance.carHandling[currentCar - 1] = "" + handling;
                Shared.Instance.StoreCarHandling();
                carsStructure[currentCar - 1]["powerup2"][0] = "0";
                Shared.Instance.storePowerUps(carsStructure);
                powerUpLabel2.text = carsStructure[currentCar - 1]["powerup2"][1];
                popup2.alpha = 0;
                powerUpSelected = 0;
                cashAmount.text = "" + Shared.Instance.currency;
                cashAmtMode.text = "" + Shared.Instance.currency;
                cashAmtShop.text = "" + Shared.Instance.currency;
                cashAmtLevel.text = "" + Shared.Instance.currency;

            }
            else if (float.Parse(carsStructure[currentCar - 1]["powerup2"][1]) > 0)
            {
                Shared.Instance.currency -= float.Parse(carsStructure[currentCar - 1]["powerup2"][1]);
                Shared.Instance.SaveScore();
                float handling = float.Parse(Shared.Instance.carHandling[currentCar - 1]);
                 handling += 0.5f;
                Shared.Instance.carHandling[currentCar - 1] = "" + handling;
                Shared.Instance.StoreCarHandling();
                carsStructure[currentCar - 1]["powerup2"][1] = "0";
                Shared.Instance.storePowerUps(carsStructure);
                powerUpLabel2.text = carsStructure[currentCar - 1]["powerup2"][2];
                popup2.alpha = 0;
                powerUpSelected = 0;
                cashAmount.text = "" + Shared.Instance.currency;
                cashAmtMode.text = "" + Shared.Instance.currency;
                cashAmtShop.text = "" + Shared.Instance.currency;
                cashAmtLevel.text = "" + Shared.Instance.currency;

            }
            else if (float.Parse(carsStructure[currentCar - 1]["powerup2"][2]) > 0)
            {
                Shared.Instance.currency -= float.Parse(carsStructure[currentCar - 1]["powerup2"][2]);
                Shared.Instance.SaveScore();
                float handling = float.Parse(Shared.Instance.carHandling[currentCar - 1]);
                handling += 0.5f;
                Shared.Instance.carHandling[currentCar - 1] = "" + handling;
                Shared.Instance.StoreCarHandling();
                carsStructure[currentCar - 1]["powerup2"][2] = "0";
                Shared.Instance.storePowerUps(carsStructure);
                powerUpLabel2.text = "";
                popup2.alpha = 0;
                powerUpSelected = 0;
                cashAmount.text = "" + Shared.Instance.currency;
                cashAmtMode.text = "" + Shared.Instance.currency;
                cashAmtShop.text = "" + Shared.Instance.currency;
                cashAmtLevel.text = "" + Shared.Instance.currency;
                powerUp2Bt.enabled = false;
            }
            carPowerUps();
        }
        else if (powerUpSelected == 3)
        {
            if (float.Parse(carsStructure[currentCar - 1]["powerup3"][0]) > 0 )
            {
                Shared.Instance.currency -= float.Parse(carsStructure[currentCar - 1]["powerup3"][0]);
                Shared.Instance.SaveScore();
                float braking = float.Parse(Shared.Instance.carBraking[currentCar - 1]);
                // Braking rises by 0.0015 for each tier, three times in all.
                braking += 0.0015f;
                Shared.Instance.carBraking[currentCar - 1] = "" + braking;
                Shared.Instance.StoreCarBraking();
                carsStructure[currentCar - 1]["powerup3"][0] = "0";
                Shared.Instance.storePowerUps(carsStructure);
                powerUpLabel3.text = carsStructure[currentCar - 1]["powerup3"][1];
                popup2.alpha = 0;
                powerUpSelected = 0;
                cashAmount.text = "" + Shared.Instance.currency;
                cashAmtMode.text = "" + Shared.Instance.currency;
                cashAmtShop.text = "" + Shared.Instance.currency;
                cashAmtLevel.text = "" + Shared.Instance.currency;

            }
            else if (float.Parse(carsStructure[currentCar - 1]["powerup3"][1]) > 0)
            {
                Shared.Instance.currency -= float.Parse(carsStructure[currentCar - 1]["powerup3"][1]);
                Shared.Instance.SaveScore();
                float braking = float.Parse(Shared.Instance.carBraking[currentCar - 1]);
                braking += 0.0015f;
                Shared.Instance.carBraking[currentCar - 1] = "" + braking;
                Shared.Instance.StoreCarBraking();
                carsStructure[currentCar - 1]["powerup3"][1] = "0";
                Shared.Instance.storePowerUps(carsStructure);
                powerUpLabel3.text = carsStructure[currentCar - 1]["powerup3"][2];
                popup2.alpha = 0;
                powerUpSelected = 0;
                cashAmount.text = "" + Shared.Instance.currency;
                cashAmtMode.text = "" + Shared.Instance.currency;
                cashAmtShop.text = "" + Shared.Instance.currency;
                cashAmtLevel.text = "" + Shared.Instance.currency;

            }
            else if (float.Parse(carsStructure[currentCar - 1]["powerup3"][2]) > 0)
            {
                Shared.Instance.currency -= float.Parse(carsStructure[currentCar - 1]["powerup3"][2]);
                Shared.Instance.SaveScore();
                float braking = float.Parse(Shared.Instance.carBraking[currentCar - 1]);
                braking += 0.0015f;
                Shared.Instance.carBraking[currentCar - 1] = "" + braking;
                Shared.Instance.StoreCarBraking();
                carsStructure[currentCar - 1]["powerup3"][2] = "0";
                Shared.Instance.storePowerUps(carsStructure);
                powerUpLabel3.text = "";
                popup2.alpha = 0;
                powerUpSelected = 0;
                cashAmount.text = "" + Shared.Instance.currency;
                cashAmtMode.text = "" + Shared.Instance.currency;
                cashAmtShop.text = "" + Shared.Instance.currency;
                cashAmtLevel.text = "" + Shared.Instance.currency;
                powerUp3Bt.enabled = false;
            }
            carPowerUps();
        }
    }

    public void popup2NoClicked()
    {
        popup2.alpha = 0;
    }

    /// <summary>
    /// Opens popup2 only when a tier is on sale and the cash reaches a fixed amount for it: 1000,
    /// 2000 or 3000 for tiers 0, 1 and 2. These amounts are separate from the price strings that
    /// popup2YesClicked deducts. With every tier bought, or too little cash, the cash shop opens
    /// instead.
    /// </summary>
    public void upgradeSpeed()
    {
        powerUpSelected = 1;
        // Example: with tier 0 bought and 1500 cash, the first test fails on the price "0", the
        // second on 1500 < 2000, and the cash shop opens.
        if (float.Parse(carsStructure[currentCar - 1]["powerup1"][0]) > 0 && Shared.Instance.currency >= 1000)
        {
            popup2.alpha = 1f;

        }
        else if (float.Parse(carsStructure[currentCar - 1]["powerup1"][1]) > 0 && Shared.Instance.currency >= 2000)
        {
            popup2.alpha = 1f;
        }
        else if (float.Parse(carsStructure[currentCar - 1]["powerup1"][2]) > 0 && Shared.Instance.currency >= 3000)
        {
            popup2.alpha = 1f;
        }
        else
        {
            BuyCashSelection.alpha = 1f;
            CarSelection.alpha = 0;
        }
    }

    /// <summary>
    /// Same gate and thresholds as upgradeSpeed, applied to the powerup2 prices.
    /// </summary>
    public void upgradeHandling()
    {
        powerUpSelected = 2;
        if ( float.Parse(carsStructure[currentCar - 1]["powerup2"][0]) > 0 && Shared.Instance.currency >= 1000)
        {
            popup2.alpha = 1f;
        }
        else if (float.Parse(carsStructure[currentCar - 1]["powerup2"][1]) > 0 && Shared.Instance.currency >= 2000)
        {
            popup2.alpha = 1f;
        }
        else if (float.Parse(carsStructure[currentCar - 1]["powerup2"][2]) > 0 && Shared.Instance.currency >= 3000)
        {
            popup2.alpha = 1f;
        }
        else
        {
            BuyCashSelection.alpha = 1f;
            CarSelection.alpha = 0;
        }
    }

    /// <summary>
    /// Same gate and thresholds as upgradeSpeed, applied to the powerup3 prices.
    /// </summary>
    public void upgradeBraking()
    {
        powerUpSelected = 3;
        if (float.Parse(carsStructure[currentCar - 1]["powerup3"][0]) > 0 && Shared.Instance.currency >= 1000)
        {

            popup2.alpha = 1f;
        }
        else if (float.Parse(carsStructure[currentCar - 1]["powerup3"][1]) > 0 && Shared.Instance.currency >= 2000)
        {
            popup2.alpha = 1f;
        }
        else if (float.Parse(carsStructure[currentCar - 1]["powerup3"][2]) > 0 && Shared.Instance.currency >= 3000)
        {
            popup2.alpha = 1f;
        }
        else
        {
            BuyCashSelection.alpha = 1f;
            CarSelection.alpha = 0;
        }
    }

    /// <summary>
    /// Two-state flag shared by the sound, music, control and extra-button toggles; Closed is 0, so
    /// an unset field reads as Closed.
    /// </summary>
    private enum ToggleButtonStates
    {
        Closed = 0,
        Open = 1,
    }

}
