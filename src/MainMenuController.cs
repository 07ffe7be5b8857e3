/*
 * Drives the main menu: it swaps the screen objects held in screens, keeps cash and gold totals in
 * PlayerPrefs and shows them in text fields, passes slider values to SoundController, and hands
 * ad, analytics and purchase calls to AdsManager. Most button handlers fade through ScreenFader
 * and call OpenScreen(int), which plays a click and swaps screens one second later in a coroutine.
 * OpenScreen(int, bool) swaps at once and is used by OnLoadLevel. currentIndex and previousIndex
 * are shared by both swap paths and by the back button. Loading gameplay shows screen 4 and calls
 * Level(1) on its LoadingO component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using FPSWeapons;
using Generic;

public class MainMenuController : MonoBehaviour
{
    /// <summary>
    /// Found with FindObjectOfType on first use and cached. Unity's bool test is false for a
    /// destroyed object, so a destroyed instance is looked up again.
    /// </summary>
    public static MainMenuController Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<MainMenuController>();
            }

            return _instance;
        }
    }

    [HideInInspector]
    public MissionSelection missionSelection;

    /// <summary>
    /// Read from the CurrentMission key in Start, defaulting to 1, and written back unchanged by
    /// PlayGame.
    /// </summary>
    private int currentMission;

    /// <summary>
    /// When set, every Start calls UnlockAllLevels, so each menu load adds another 90000 cash.
    /// </summary>
    [Header("Unlock All")]
    public bool unlockAll;

    /// <summary>
    /// Indexed by screen number. The code uses indices 0 to 4 and 6, so the list needs at least
    /// seven entries.
    /// </summary>
    public List<GameObject> screens;
    /// <summary>
    /// The back target starts at 0, and currentIndex starts at 1, the screen taken to be shown at
    /// load.
    /// </summary>
    private int previousIndex;
    private int currentIndex = 1;

    public GameObject moregames;

    public Scene EnvirnmentSnow;

    /// <summary>
    /// When true at Start, the menu opens screen 2 and clears the flag, so the flag acts on one
    /// menu load only.
    /// </summary>
    public static bool Game_Complete;

    public Slider soundSlider;
    public Slider musicSlider;

    public GameObject infoPanel;
    private Animator infoAnim;

    public Text cashText;
    public Text goldText;

    private static string firstSession = "FirstSessionCompleted"; 

    public DialogBox consentDialog;

    public GameObject CanvasObj;

    private static MainMenuController _instance;

    private void Awake()
    {
        // The key's presence decides, not its value: the first run creates it as "false" and every
        // later run overwrites it with "true".
        if (!PlayerPrefs.HasKey(firstSession))
        {
            PlayerPrefs.SetString(firstSession,"false");
            print("firstSesionCompletedfalse");
        }
        else
        {
            PlayerPrefs.SetString(firstSession, "true");
            print("firstSesionCompletedtrue");
        }

    }

    private void Start()
    {

        // This goes through the delayed OpenScreen(int), so screen 2 appears one second after the
        // menu, with a click sound.
        if (Game_Complete == true)
        {
            OpenScreen(2);
            Game_Complete = false;
        }

        currentMission = PlayerPrefs.GetInt("CurrentMission", 1);
        SoundController.Instance.ClearSoundList();
        soundSlider.value = SoundController.Instance.soundVolume;
        musicSlider.value = SoundController.Instance.musicVolume;
        SoundController.Instance.PlayMusic(SoundController.SoundType.MainMenu);

        // Adding 0 changes no total but fills cashText and goldText. On a first run they show the
        // defaults, 100 and 10.
        SetTotalCash(0);
        SetTotalGold(0);

        if (AdsManager.Instance != null)
        {
            AdsManager.Instance.ShowBanner();
            AdsManager.Instance.SetEvent("Main Menu..");
            AdsManager.Instance.SetCanvas(this.gameObject);
        }
        if (unlockAll)
        {
            UnlockAllLevels();
        }
    }

    /// <summary>
    /// Sets the unlock count to 15, the same threshold OnLoadLevelAditive uses, and adds 90000 cash
    /// to the stored total rather than replacing it.
    /// </summary>
    private void UnlockAllLevels()
    {
        PlayerPrefs.SetInt("UnlockedMission", 15);
        SetTotalCash(90000);
    }

    /// <summary>
    /// Swaps at once, with no sound or delay. The previous screen is hidden if active and the
    /// current one is hidden before the new one shows, and the old current index becomes the back
    /// target. Example: on screen 1, calling with 4 hides screen 1, shows screen 4 and sets
    /// previousIndex to 1.
    /// </summary>
    public void OpenScreen(int index, bool isWait)
    {
        if (currentIndex.Equals(index))
            return;
        if (screens[previousIndex].activeInHierarchy)
        {
            screens[previousIndex].SetActive(false);
        }
        screens[currentIndex].SetActive(false);
        previousIndex = currentIndex;
        currentIndex = index;
        screens[currentIndex].SetActive(true);
    }

    /// <summary>
    /// The early return compares against the screen shown now. currentIndex changes only when the
    /// delayed swap runs, so a request made in the meantime is checked against the old screen.
    /// </summary>
    public void OpenScreen(int index)
    {
        if (currentIndex.Equals(index))
            return;

        SoundController.Instance.PlaySound(SoundController.SoundType.Click);

        // A second click within the second cancels the pending switch.
        StopAllCoroutines();
        StartCoroutine(ScreenChange(index));
    }

    /// <summary>
    /// Waits one second of scaled time, then does the same swap as OpenScreen(int, bool).
    /// </summary>
    IEnumerator ScreenChange(int index)
    {
        yield return new WaitForSeconds(1f);
        if (screens[previousIndex].activeInHierarchy)
        {
            screens[previousIndex].SetActive(false);
        }
        screens[currentIndex].SetActive(false);
        previousIndex = currentIndex;
        currentIndex = index;
        screens[currentIndex].SetActive(true);
        StopCoroutine("ScreenChange");
    }

    public void OnBackButtonClick()
    {
        // From screen 1, back goes to screen 0 and makes the exit-screen ad call. Elsewhere it
        // returns to the recorded previous screen, so outside screen 1 two backs in a row
        // alternate between the same two screens.
        if (currentIndex.Equals(1))
        {
            previousIndex = 0;
            AdsManager.Instance.OnExitScreen();
        }

        ScreenFader.Instance.Fade();
        OpenScreen(previousIndex);
    }

    public void OnNewGameButtonClick()
    {
        ScreenFader.Instance.Fade();
        OpenScreen(2);
    }

    public void OnStoreButtonClick()
    {
        ScreenFader.Instance.Fade();
        OpenScreen(3);
    }

    public void OnMenuButtonClick()
    {
        ScreenFader.Instance.Fade();
        OpenScreen(1);
    }

    public void OnExitButtonClick()
    {
        ScreenFader.Instance.Fade();
        OpenScreen(0);
        if (AdsManager.Instance != null)
        {
            AdsManager.Instance.OnExitScreen();
        }
    }

    public void OnMissionButtonClick()
    {
        ScreenFader.Instance.Fade();
        OpenScreen(2);
    }

    /// <summary>
    /// Screen 4 appears after the one-second delay, but the scene load starts at once and is added
    /// to the open scene. Missions above 15 load build index 3 and the rest load index 2. Example:
    /// mission 16 loads 3, mission 15 loads 2.
    /// </summary>
    public void OnLoadLevelAditive(int _currentMission)
    {
        if (AdsManager.Instance != null)
        {
            AdsManager.Instance.OnLoading();
        }
        OpenScreen(4);
        screens[4].GetComponent<LoadingO>().Level(1);

        if (_currentMission > 15)
        {
            SceneManager.LoadScene(3, LoadSceneMode.Additive);
        }
        else
        {
            SceneManager.LoadScene(2, LoadSceneMode.Additive);
        }
    }

    /// <summary>
    /// Writes the mission read in Start back to PlayerPrefs before loading, so the key exists even
    /// on a first run.
    /// </summary>
    public void PlayGame()
    {
        PlayerPrefs.SetInt("CurrentMission", currentMission);

        Instance.OnLoadLevel();
    }

    /// <summary>
    /// Uses the immediate overload, so the loading screen shows without the one-second wait before
    /// Level(1) is called on it.
    /// </summary>
    public void OnLoadLevel()
    {
        if (AdsManager.Instance != null)
        {
            AdsManager.Instance.OnLoading();
            AdsManager.Instance.SetEvent("Loading GamePlay");
        }
        OpenScreen(4, false);

        screens[4].GetComponent<LoadingO>().Level(1);

    }

    public void OnExitYesButtonClick()
    {
        if (AdsManager.Instance != null)
        {
            AdsManager.Instance.OnExitScreen();
        }
        Application.Quit();
    }

    public void OnMoreGameClick()
    {
        ScreenFader.Instance.Fade();
        moregames.SetActive(true);
        if (AdsManager.Instance != null)
        {
            AdsManager.Instance.ShowBanner();
            AdsManager.Instance.SetEvent("More Games ..");
            AdsManager.Instance.OnMoreGames();
        }
    }

    public void OnRateUsButtonClick()
    {
        SoundController.Instance.PlaySound(SoundController.SoundType.Click);

        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }

    public void OnSetingsButtonClick()
    {
        ScreenFader.Instance.Fade();
        OpenScreen(6);
        AdsManager.Instance.OnSettingsScreen();
    }

    public void OnSoundVolumeChange()
    {
        SoundController.Instance.SetSoundVolume(soundSlider.value);

    }

    public void OnMusicVolumeChange()
    {
        SoundController.Instance.SetMusicVolume(musicSlider.value);

    }

    public void GooglePlayGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample%20Developer&hl=en");
    }

    public void HelpCenter()
    {
        Application.OpenURL("http://www.studio.example/");

    }

    public void NewsAndUpdates()
    {
        HelpCenter();
    }

    public void OnShareButtonClick()
    {
    }

    public void OnWatchVideoClick()
    {
        SoundController.Instance.PlaySound(SoundController.SoundType.Click);
        // The handler removes itself after one result; a click before that result keeps a single
        // subscription, so one result pays once.
        AdsManager.Instance.OnRewardedVideoCallBack -= AdsManager_Instance_OnRewardedVideoCallBack;
        AdsManager.Instance.OnRewardedVideoCallBack += AdsManager_Instance_OnRewardedVideoCallBack;
        AdsManager.Instance.ShowUnityAds_RewardedVideo(RewardType.Gold, 5);
    }


    /// <summary>
    /// Adds the reward only on a Completed result, but removes itself after any result. Amounts go
    /// through SetTotalGold or SetTotalCash, which add to the totals. Example: the watch-video
    /// button asks for 5 gold, so a completed view adds 5 gold and logs it under the reward type's
    /// name.
    /// </summary>
    void AdsManager_Instance_OnRewardedVideoCallBack(RewardVideoResults _result, RewardType _rewardType, int _valueOfReward)
    {
        if (_result.Equals(RewardVideoResults.Completed))
        {
            if (_rewardType.Equals(RewardType.Gold))
            {
                SetTotalGold(_valueOfReward);
            }
            else if (_rewardType.Equals(RewardType.Cash))
            {
                SetTotalCash(_valueOfReward);
            }


            AdsManager.Instance.SetEventWithParam("watch Video",
                new Dictionary<string, object>() { { _rewardType.ToString(), _valueOfReward } });


        }
        AdsManager.Instance.OnRewardedVideoCallBack -= AdsManager_Instance_OnRewardedVideoCallBack;
    }

    /// <summary>
    /// Repeats the reward steps of the handler above.
    /// </summary>
    void WatchVideoReward(RewardVideoResults result, RewardType type, int ammount)
    {
        if (result.Equals(RewardVideoResults.Completed))
        {
            if (type.Equals(RewardType.Gold))
            {
                SetTotalGold(ammount);
            }
            else if (type.Equals(RewardType.Cash))
            {
                SetTotalCash(ammount);
            }


            AdsManager.Instance.SetEventWithParam("watch Video",
                new Dictionary<string, object>() { { type.ToString(), ammount } });


        }
        AdsManager.Instance.OnRewardedVideoCallBack -= AdsManager_Instance_OnRewardedVideoCallBack;
    }

    /// <summary>
    /// The Animator is taken from infoPanel on first use. The analytics event and the
    /// settings-screen ad call fire only on the change from closed to open, not on a repeated open.
    /// </summary>
    public void OpenMenuPanel()
    {
        if (!infoAnim)
        {
            infoAnim = infoPanel.GetComponent<Animator>();
        }

        if (!infoAnim.GetBool("Open"))
        {
            infoAnim.SetBool("Open", true);

            if (AdsManager.Instance != null)
            {
                AdsManager.Instance.SetEvent("settings");
                AdsManager.Instance.OnSettingsScreen();
            }
        }
    }

    public void CloseMenuPanel()
    {
        if (!infoAnim)
        {
            infoAnim = infoPanel.GetComponent<Animator>();
        }

        if (infoAnim.GetBool("Open"))
        {
            infoAnim.SetBool("Open", false);
        }
    }

    /// <summary>
    /// Totals are stored under TotalCash and TotalGold. A missing key reads as 100 cash or 10 gold.
    /// </summary>
    public int GetTotalCash()
    {
        return PlayerPrefs.GetInt("TotalCash", 100);
    }

    /// <summary>
    /// Adds the argument to the stored total, then saves and shows the sum, so a negative argument
    /// lowers it. Example: with 100 stored, SetTotalCash(250) stores and shows 350.
    /// </summary>
    public void SetTotalCash(int cash)
    {
        int total = GetTotalCash() + cash;
        PlayerPrefs.SetInt("TotalCash", total);

        cashText.text = total.ToString();
    }

    public int GetTotalGold()
    {
        return PlayerPrefs.GetInt("TotalGold", 10);
    }

    public void SetTotalGold(int gold)
    {
        int total = GetTotalGold() + gold;
        PlayerPrefs.SetInt("TotalGold", total);

        goldText.text = total.ToString();
    }

    /// <summary>
    /// Subscribes before the request so the result reaches the handler. The handler removes itself
    /// only after a successful remove_ads result.
    /// </summary>
    public void RemoveAds()
    {
        if (AdsManager.Instance != null)
        {
            AdsManager.Instance.OnItemPurchased += AdsManager_Instance_OnItemPurchased;
            AdsManager.Instance.PurchaseProduct("remove_ads");
        }
    }

    /// <summary>
    /// Records ownership as the string "true" under RemoveAds. Failures and other product IDs
    /// change nothing.
    /// </summary>
    void AdsManager_Instance_OnItemPurchased(bool _result, string _productID)
    {
        if (_result && _productID == "remove_ads")
        {
            PlayerPrefs.SetString("RemoveAds", "true");
            AdsManager.Instance.OnItemPurchased -= AdsManager_Instance_OnItemPurchased;
        }

    }

    private void IntegrationManager_Instance_OnItemPurchased(bool _result, string _productID)
    {
    }

    /// <summary>
    /// Parented with worldPositionStays false, so the dialog keeps its prefab layout relative to
    /// the canvas instead of the zero world position it was created at.
    /// </summary>
    public void ConsentShow()
    {
        DialogBox obj = Instantiate(consentDialog, Vector3.zero, Quaternion.identity);
        obj.name = "Consent";
        obj.transform.SetParent(CanvasObj.transform, false);
    }
}
