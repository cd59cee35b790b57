/*
 * Checks the splash screen, the menu canvases and the ExperienceScene through the same player
 * commands. MenuManager.ActivateCanvas switches between the menu canvases, and the settings,
 * credits, daily bonus, gift code, store and font scripts are then driven by taps, typed text and
 * slider values. Stored coin, level and experience balances are set or read through
 * VirtualCurrencyStorage in each test's own PlayerPrefs file.
 */
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static int Coins { get { return VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.COIN_CURRENCY); } }

    [Fact]
    public void SplashShowsTheAmbulanceDrivingOffThenLoadsTheMenu()
    {
        Do("wait 1");
        // One second in, the splash is still playing and its ambulance has already driven past z
        // -10. By 3.1 s the menu has been loaded.
        Assert.Equal("SplashScreen", Engine.SceneName);
        Assert.True(GameObject.Find("SplashAmbulance").transform.position.z < -10f);
        Do("wait 2.1");
        Assert.Equal("MenuScreen", Engine.SceneName);
        // With no language saved, the start button shows this text; after EN is chosen, the next
        // test expects Start.
        Assert.Equal("Başla", TextOf("StartText"));
    }

    [Fact]
    public void LanguageSwitchesEveryMenuStringText()
    {
        // The traffic text is read from the saved value when the menu is set up: 2 gives the first
        // string below, and after 1 is saved, a tap gives Normal Traffic.
        PlayerPrefs.SetInt("SensivitySelection", 2);
        Do("load MenuScreen", "tap MenuManager ActivateCanvas 1", "wait 0.1");
        Assert.Equal("Eğim Kontrolü", TextOf("TiltText"));
        Assert.Equal("Kaba Trafik", TextOf("TrafficText"));

        // The language is chosen and applied first; ApplyControlSelection then rewrites the
        // control texts in English.
        Do("tap Settings SelectLanguage EN", "tap LocalizationManager ApplyNewSettings", "tap Settings ApplyControlSelection");
        Assert.Equal("Tilt Control", TextOf("TiltText"));
        Assert.Equal("Language Selection", TextOf("LanguageSelectionText"));
        PlayerPrefs.SetInt("SensivitySelection", 1);
        Do("tap TrafficText ChangeTrafficSensivityText");
        Assert.Equal("Normal Traffic", TextOf("TrafficText"));

        Do("tap Settings BackToMenu");
        Assert.Equal("Start", TextOf("StartText"));
    }

    [Fact]
    public void SettingsMarkTheControlAndSaveTheVolumes()
    {
        // Canvas 1 holds the settings. Choosing controller 1 and applying it marks the game pad
        // green and leaves tilt white.
        Do("load MenuScreen", "tap MenuManager ActivateCanvas 1", "tap Settings SelectController 1", "tap Settings SelectControl");
        AudioSource music = Get<AudioSource>("SoundManager");
        Assert.True(music.isPlaying);
        Assert.Equal(Color.green, Get<Image>("GamePadButton").color);
        Assert.Equal(Color.white, Get<Image>("TiltButton").color);

        Do("slide MenuVolume 0.5", "slide FXVolume 0.8", "tap Settings ApplyVolume");
        Assert.Equal(0.5f, music.volume);

        // Leaving and reopening the settings, then PrepareControlScene, must bring back the saved
        // slider values and the control mark.
        Do("tap Settings BackToMenu", "tap MenuManager ActivateCanvas 1", "tap Settings PrepareControlScene");
        Assert.Equal(0.5f, Get<Slider>("MenuVolume").value);
        Assert.Equal(0.8f, Get<Slider>("FXVolume").value);
        Assert.Equal(Color.green, Get<Image>("GamePadButton").color);
    }

    [Fact]
    public void MenuSoundsPlayAtTheEffectsVolume()
    {
        PlayerPrefs.SetFloat("FXVolume", 0.8f);
        Do("load MenuScreen", "tap SoundManager ChangeAudioClipsVolume");
        // Clearing here leaves only the six taps below, each recorded as a clip name with the
        // effects volume 0.8.
        AudioSource.Played.Clear();
        Do("tap SoundManager PlayMenuClick", "tap SoundManager PlayCarSelection", "tap SoundManager PlayLoading",
            "tap SoundManager PlayUpgradeSound", "tap SoundManager PlayBuySound", "tap SoundManager StoreSound");
        Assert.Equal(new[] { "MenuClick", "CarSelection", "Loading", "Upgrade", "Buy", "Selection" }.Select(c => c + " at volume 0.8"), AudioSource.Played);
    }

    [Fact]
    public void CreditsFadeInLocalizedAndHideAgain()
    {
        // After three seconds the credits panel has faded in fully, the controls are hidden
        // through alpha 0, and the credits button is gone.
        Do("load MenuScreen", "tap MenuManager ActivateCanvas 1", "tap Credits ShowCredits", "wait 3");
        Assert.Contains("Chris Poe - Baş Geliştirici", TextOf("CreditsText"));
        Assert.Equal(1f, Get<CanvasGroup>("CreditsPanel").alpha);
        Assert.Equal(0f, Get<CanvasGroup>("Controls").alpha);
        Assert.False(Shown("CreditsButton"));

        Do("tap Credits HideCredits", "wait 3");
        Assert.False(Shown("CreditsPanel"));
        Assert.True(Shown("CreditsButton"));
        Assert.Equal(1f, Get<CanvasGroup>("Controls").alpha);
    }

    [Fact]
    public void JackpotAddsTheSpunDigitsAsCoinsThenReturnsToTheMenu()
    {
        Do("load MenuScreen", "tap DailyBonus Jackpot");
        Until(() => Shown("Coin"));
        Bonus bonus = Get<Bonus>("DailyBonus");
        int won = int.Parse(TextOf("CoinText"));
        // The three spun digit texts are joined and parsed, so "0", "4" and "7" would give 47,
        // which is both the shown win and the coin balance, counted from 0.
        Assert.Equal(won, int.Parse(bonus.Hundreds.text + bonus.Tens.text + bonus.Units.text));
        Assert.Equal(won, Coins);

        Do("wait 3.5");
        Assert.False(Shown("DailyBonus"));
        Assert.True(Shown("MainMenu"));
    }

    [Fact]
    public void GiftCodeWorksOnceAndAWrongOneTurnsRed()
    {
        Do("load MenuScreen", "type GiftCode wrong", "tap Gift UseCode");
        Assert.Equal(Color.red, Get<InputField>("GiftCode").textComponent.color);
        Assert.Equal(0, Coins);

        // The right code turns the text green. After the next UseCode tap the coins reach 10000,
        // and five seconds later the gift object is gone.
        Do("type GiftCode s15-af1ml", "tap Gift UseCode");
        Assert.Equal(Color.green, Get<InputField>("GiftCode").textComponent.color);
        Do("tap Gift UseCode");
        Assert.Equal(10000, Coins);
        Do("wait 5");
        Assert.False(Shown("Gift"));

        // After a reload the gift objects are absent, so the tap fails with no such object and the
        // coins stay at 10000.
        Do("load MenuScreen");
        Assert.False(Shown("GiftCode"));
        Assert.Equal("no such object: Gift\n", Do("tap Gift UseCode"));
        Assert.Equal(10000, Coins);
    }

    [Fact]
    public void StoreBuyIsUnpaidAndChangesNothing()
    {
        // Canvas 2 holds the store. The purchase leaves both the coin and the speed balances at 0.
        Do("load MenuScreen", "tap MenuManager ActivateCanvas 2", "tap Store Buy speed_currency_0");
        Assert.Equal(0, Coins);
        Assert.Equal(0, VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.SpeedCurrency0));
    }

    [Fact]
    public void FontSizesScaleByScreenDpi()
    {
        // These sizes follow from the 160 dpi set in Program.Start. Texts on canvases that are
        // activated later are scaled too.
        Do("load MenuScreen", "tap FontResizer ChangeMenuFontSize", "tap MenuManager ActivateCanvas 1");
        Assert.Equal(18, Get<Text>("TiltText").fontSize);
        Assert.Equal(21, Get<Text>("TrafficText").fontSize);
        Do("tap MenuManager ActivateCanvas 0");
        Assert.Equal(23, Get<Text>("StartText").fontSize);

        Do("load GameScene");
        Assert.Equal(16, Get<Text>("Speed").fontSize);
    }

    [Fact]
    public void ExperienceScreenShowsTheStatsAndLevelsUpPastTheLimit()
    {
        // With level 1 and 2500 experience, loading the scene raises the level to 2, shows 3000 as
        // the next limit and sets the bar to 2500 / 3000, about 0.833.
        VirtualCurrencyStorage.SetBalance(RemoteStorageAsset.Level, 1);
        VirtualCurrencyStorage.SetBalance(RemoteStorageAsset.Experience, 2500);
        VirtualCurrencyStorage.SetBalance(RemoteStorageAsset.TotalGold, 300);
        PlayerPrefs.SetInt("CheckPointCount", 7);
        Do("load ExperienceScene");

        Assert.Equal(2, VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.Level));
        Assert.Equal("2", TextOf("LevelNumber"));
        Assert.Equal("Seviye", TextOf("LevelLabel"));
        Assert.Equal("2500", TextOf("ExperienceNow"));
        Assert.Equal("3000", TextOf("ExperienceEnd"));
        Assert.Equal("7", TextOf("CheckPointCount"));
        Assert.Equal("300", TextOf("TotalGold"));
        Assert.Equal(2500f / 3000f, Get<Slider>("ExperienceBar").value, 3);

        // Loading the scene again leaves the level at 2.
        Do("load ExperienceScene");
        Assert.Equal(2, VirtualCurrencyStorage.GetBalance(RemoteStorageAsset.Level));
    }
}
