/*
 * Tests seed saved state through PlayerPrefs before calling Scene.Open, press buttons by their
 * message names, and check panel alphas, labels, PlayerPrefs keys and the log text captured in
 * output. Calling Scene.Open again plays a new launch, which shows what was saved; store, ads,
 * URLs and scene loads can only be seen through their log lines. Prices follow Shared's rules: car
 * n costs (n − 1) × 5000 and paint n costs (n − 1) × 1000.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of the menu, through the scene as the start opens it.
/// </summary>
public class JobTests : MenuTest
{
    [Fact]
    public void OpeningTheMenuAppliesWhatWasSaved()
    {
        PlayerPrefs.SetString("Sound", "OFF");
        PlayerPrefs.SetString("Music", "OFF");
        PlayerPrefs.SetString("Controller", "isAnalog");
        PlayerPrefs.SetFloat("currency", 7000);
        PlayerPrefs.SetString("SelectedCar", "03");

        ButtonsNotifier menu = Scene.Open();

        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(0, menu.sound.transform.localScale.x);
        AudioSource music = menu.GetComponents<AudioSource>()[0];
        Assert.True(music.isPlaying);
        Assert.Equal(0, music.volume);
        Assert.Equal(0, menu.control01.transform.localScale.x);
        Assert.Equal(1, menu.control02.transform.localScale.x);
        Assert.Equal(new[] { "7000", "7000", "7000", "7000" }, new[] { menu.cashAmount.text, menu.cashAmtLevel.text, menu.cashAmtShop.text, menu.cashAmtMode.text });
        // Car 3's first paint is "03/01", and car 3 is unbought at 2 × 5000 = 10000, so its lock
        // and price show.
        Assert.Equal("03/01", menu.selectedCar.sprite2D.name);
        Assert.Equal(1, menu.carLock.alpha);
        Assert.Equal("10000", menu.carLockLabel.text);
        // A locked car is expected to have its first upgrade button off, though the tier price
        // 1000 still shows.
        Assert.False(menu.powerUp1Bt.enabled);
        Assert.Equal("1000", menu.powerUpLabel1.text);
        Assert.Equal(0.6f, menu.speedBar[1].fillAmount, 3);
        Assert.Equal(0, menu.Rating.transform.localScale.x);
        // This first launch counts gameLaunch to 1 and keeps Rating folded at scale 0.
        Assert.Equal(1, PlayerPrefs.GetInt("gameLaunch", 0));
    }

    [Fact]
    public void SettingsToggleAndBackSavesThem()
    {
        ButtonsNotifier menu = Scene.Open();

        // Each toggle acts on screen at once, but Sound stays unsaved ("ON" by default) until
        // Back.
        Press(menu, "OnSettingsClick", "OnSettingsSoundClick", "OnSettingsMusicClick", "OnSettingsControl02Click");
        Assert.Equal(1, menu.Settings.alpha);
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(0, menu.GetComponents<AudioSource>()[0].volume);
        Assert.Equal(1, menu.control02.transform.localScale.x);
        Assert.Equal("ON", PlayerPrefs.GetString("Sound", "ON"));

        // Back saves all three settings together.
        Press(menu, "OnSettingsBackClick");
        Assert.Equal(1, menu.MainMenu.alpha);
        Assert.Equal("OFF", PlayerPrefs.GetString("Sound", ""));
        Assert.Equal("OFF", PlayerPrefs.GetString("Music", ""));
        Assert.Equal("isAnalog", PlayerPrefs.GetString("Controller", ""));

        // Toggling again from OFF brings both volumes back to 1, and Control01's toggle opens to
        // scale 1.
        Press(menu, "OnSettingsClick", "OnSettingsSoundClick", "OnSettingsMusicClick", "OnSettingsControl01Click");
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal(1, menu.GetComponents<AudioSource>()[0].volume);
        Assert.Equal(1, menu.control01.transform.localScale.x);
    }

    [Fact]
    public void MoreButtonsOpenToTheirPlacesAndFoldBack()
    {
        ButtonsNotifier menu = Scene.Open();
        Vector3 ratingPlace = menu.Rating.transform.localPosition;

        // The tweens land at once, so the first press already leaves Rating at full scale in the
        // place Scene.Open gave it, and the second leaves Restore folded onto MoreButtons'
        // position.
        Press(menu, "OnMoreButtonsClick");
        Assert.Equal(1, menu.Rating.transform.localScale.x);
        Assert.Equal(ratingPlace, menu.Rating.transform.localPosition);

        Press(menu, "OnMoreButtonsClick");
        Assert.Equal(0, menu.Restore.transform.localScale.x);
        Assert.Equal(menu.MoreButtons.transform.localPosition, menu.Restore.transform.localPosition);
    }

    [Fact]
    public void ScreensFollowEachOtherWithAnAdUnlessRemoved()
    {
        ButtonsNotifier menu = Scene.Open();

        Press(menu, "OnRaceClick", "OnCarSelectionNextClick");
        Assert.Equal(1, menu.GameMode.alpha);
        Assert.Equal(0, menu.CarSelection.alpha);
        // Passing car selection asks for an ad while removeAds is unset.
        Assert.Contains("Ads: ad asked", output.ToString());

        Press(menu, "GameMode2");
        Assert.Equal(1, menu.LevelSelection.alpha);
        Assert.Equal(2, Shared.Instance.mode);

        // Backing out of each screen in reverse order ends on the main menu; a sum of 0 shows all
        // three screens hidden.
        Press(menu, "OnLevelSelectionBackClick", "OnGameModeBack", "OnCarSelectionBackClick");
        Assert.Equal(1, menu.MainMenu.alpha);
        Assert.Equal(0, menu.GameMode.alpha + menu.LevelSelection.alpha + menu.CarSelection.alpha);

        PlayerPrefs.SetInt("removeAds", 1);
        // Cleared so that the ad line from the first pass can't satisfy the check below.
        output.GetStringBuilder().Clear();
        Press(menu, "OnRaceClick", "OnCarSelectionNextClick");
        Assert.DoesNotContain("Ads:", output.ToString());
    }

    [Fact]
    public void BrowsingCarsWrapsAtBothEnds()
    {
        ButtonsNotifier menu = Scene.Open();

        // Right from car 1 wraps to car 7: 6 × 5000 = 30000, with "07" saved as the selected car.
        Press(menu, "onCarChangeRight");
        Assert.Equal("07/01", menu.selectedCar.sprite2D.name);
        Assert.Equal("30000", menu.carLockLabel.text);
        Assert.Equal(0.7f, menu.speedBar[0].fillAmount, 3);
        Assert.Equal("07", PlayerPrefs.GetString("SelectedCar", ""));

        // Left from car 7 wraps back to car 1, which is free, so the lock hides and upgrades are
        // enabled.
        Press(menu, "onCarChangeLeft");
        Assert.Equal("01/01", menu.selectedCar.sprite2D.name);
        Assert.Equal(0, menu.carLock.alpha);
        Assert.True(menu.powerUp1Bt.isEnabled);
        Assert.Equal("01", PlayerPrefs.GetString("SelectedCar", ""));
    }

    [Fact]
    public void BrowsingPaintsWrapsAndShowsTheirPrice()
    {
        ButtonsNotifier menu = Scene.Open();

        // Left from paint 1 goes to paint 2, priced 1 × 1000; an unbought paint turns Next off.
        Press(menu, "onCarPaintChangeLeft");
        Assert.Equal("01/02", menu.selectedCar.sprite2D.name);
        Assert.Equal("1000", menu.carLockLabel.text);
        Assert.False(menu.nextBt.enabled);

        // Two steps right reach paint 4 at 3 × 1000 = 3000; SelectedColor is saved as "3", the
        // zero-based index of "01/04".
        Press(menu, "onCarPaintChangeRight", "onCarPaintChangeRight");
        Assert.Equal("01/04", menu.selectedCar.sprite2D.name);
        Assert.Equal("3000", menu.carLockLabel.text);
        Assert.Equal("3", PlayerPrefs.GetString("SelectedColor", ""));
    }

    [Fact]
    public void BuyingACarAndAPaintTakesTheirPrice()
    {
        PlayerPrefs.SetFloat("currency", 7000);
        ButtonsNotifier menu = Scene.Open();

        // Left from car 1 reaches car 2 at 5000, and yes buys it: 7000 − 5000 = 2000, saved as
        // carLocked2 "0".
        Press(menu, "OnRaceClick", "onCarChangeLeft", "popupYesClicked");
        Assert.Equal("2000", menu.cashAmount.text);
        Assert.Equal("0", PlayerPrefs.GetString("carLocked2", ""));
        Assert.Equal(0, menu.carLock.alpha);

        // Paint 2 of car 2 costs 1000, leaving 1000, saved under carColor2_2, and Next turns back
        // on.
        Press(menu, "onCarPaintChangeLeft", "popupYesClicked");
        Assert.Equal("1000", menu.cashAmtShop.text);
        Assert.Equal("0", PlayerPrefs.GetString("carColor2_2", ""));
        Assert.True(menu.nextBt.enabled);

        // Car 3 costs more than the cash left; its paint, which the cash would cover, stays unbought.
        Press(menu, "onCarChangeLeft", "popupYesClicked");
        Assert.Equal(1, menu.BuyCashSelection.alpha);
        Assert.Equal(0, menu.CarSelection.alpha);
        // The default "1000" equals the unbought price, so the check passes whether the key is
        // unwritten or unchanged.
        Assert.Equal("1000", PlayerPrefs.GetString("carColor3_2", "1000"));
        Assert.False(menu.nextBt.enabled);
    }

    [Fact]
    public void UpgradingBuysEachTierUntilMax()
    {
        // 6500 covers the three speed tiers, 1000 + 2000 + 3000 = 6000, with 500 left, too little
        // for the first braking tier.
        PlayerPrefs.SetFloat("currency", 6500);
        ButtonsNotifier menu = Scene.Open();

        Press(menu, "OnRaceClick", "upgradeSpeed");
        Assert.Equal(1, menu.popup2.alpha);
        Press(menu, "popup2YesClicked");
        Assert.Equal("5500", menu.cashAmount.text);
        Assert.Equal("2000", menu.powerUpLabel1.text);
        // Speed starts at "1.00" and each tier adds 0.05, so one tier gives "1.05".
        Assert.Equal("1.05", PlayerPrefs.GetString("carVelocity1", ""));

        Press(menu, "upgradeSpeed", "popup2YesClicked", "upgradeSpeed", "popup2YesClicked");
        Assert.Equal("500", menu.cashAmount.text);
        Assert.Equal("MAX", menu.powerUpLabel1.text);
        Assert.False(menu.powerUp1Bt.isEnabled);
        // Three tiers give 1.15, compared as a parsed float to 3 decimals.
        Assert.Equal(1.15f, float.Parse(PlayerPrefs.GetString("carVelocity1", "")), 3);

        // With 500 left the braking tier isn't offered; the cash shop opens instead of the popup.
        Press(menu, "upgradeBraking");
        Assert.Equal(0, menu.popup2.alpha);
        Assert.Equal(1, menu.BuyCashSelection.alpha);
    }

    [Fact]
    public void AReviewUnlocksEveryCar()
    {
        ButtonsNotifier menu = Scene.Open();

        // The panel's yes unlocks every car, car 7 included, and opens a URL.
        Press(menu, "carUnlockClicked");
        Assert.Equal(1, menu.reviewToUnlockCarsPanel.alpha);
        Press(menu, "ReviewToUnlockCarsYes");

        Assert.Equal(0, menu.reviewToUnlockCarsPanel.alpha);
        Assert.Equal("0", PlayerPrefs.GetString("carLocked7", ""));
        Assert.Contains("Application: open URL", output.ToString());
    }

    [Fact]
    public void OnlyAPaidPurchaseIsGranted()
    {
        ButtonsNotifier menu = Scene.Open();

        // AppStore refuses unless Pays is set, so the 25000 pack leaves 5000; once paid, 5000 +
        // 100000 = 105000 is saved.
        Press(menu, "on25000Click");
        Assert.Equal(5000, Shared.Instance.currency);

        AppStore.Pays = true;
        Press(menu, "on100000Click");
        Assert.Equal(105000, PlayerPrefs.GetFloat("currency", 0));
    }

    [Fact]
    public void TheCashShopReturnsToCarSelection()
    {
        ButtonsNotifier menu = Scene.Open();

        // The cash shop opened from car selection returns there on Back.
        Press(menu, "OnRaceClick", "OnCarSelectionBuyCashClick");
        Assert.Equal(1, menu.BuyCashSelection.alpha);
        Press(menu, "OnBuyCashBackClick");
        Assert.Equal(0, menu.BuyCashSelection.alpha);
        Assert.Equal(1, menu.CarSelection.alpha);
    }

    [Fact]
    public void StartingATrackLoadsTheRace()
    {
        ButtonsNotifier menu = Scene.Open();

        // Track 3 shows the loading panel, hides the background, stores env "03" and loads scene
        // 1.
        Press(menu, "OnLevelSelectionNextClick3");

        Assert.Equal(1, menu.loadingPanel.alpha);
        Assert.Equal(0, menu.Background.alpha);
        Assert.Equal("03", Shared.Instance.env);
        Assert.Contains("Application: load scene 1", output.ToString());
    }

    [Fact]
    public void MoreGamesOpensTheStore()
    {
        ButtonsNotifier menu = Scene.Open();

        Press(menu, "onMoreGamesClick");

        Assert.Contains("Application: open URL https://play.google.com/store/apps/developer", output.ToString());
    }

    [Fact]
    public void AdsAreAskedOfTheSdk()
    {
        ButtonsNotifier menu = Scene.Open();

        // Both the reward video and, while removeAds is unset, an ad are asked for.
        Press(menu, "showRewardVideo", "HandleAdLoaded");

        Assert.Contains("Ads: reward video asked", output.ToString());
        Assert.Contains("Ads: ad asked", output.ToString());

        PlayerPrefs.SetInt("removeAds", 1);
        output.GetStringBuilder().Clear();
        Press(menu, "HandleAdLoaded");
        Assert.DoesNotContain("Ads: ad asked", output.ToString());
    }

    [Fact]
    public void ABoughtLevelStaysUnlockedAndTooLittleCashOpensTheShop()
    {
        // Level 2 costs 5000 here: 12000 − 5000 = 7000. With 7000 left, level 3 goes straight to
        // the cash shop, whose Back returns to level selection.
        PlayerPrefs.SetFloat("currency", 12000);
        ButtonsNotifier menu = Scene.Open();

        Press(menu, "GameMode1", "onLevel2LockedClick");
        Assert.Equal(1, menu.popupLevel.alpha);
        Press(menu, "onLevelPopupYes");
        Assert.Equal("7000", menu.cashAmtLevel.text);
        Assert.Equal(0, menu.level2Locked.alpha);

        Press(menu, "onLevel3LockedClick");
        Assert.Equal(0, menu.popupLevel.alpha);
        Assert.Equal(1, menu.BuyCashSelection.alpha);
        Press(menu, "OnBuyCashBackClick");
        Assert.Equal(1, menu.LevelSelection.alpha);

        // A new launch keeps level 2 bought and level 3 locked.
        menu = Scene.Open();
        Assert.Equal(0, menu.level2Locked.alpha);
        Assert.Equal(1, menu.level3Locked.alpha);
    }

    [Fact]
    public void SharingOpensLocksOnlyWithALoginAndTheyStayOpen()
    {
        ButtonsNotifier menu = Scene.Open();

        // Without a Facebook login, sharing closes the panel but opens no lock.
        Press(menu, "modeSelectionShare2UnlockPress", "modeSelectionShareNow");
        Assert.Equal(0, menu.FBShareModePanel.alpha);
        Assert.True(menu.ModSelectionLock2.activeSelf);

        // With the login, one share opens mode locks 2 and 3 and saves both, as the reopen shows,
        // yet leaves the level locks as they were.
        Shared.Instance.isFBLogIn = true;
        Press(menu, "modeSelectionShareNow");
        Assert.False(menu.ModSelectionLock3.activeSelf);
        menu = Scene.Open();
        Assert.False(menu.ModSelectionLock2.activeSelf);
        Assert.True(menu.level2Locked.gameObject.activeSelf);

        // The level share likewise opens levels 2 and 3 together, and they stay open after a
        // reopen.
        Press(menu, "levelSelectionShareNow");
        Assert.False(menu.level3Locked.gameObject.activeSelf);
        menu = Scene.Open();
        Assert.False(menu.level2Locked.gameObject.activeSelf);
        Assert.False(menu.ModSelectionLock3.activeSelf);
    }

    [Fact]
    public void TheRatingPromptShowsEverySecondLaunch()
    {
        // Launch 1 shows no prompt and launch 2 shows it; after rateYes hides it and opens the
        // store page, launch 3 shows none.
        Assert.Equal(0, Scene.Open().ratePopup.alpha);
        ButtonsNotifier menu = Scene.Open();
        Assert.Equal(1, menu.ratePopup.alpha);

        Press(menu, "rateYes");
        Assert.Equal(0, menu.ratePopup.alpha);
        Assert.Contains("Application: open URL market://details", output.ToString());
        Assert.Equal(0, Scene.Open().ratePopup.alpha);
    }

    [Fact]
    public void TheLeaderboardAsksForSignInFirst()
    {
        ButtonsNotifier menu = Scene.Open();

        // The user starts unauthenticated, so the press logs the failure and shows no leaderboard;
        // once authenticated, the same press shows it.
        Press(menu, "onLeaderBoard");
        Assert.Contains("Failed to authenticate", output.ToString());
        Assert.DoesNotContain("leaderboard shown", output.ToString());

        Social.Active.localUser.authenticated = true;
        Press(menu, "onLeaderBoard");
        Assert.Contains("Social: leaderboard shown", output.ToString());
    }
}
