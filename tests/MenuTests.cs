/*
 * Tests drive the main menu with Session's text commands and then check the visible text, the
 * PlayerPrefs keys and the sound state that result. Each test begins from a freshly started
 * program on empty PlayerPrefs, runs "click", "slide" and "wait" commands, and finds live objects
 * by name. Some tests replace a scene builder in Engine.Scenes before a load, so they can set a
 * flag on the built menu or record which scene was added. Waits of 1.1 seconds let a screen switch
 * finish after its fade.
 */
using System.Linq;
using FPSWeapons;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The main menu (scene 0), then the rules it rests on.</summary>
public class MenuTests : Session
{
	[Fact]
	public void MenuStartShowsWalletPlaysMusicAndMarksFirstSession()
	{
		// PlayerPrefs starts empty, so these are the wallet values the menu shows before anything
		// is bought or earned.
		Assert.Equal("100", Text("CashText"));
		Assert.Equal("10", Text("GoldText"));
		Assert.Equal("false", PlayerPrefs.GetString("FirstSessionCompleted"));
		Assert.Equal("menu_music", SoundController.Instance.musicSource.clip.name);
		Assert.True(SoundController.Instance.musicSource.isPlaying);
	}

	[Fact]
	public void UnlockAllOpensEveryMissionAndGrantsCash()
	{
		// The replaced builder builds the menu and then sets unlockAll on its controller, so the
		// flag is already set when Engine.Frame runs the scene.
		Engine.Scenes[0] = () => { Scenes.Menu(); Object.FindObjectOfType<MainMenuController>().unlockAll = true; };
		SceneManager.LoadScene(0);
		Engine.Frame();
		Assert.Equal(15, PlayerPrefs.GetInt("UnlockedMission"));
		// The start of 100 plus 90000 granted gives 90100.
		Assert.Equal("90100", Text("CashText"));
	}

	[Fact]
	public void ScreensSwitchAfterTheFade()
	{
		// At 0.5 s the menu screen is still up; by 1.1 s the mission screen has replaced it, so
		// the switch waits for the fade.
		Run("click MainMenu OnNewGameButtonClick", "wait 0.5");
		Assert.True(Shown("MenuScreen"));
		Run("wait 0.6");
		Assert.True(Shown("MissionScreen"));
		Assert.False(Shown("MenuScreen"));
		// Going back from settings returns to the screen that was open before it, here the mission
		// screen, not the menu.
		Run("click MainMenu OnSetingsButtonClick", "wait 1.1", "click MainMenu OnBackButtonClick", "wait 1.1");
		Assert.True(Shown("MissionScreen"));
		Assert.False(Shown("SettingsScreen"));
		// With these arguments the store screen shows without any wait.
		Run("click MainMenu OpenScreen 3 false");
		Assert.True(Shown("StoreScreen"));
		Assert.False(Shown("MissionScreen"));
	}

	[Fact]
	public void BackFromTheMenuScreenGoesToExit()
	{
		// From the menu screen, back opens the exit screen, and back again returns to the menu.
		Run("click MainMenu OnBackButtonClick", "wait 1.1");
		Assert.True(Shown("ExitScreen"));
		Run("click MainMenu OnBackButtonClick", "wait 1.1");
		Assert.True(Shown("MenuScreen"));
	}

	[Fact]
	public void WalletAddsAndSpends()
	{
		// Negative amounts spend: cash goes 100 + 250 - 50 = 300, gold goes 10 - 3 = 7.
		Run("click MainMenu SetTotalCash 250", "click MainMenu SetTotalCash -50", "click MainMenu SetTotalGold -3");
		Assert.Equal("300", Text("CashText"));
		Assert.Equal(300, PlayerPrefs.GetInt("TotalCash"));
		Assert.Equal("7", Text("GoldText"));
	}

	[Fact]
	public void SlidersSetAndKeepVolumes()
	{
		// Each slide sets a slider's value, and the handler click after it applies that value.
		Run("slide SoundSlider 0.4", "click MainMenu OnSoundVolumeChange", "slide MusicSlider 0.2", "click MainMenu OnMusicVolumeChange");
		Assert.Equal(0.4f, SoundController.Instance.soundSource.volume);
		Assert.Equal(0.2f, PlayerPrefs.GetFloat("MusicVolume"));
		// The restart keeps the saved PlayerPrefs, so it acts as a second launch: the slider shows
		// the saved 0.4 and the first-session flag now reads "true".
		Engine.Reset();
		Program.Start();
		Assert.Equal(0.4f, Get<UnityEngine.UI.Slider>("SoundSlider").value);
		Assert.Equal("true", PlayerPrefs.GetString("FirstSessionCompleted"));
	}

	[Fact]
	public void RewardedVideoGivesFiveGoldOncePerWatch()
	{
		// Each watch adds 5 gold: 10 becomes 15, then 20.
		Run("click MainMenu OnWatchVideoClick");
		Assert.Equal("15", Text("GoldText"));
		Run("click MainMenu OnWatchVideoClick");
		Assert.Equal("20", Text("GoldText"));
	}

	[Fact]
	public void RemoveAdsStaysUnsetWhenUnpaidAndIsSetWhenPaid()
	{
		// An unpaid purchase never writes the key; PayNextPurchaseInTest makes the next purchase
		// succeed.
		Run("click MainMenu RemoveAds");
		Assert.False(PlayerPrefs.HasKey("RemoveAds"));
		AdsManager.Instance.PayNextPurchaseInTest();
		Run("click MainMenu RemoveAds");
		Assert.Equal("true", PlayerPrefs.GetString("RemoveAds"));
	}

	[Fact]
	public void InfoPanelOpensOnceAndCloses()
	{
		// Splitting on the printed phrase gives one more part than it has occurrences, so a count
		// of 1 shows that the second open does nothing.
		Assert.Equal(1, Output("click MainMenu OpenMenuPanel", "click MainMenu OpenMenuPanel").Split("settings screen").Length - 1);
		Assert.True(Get<Animator>("InfoPanel").GetBool("Open"));
		Run("click MainMenu CloseMenuPanel");
		Assert.False(Get<Animator>("InfoPanel").GetBool("Open"));
	}

	[Fact]
	public void ConsentDialogAppearsUnderTheCanvas()
	{
		Run("click MainMenu ConsentShow");
		Assert.Equal("Canvas", Obj("Consent").transform.parent.name);
		Assert.True(Shown("Consent"));
	}

	[Fact]
	public void LinksOpenTheirPages()
	{
		// Output gathers what each link handler prints; the rate link includes the app's own
		// identifier.
		string printed = Output("click MainMenu OnRateUsButtonClick", "click MainMenu OnMoreGameClick", "click MainMenu GooglePlayGames", "click MainMenu NewsAndUpdates");
		Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=" + Application.identifier, printed);
		Assert.Contains("OpenURL https://play.google.com/store/apps/developer?id=", printed);
		Assert.Contains("OpenURL http://www.studio.example/", printed);
		Assert.Contains("Ads: more games", printed);
		Assert.True(Shown("MoreGames"));
	}

	[Fact]
	public void ExitYesQuits()
	{
		// The exit screen must be open before yes is clicked; Engine.quit records the quit.
		Run("click MainMenu OnExitButtonClick", "wait 1.1", "click MainMenu OnExitYesButtonClick");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void MissionSelectShowsLockedAndOpenMissions()
	{
		// With 3 unlocked, missions 1 to 3 show their level titles and mission 4 shows as locked.
		PlayerPrefs.SetInt("UnlockedMission", 3);
		Run("click MainMenu OnMissionButtonClick", "wait 1.1");
		Assert.Equal("Level 3", Child("Mission3", "Title").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal("Locked", Get<MissionDetail>("Mission4").titleText.text);
		Run("click Mission4 OpenMission");
		Assert.Equal("LOCKED", Text("PopUpTitle"));
		Assert.False(Shown("PlayButton"));
		Run("wait 1.1", "click Mission2 OpenMission", "wait 0.5");
		Assert.Equal("Level 2", Text("PopUpTitle"));
		Assert.True(Shown("PlayButton"));
		Transform popUp = Obj("MissionPopUp").transform;
		// Half a second into opening, the pop-up is still growing, so its scale lies strictly
		// between 0 and 1.
		Assert.True(popUp.localScale.x > 0 && popUp.localScale.x < 1);
		Run("wait 0.6");
		Assert.Equal(Vector3.zero, popUp.position);
		Assert.Equal(Vector3.one, popUp.localScale);
	}

	[Fact]
	public void PlayShowsLoadingThenLoadsGameplay()
	{
		PlayerPrefs.SetInt("UnlockedMission", 2);
		// Play stores the chosen mission and shows the loading screen at once; the 0.1 s wait lets
		// the gameplay scene replace the menu.
		Run("click MainMenu OnMissionButtonClick", "wait 1.1", "click Mission2 OpenMission", "click Missions OnPlayButtonClick");
		Assert.Equal(2, PlayerPrefs.GetInt("CurrentMission"));
		Assert.True(Shown("LoadingScreen"));
		Run("wait 0.1");
		Assert.Equal(2, GameController.Instance.missionNo);
		Assert.DoesNotContain(Engine.Live, g => g.name == "MainMenu");
	}

	[Fact]
	public void AdditiveLoadPicksTheEnvironmentByMission()
	{
		// -1 means that no additive scene was loaded yet.
		int added = -1;
		Engine.Scenes[2] = () => added = 2;
		Engine.Scenes[3] = () => added = 3;
		Run("click MainMenu OnLoadLevelAditive 16", "wait 0.1");
		// Mission 16 adds scene 3, and mission 15 adds scene 2 below.
		Assert.Equal(3, added);
		Assert.True(GameController.Instance);
		Program.Start();
		Engine.Scenes[2] = () => added = 2;
		Run("click MainMenu PlayGame", "click MainMenu OnLoadLevelAditive 15", "wait 0.1");
		Assert.Equal(2, added);
		// After PlayGame and the additive load, the test expects CurrentMission to read 1.
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentMission"));
	}

	[Fact]
	public void StoreCardsShowPriceStatsAndPurchase()
	{
		Run("click MainMenu OnStoreButtonClick", "wait 1.1");
		// The pistol card reads "Purchased" on empty PlayerPrefs, while the rifle shows its cash
		// and gold price.
		Assert.Equal("Purchased", Child("CardPistol", "Price").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal("500 $   |   10Gold", Child("CardRifle", "Price").GetComponent<UnityEngine.UI.Text>().text);
		Assert.False(Child("CardPistol", "zoomRow").activeSelf);
		// Three parents up from a filler is its card, which picks the rifle's bar out of the
		// same-named bars on every card.
		Assert.Equal(0.45f, Engine.Live.First(g => g.name == "damageFiller" && g.transform.parent.parent.parent.name == "CardRifle").GetComponent<UnityEngine.UI.Image>().fillAmount);
		// Buying turns the rifle's price text to "Purchased" and saves Rifle as 1; selecting marks
		// the shotgun card.
		Run("click CardRifle Purchased", "click CardShotgun Selected");
		Assert.Equal("Purchased", Child("CardRifle", "Price").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(1, PlayerPrefs.GetInt("Rifle"));
		Assert.True(Get<SelnoRel.WeaponDetail>("CardShotgun").isSelected);
	}

	[Fact]
	public void MenuWeaponShowsOnlyTheChosenGunAfterEquipTime()
	{
		// Right after the choice both models are hidden; only after the equip time does the sniper
		// show, with its store model.
		Run("wait 1.1", "click MenuPlayer ActiveGun Sniper");
		Assert.False(Shown("PistolPlayer"));
		Assert.False(Shown("SniperPlayer"));
		Run("wait 1.1");
		Assert.True(Shown("SniperPlayer") && Shown("SniperStore"));
		Assert.False(Shown("PistolPlayer"));
	}
}
