/*
 * Drives the main menu and checks what the player sees and what is saved: first start and reload,
 * the car and stage carousels, buying, resetting, the loading screen, volume and the shop. Each
 * test starts from an empty temporary save folder through Menu or Boot, sends typed commands
 * through Do, and reads state from the static SavesManager and MenuManager fields or from
 * SecurePlayerPrefs. A value asserted in both places shows that it was written through to the
 * save, not only held in memory.
 */
using System;
using System.IO;
using SecPlayerPrefs;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Game;

public class MenuTests
{
    [Fact]
    public void FirstStartWritesDefaultsAndALaterStartLoadsTheSave()
    {
        // With no folder given, Boot creates a new temporary directory, so this is a first start
        // and it has to write the default values.
        Boot();
        Assert.True(SecurePlayerPrefs.HasKey("NTBBDR"));
        Assert.Equal(1f, SecurePlayerPrefs.GetFloat("BGMVOL"));
        // These values are written straight into the save, so the second Boot can only report them
        // if it loads each key.
        SecurePlayerPrefs.SetInt("NTBBDR", 120);
        SecurePlayerPrefs.SetInt("ACVRFR", 40);
        SecurePlayerPrefs.SetInt("EWGBDS", 1);
        SecurePlayerPrefs.SetInt("SDOVRD", 9);
        SecurePlayerPrefs.SetInt("CAMODE", 1);
        SecurePlayerPrefs.SetFloat("BGMVOL", 0.4f);

        // Passing the current folder makes this a later start on the save just written.
        Boot(Application.persistentDataPath);
        Assert.Equal((120, 40, 1, 9, 1, 0.4f), (SavesManager.Coins, SavesManager.HiscoreE, SavesManager.CarJ, SavesManager.SelectedCar, SavesManager.cameraMode, SavesManager.bgmVolume));
        // The menu appears about two seconds after boot, so the volume and the car name are
        // checked only after this wait; the shown name comes from the saved selection, car 9.
        Do("wait 2.1");
        Assert.Equal(0.4f, AudioListener.volume);
        Assert.Equal("Super", Text("CarName"));
    }

    [Fact]
    public void MenuShowsTheSelectionItsStatsAndWhatIsLocked()
    {
        Menu();
        Do("wait 1");
        Assert.Equal(("0", "Compact"), (Text("Coins"), Text("CarName")));
        // The third argument is a decimal precision, so the check passes for any slider value that
        // rounds to 0.3 at two places.
        Assert.Equal(0.3f, Get<Slider>("Speed").value, 2);
        Assert.Equal(0.4f, Get<Slider>("Handling").value, 2);
        // The first car is owned, so Next shows and Buy is hidden; one swipe left moves to car 1,
        // which costs 500, and the two buttons swap.
        Assert.True(Shown("ButtonNext") && !Shown("ButtonBuy"));
        Do("swipe left");
        Assert.Equal("500", Text("CarPrice"));
        Assert.True(Shown("ButtonBuy") && !Shown("ButtonNext"));

        // The hiscore is set only in memory; after one swipe the stage screen is on stage 1 and
        // shows this value.
        SavesManager.HiscoreB = 77;
        Do("click MenuManager SelectCar", "swipe left");
        Assert.Equal(("Harbour", "77", "1000"), (Text("StageName"), Text("Hiscore"), Text("StagePrice")));
        // Escape opens the quit panel and ConfirmQuit then requests the quit, which the test sees
        // as a flag on Application.
        Do("key escape", "click MenuManager ConfirmQuit");
        Assert.True(Shown("QuitPanel") && Application.quitRequested);
    }

    [Fact]
    public void SwipesAndTheAxisStepTheCarouselAndTheCameraFollows()
    {
        Menu();
        Do("swipe left");
        Assert.Equal((1, "2/10"), (MenuManager.selectedCar, Text("CarsCounter")));
        // The swipe right returns to car 0, so car 1 after holding the axis for 0.1 s means the
        // axis stepped once; held 0.3 s longer, it has stepped to car 2.
        Do("swipe right", "axis 1", "wait 0.1");
        Assert.Equal(1, MenuManager.selectedCar);
        Do("wait 0.3", "axis 0", "wait 1");
        Assert.Equal(2, MenuManager.selectedCar);
        // With car 2 selected, the menu camera ends at x = 20; precision 0 compares after rounding
        // to whole units.
        Assert.Equal(20f, Get<Transform>("MenuCamera").position.x, 0);
        Assert.InRange(Get<Transform>("CarsItem2").localEulerAngles.y, 0f, 15f);
    }

    /// <summary>
    /// Fakes one finger: a Began touch at the fraction from of the screen width, held for the given
    /// seconds of frames, then an Ended touch at to for exactly one frame, after which the touch
    /// list is emptied so the end is not read again.
    /// </summary>
    static void Touch(float from, float to, float seconds)
    {
        Input.touches = new[] { new UnityEngine.Touch { position = new Vector2(from * Screen.width, 0), phase = TouchPhase.Began } };
        EngineLoop.Run(seconds);
        Input.touches = new[] { new UnityEngine.Touch { position = new Vector2(to * Screen.width, 0), phase = TouchPhase.Ended } };
        EngineLoop.Step();
        Input.touches = new UnityEngine.Touch[0];
    }

    [Fact]
    public void CarouselsStopAtTheirEndsAndIgnoreWhatIsNoSwipe()
    {
        Menu();
        Do("swipe right");
        Assert.Equal(0, MenuManager.selectedCar);
        for (int i = 0; i < 10; i++) Do("swipe left");
        Assert.Equal(9, MenuManager.selectedCar);
        // Both touches move left while the last car is selected, and a right swipe then comes
        // while the settings panel is open; car 9 must still be selected after all three.
        Touch(0.6f, 0.2f, 0.6f);
        Touch(0.6f, 0.55f, 0.1f);
        Do("click PanelSettings SetActive True", "swipe right", "click PanelSettings SetActive False");
        Assert.Equal(9, MenuManager.selectedCar);

        Do("click MenuManager SelectCar", "swipe right");
        Assert.Equal(0, MenuManager.selectedStage);
        // Six left swipes over five stages stop at index 4, and the counter shows it one-based as
        // 5/5.
        for (int i = 0; i < 6; i++) Do("swipe left");
        Assert.Equal((4, "5/5"), (MenuManager.selectedStage, Text("StagesCounter")));
    }

    [Fact]
    public void SelectCarShowsTheStagesAndChangeSceneKeepsTheChoice()
    {
        Menu();
        Do("swipe left", "click MenuManager SelectCar");
        Assert.True(Shown("Stages") && Shown("StagesPanel") && Shown("StageCar1") && !Shown("Cars") && !Shown("CarsPanel"));
        Do("click MenuManager BackFromStages");
        Assert.True(!Shown("Stages") && !Shown("StagesPanel") && Shown("Cars") && Shown("CarsPanel"));
        // ChangeScene carries the choice into Loading: car 1 is stored in SavesManager and in the
        // save, and stage 1 in SavesManager.
        Do("click MenuManager SelectCar", "swipe left", "click MenuManager ChangeScene Loading");
        Assert.Equal(("Loading", 1, 1, 1), (Scene, SavesManager.SelectedCar, SecurePlayerPrefs.GetInt("SDOVRD"), SavesManager.SelectedStage));
    }

    [Fact]
    public void BuyingUnlocksAndSavesTheCarAndTheStage()
    {
        Menu();
        // Coins are set only in memory. Car 1 costs 500, so 2000 becomes 1500, both in memory and
        // in the save.
        SavesManager.Coins = 2000;
        Do("swipe left", "click MenuManager BuyCar");
        Assert.Equal((1, 1, 1500, 1500), (SavesManager.CarB, SecurePlayerPrefs.GetInt("PDVSHN"), SavesManager.Coins, SecurePlayerPrefs.GetInt("NTBBDR")));
        Assert.True(Shown("UnlockEffect") && Shown("ButtonNext"));
        Do("wait 1.1");
        Assert.False(Shown("UnlockEffect"));
        // Stage 1 costs 1000, so the 1500 left after the car drops to 500.
        Do("click MenuManager SelectCar", "swipe left", "click MenuManager BuyStage");
        Assert.Equal((1, 1, 500), (SavesManager.StageB, SecurePlayerPrefs.GetInt("KMASDI"), SecurePlayerPrefs.GetInt("NTBBDR")));
    }

    [Fact]
    public void BuyingWithoutTheCoinsOnlyOpensTheNoMoneyPanel()
    {
        Menu();
        // 400 is below both prices (500 for car 1 and 1000 for stage 1), so each buy only opens
        // PanelNoMoney; nothing is unlocked, spent or saved.
        SavesManager.Coins = 400;
        Do("swipe left", "click MenuManager BuyCar");
        Assert.True(Shown("PanelNoMoney"));
        Do("click PanelNoMoney SetActive False", "click MenuManager SelectCar", "swipe left", "click MenuManager BuyStage");
        Assert.True(Shown("PanelNoMoney"));
        Assert.Equal((0, 0, 400, 0), (SavesManager.CarB, SavesManager.StageB, SavesManager.Coins, SecurePlayerPrefs.GetInt("NTBBDR")));
    }

    [Fact]
    public void AddCashResetDataAndOpenUrl()
    {
        Menu();
        Do("click MenuManager AddCash", "click MenuManager OpenUrl https://example.org/more");
        // AddCash adds a random amount, so the check only bounds it.
        Assert.InRange(SavesManager.Coins, 1530, 99527);
        Assert.Equal("https://example.org/more", Application.openedUrl);

        SavesManager.HiscoreE = 300;
        SecurePlayerPrefs.SetInt("ACVRFR", 300);
        SecurePlayerPrefs.SetInt("PDVSHN", 1);
        // ResetData clears progress both in memory and in the save and returns to the Boot scene,
        // and the key written on a first start is present again afterwards.
        Do("click MenuManager ResetData");
        Assert.Equal(("Boot", 0, 0, 0, 0), (Scene, SavesManager.Coins, SavesManager.HiscoreE, SecurePlayerPrefs.GetInt("ACVRFR"), SecurePlayerPrefs.GetInt("PDVSHN")));
        Assert.True(SecurePlayerPrefs.HasKey("NTBBDR"));
    }

    [Fact]
    public void LoadingShowsATipThenLoadsTheSelectedStage()
    {
        Menu();
        // Two left swipes select stage 2, which loads as the StageC scene.
        Do("click MenuManager SelectCar", "swipe left", "swipe left", "click MenuManager ChangeScene Loading");
        Assert.Contains(Text("LoadingText"), Get<LevelLoader>("LevelLoader").loadTips);
        // The loading scene stays for about two seconds: it is still Loading at 1.9 s and has
        // become the stage by 2.1 s.
        Do("wait 1.9");
        Assert.Equal("Loading", Scene);
        Do("wait 0.2");
        Assert.Equal("StageC", Scene);
    }

    [Fact]
    public void VolumeSliderShowsSetsAndOnClosingSavesTheVolume()
    {
        Menu();
        // The volume is set only in memory, so opening the panel must take the slider value from
        // SavesManager.
        SavesManager.bgmVolume = 0.6f;
        Do("click PanelSettings SetActive True");
        Assert.Equal(0.6f, Get<Slider>("VolumeSlider").value);
        Do("slide VolumeSlider 0.25");
        // Sliding changes the listener at once, but the save keeps 1 until the panel is closed.
        Assert.Equal((0.25f, 1f), (AudioListener.volume, SecurePlayerPrefs.GetFloat("BGMVOL")));
        Do("click PanelSettings SetActive False");
        Assert.Equal(0.25f, SecurePlayerPrefs.GetFloat("BGMVOL"));
    }

    [Fact]
    public void PaidCoinPacksAddAndSaveTheirCoins()
    {
        Menu();
        // While paid is set, each purchase completes. It is cleared in finally because the tests
        // share one static world and a later test must not inherit it.
        UnityPurchasing.paid = true;
        try
        {
            Do("click Shop BuyCoinsXilia", "click Shop BuyCoinsPenteXiliades", "click Shop BuyCoinsDekaXiliades");
        }
        finally
        {
            UnityPurchasing.paid = false;
        }
        // The three packs add 21000 in total, and that total is also saved.
        Assert.Equal((21000, 21000), (SavesManager.Coins, SecurePlayerPrefs.GetInt("NTBBDR")));
    }

    [Fact]
    public void UnpaidPurchasesFailAndRestoringIsRefusedOffApple()
    {
        Menu();
        var log = new StringWriter();
        // Purchase errors go to standard error, so it is redirected to a buffer and restored in
        // finally even if a command throws.
        TextWriter error = Console.Error;
        Console.SetError(log);
        try
        {
            Do("click Shop BuyCoinsDekaXiliades", "click Shop RestorePurchases");
        }
        finally
        {
            Console.SetError(error);
        }
        // Without paid, the buy fails and adds nothing; restoring is refused with a not-supported
        // message.
        Assert.Equal((0, 0), (SavesManager.Coins, SecurePlayerPrefs.GetInt("NTBBDR")));
        Assert.Contains("OnPurchaseFailed", log.ToString());
        Assert.Contains("RestorePurchases FAIL. Not supported", log.ToString());
    }
}
