/*
 * Plays stages and checks the race: spawning and the three-second start, score and fuel, the
 * game-over tally and its reward, pause and ads, screenshots, road layout with hazards and items,
 * the chasing agent, scrolling textures and two small prefab scripts. Stage boots fresh and passes
 * through the loading screen to the stage's first frame, so each test begins before the countdown
 * ends. Running state lives in static GameManager fields, which the tests set directly to force a
 * moment such as a crash or low fuel, then advance time with wait before checking.
 */
using System.IO;
using System.Linq;
using SecPlayerPrefs;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Monetization;
using UnityEngine.UI;
using Xunit;
using static Game;

public class RaceTests
{
    /// <summary>
    /// Looked up on each use because Restart replaces the manager with a new instance.
    /// </summary>
    static GameManager Manager => Get<GameManager>("GameplayManager");

    [Fact]
    public void RaceSpawnsTheCarForTheCameraAndStartsAfterThreeSeconds()
    {
        Stage();
        Transform car = GameObject.FindGameObjectWithTag("Player").transform;
        Assert.Equal((0f, 0.5f, 2f), (car.position.x, car.position.y, car.position.z));
        // Moving the car to z 40 tests the follow camera, which sits at z 34, 6 units behind,
        // after 2.9 s.
        car.position = new Vector3(0, 0, 40);
        Do("wait 2.9");
        Assert.Equal(34f, Get<Transform>("CameraFollow").position.z, 3);
        // Before three seconds the tutorial is shown and the race has not started.
        Assert.True(Shown("TutorialPanel") && !GameManager.started);
        Do("wait 0.2");
        // Just past three seconds the race starts and a screenshot camera appears; it is gone half
        // a second later.
        Assert.True(GameManager.started && Shown("ScreenshotCamera"));
        Do("wait 0.3");
        Assert.False(Shown("ScreenshotCamera"));
    }

    [Fact]
    public void DrivingScoresDrainsFuelAndRunsTheMeters()
    {
        Stage();
        // Driving at 50 for 2 s after the start scores 7 to 9 and leaves 98 fuel, which the slider
        // shows divided by 100.
        Do("wait 3.1", "drive 50", "wait 2");
        Assert.InRange(GameManager.Score, 7, 9);
        // The score text is zero-padded to six digits.
        Assert.Equal(GameManager.Score.ToString("000000"), Text("Score"));
        Assert.Equal(98f, GameManager.Fuel, 0);
        Assert.Equal(GameManager.Fuel / 100, Get<Slider>("Fuel").value, 3);

        GameManager.Coins = 7;
        // At fuel 19 the fuel icon is off at 0.2 s and on again 0.4 s later, so it blinks.
        GameManager.Fuel = 19;
        // Over the 1 s waited, Magnetize falls from 10 to about 5 and the slider shows 5 / 100 =
        // 0.05; after 1.1 s more the magnet is hidden.
        GameManager.Magnetize = 10;
        // After 2.1 s in all, coinPitch has fallen from 1.2 into the range 0.79 to 0.8.
        GameManager.coinPitch = 1.2f;
        Do("wait 0.2");
        Assert.Equal(("7", false), (Text("CoinsText"), Get<Image>("FuelIcon").enabled));
        Do("wait 0.4");
        Assert.True(Get<Image>("FuelIcon").enabled);
        Do("wait 0.4");
        Assert.Equal(5f, GameManager.Magnetize, 0);
        Assert.Equal(0.05f, Get<Slider>("MagnetSlider").value, 2);
        Do("wait 1.1");
        Assert.False(Shown("Magnet"));
        Assert.InRange(GameManager.coinPitch, 0.79f, 0.8f);
    }

    [Fact]
    public void RunningOutOfFuelEndsTheRunAndCountsTheCoinsUp()
    {
        Stage();
        SavesManager.Coins = 100;
        Do("wait 3.1", "drive 100");
        GameManager.Coins = 30;
        // Fuel 1 runs out within the 1.5 s. The score becomes the stage 0 hiscore, and the 30 run
        // coins are added to the 100 held, making 130 in memory and in the save.
        GameManager.Fuel = 1;
        Do("wait 1.5");
        int score = GameManager.Score;
        Assert.True(score > 0 && !Get<AudioSource>("Music").isPlaying);
        Assert.Equal((score, score, 130, 130), (SavesManager.HiscoreA, SecurePlayerPrefs.GetInt("DEDUJQ"), SavesManager.Coins, SecurePlayerPrefs.GetInt("NTBBDR")));
        // The game-over panel appears about two seconds later, first showing the old total 100
        // with +30 pending and a +60 reward offer (twice the run coins), then counting up to 130.
        Assert.False(Shown("PanelGameover"));
        Do("wait 2");
        Assert.Equal(($"{score}\n{score}\n100", "+30", "+60"), (Text("FinalScore"), Text("AddCoins"), Text("RewardCoins")));
        Do("wait 2");
        Assert.Equal(($"{score}\n{score}\n130", ""), (Text("FinalScore"), Text("AddCoins")));
    }

    [Fact]
    public void RewardStaysWithin10And1000AndAnUnbeatenHiscoreStays()
    {
        Stage();
        SavesManager.HiscoreA = 99999;
        Do("wait 3.1");
        GameManager.Coins = 3;
        // Setting crashed ends the run at once, with no need to wait for the fuel to run out.
        GameManager.crashed = true;
        Do("wait 0.1");
        // Doubling 3 coins would give 6, so +10 shows the lower bound; the unbeaten hiscore is
        // kept.
        Assert.Equal(("+10", 99999), (Manager.textRewardVideoCoins.text, SavesManager.HiscoreA));
        // The final-score lines are score, hiscore and coins; after only 0.1 s the coins have not
        // counted up yet.
        Assert.Equal("0\n99999\n0", Manager.textFinalScore.text);
        Do("click GameplayManager Restart", "wait 3.1");
        GameManager.Coins = 800;
        GameManager.crashed = true;
        Do("wait 0.1");
        // Doubling 800 coins would give 1600, so the reward is capped at +1000.
        Assert.Equal("+1000", Manager.textRewardVideoCoins.text);
    }

    [Fact]
    public void PauseResumeRestartAndQuit()
    {
        Stage();
        Do("click GameplayManager Pause");
        // Pause sets timeScale to 0, so Time.time stays the same over a waited second and the
        // listener is muted; Resume sets both back to 1.
        float time = Time.time;
        Do("wait 1");
        Assert.Equal((0f, 0f, time), (Time.timeScale, AudioListener.volume, Time.time));
        Do("click GameplayManager Resume");
        Assert.Equal((1f, 1f), (Time.timeScale, AudioListener.volume));
        GameManager first = Manager;
        Do("click GameplayManager Restart");
        Assert.True(Scene == "StageA" && Manager != first);
        // lastShown is cleared so that the check below sees only the ad shown by Quit.
        Monetization.lastShown = null;
        Do("click GameplayManager Quit");
        Assert.Equal(("Menu", "video"), (Scene, Monetization.lastShown));
    }

    /// <summary>
    /// Ends a stage 0 run by crash with the given run coins and waits past the two-second tally, so
    /// the game-over panel is up and the hiscore of 250 stays unbeaten.
    /// </summary>
    static void EndRun(int coins)
    {
        Stage();
        SavesManager.HiscoreA = 250;
        Do("wait 3.1");
        GameManager.Coins = coins;
        GameManager.crashed = true;
        Do("wait 2.1");
    }

    [Fact]
    public void FinishedRewardVideoPaysOnceAndSkipsTheQuitAd()
    {
        EndRun(20);
        Do("click GameplayManager ShowAd");
        // A finished video pays the reward once: 20 run coins plus a 40 reward make 60, and the
        // reward button is hidden.
        Assert.Equal((60, 60, "0\n250\n60"), (SavesManager.Coins, SecurePlayerPrefs.GetInt("NTBBDR"), Text("FinalScore")));
        Assert.False(Shown("RewardButton"));
        // After a reward has been paid, Quit shows no ad.
        Monetization.lastShown = null;
        Do("click GameplayManager Quit");
        Assert.Null(Monetization.lastShown);
    }

    [Fact]
    public void SkippedOrFailedRewardVideoGivesNothing()
    {
        EndRun(20);
        // Skipped and Failed results each pay nothing and keep the reward button; the result is
        // reset to Finished in finally so later tests get finished videos.
        foreach (ShowResult result in new[] { ShowResult.Skipped, ShowResult.Failed })
        {
            Monetization.result = result;
            try
            {
                Do("click GameplayManager ShowAd");
            }
            finally
            {
                Monetization.result = ShowResult.Finished;
            }
        }
        Assert.Equal((20, 20), (SavesManager.Coins, SecurePlayerPrefs.GetInt("NTBBDR")));
        Assert.True(Shown("RewardButton"));
    }

    [Fact]
    public void ScreenshotIsSavedByDateAndTime()
    {
        Stage();
        Do("click GameplayManager SaveScreenshot");
        string file = Path.GetFileName(Directory.GetFiles(Application.persistentDataPath, "*.png").Single());
        // The file name ends in an underscore and twelve digits before .png.
        Assert.Matches(@"_\d{12}\.png$", file);
    }

    [Fact]
    public void ScreenshotTriggerFiresOnce()
    {
        Stage();
        // Entering the trigger shows the screenshot camera; 0.4 s later it is gone, and entering
        // again does not bring it back.
        Do("wait 3.5", "enter ScreenshotTrigger");
        Assert.True(Shown("ScreenshotCamera"));
        Do("wait 0.4", "enter ScreenshotTrigger");
        Assert.False(Shown("ScreenshotCamera"));
    }

    // The car enters the road's trigger; what it lays out is looked at before the next frame.
    static RoadControl Enter(RoadControl road)
    {
        // SendTriggerEnter delivers the event at once, so reading nextRoad right after finds the
        // road that was just laid out.
        road.GetComponent<Collider>().SendTriggerEnter(GameObject.FindGameObjectWithTag("Player").GetComponent<Collider>());
        return road.Roads[road.nextRoad].GetComponent<RoadControl>();
    }

    [Fact]
    public void EnteringARoadLaysOutTheNextAndHidesThePrevious()
    {
        Stage();
        RoadControl road0 = Get<RoadControl>("Road0");
        RoadControl laid = Enter(road0);
        // The entered road turns off its own trigger so it fires only once; the next road is
        // placed 50 ahead, points back to road0 through prevRoad, and shows one prop and one coin
        // group with its first three coins on.
        Assert.True(laid.gameObject.activeSelf && !road0.GetComponent<Collider>().enabled && laid.prevRoad == road0.gameObject);
        Assert.Equal(50f, laid.transform.position.z);
        Assert.Single(laid.props, p => p.activeSelf);
        GameObject coins = laid.coins.Single(c => c.activeSelf);
        Assert.All(Enumerable.Range(0, 3), i => Assert.True(coins.transform.GetChild(i).gameObject.activeSelf));
        Do("wait 0.1");
        RoadControl third = Enter(laid);
        // Entering the second road hides road0 unless road0 is the one laid out as the third road.
        Assert.Equal(third == road0, road0.gameObject.activeSelf);
    }

    [Fact]
    public void HazardsFollowTheStageAndTheTimerAndItemsRestartIt()
    {
        Stage(0);
        SavesManager.HiscoreA = 10;
        GameManager.itemSpawnTimer = 5;
        // On stage 0 no hazard is laid out, even with the timer at 5.
        Assert.DoesNotContain(Enter(Get<RoadControl>("Road0")).hazards, h => h.activeSelf);

        Stage(1);
        GameManager.itemSpawnTimer = 5;
        RoadControl laid = Enter(Get<RoadControl>("Road0"));
        // On stage 1 the next road gets exactly one hazard, at z 50.
        Assert.Equal(50f, laid.hazards.Single(h => h.activeSelf).transform.position.z);

        Do("wait 0.1");
        GameManager.itemSpawnTimer = 1;
        RoadControl third = Enter(laid);
        // With itemSpawnTimer at 1, the third road gets an item at z 95 instead of a hazard, and
        // the timer is reset to a value from 6 to 11.
        Assert.Equal(95f, third.items.Single(i => i.activeSelf).transform.position.z);
        Assert.DoesNotContain(third.hazards, h => h.activeSelf);
        Assert.InRange(GameManager.itemSpawnTimer, 6, 11);
    }

    [Fact]
    public void ChasingAgentHeadsForThePlayerEverySecond()
    {
        Stage(1);
        // Road1 and Chaser are switched on by name; after a second the agent's destination has the
        // player's z of 70.
        Do("click Road1 SetActive True", "click Chaser SetActive True");
        GameObject.FindGameObjectWithTag("Player").transform.position = new Vector3(3, 0, 70);
        Do("wait 1");
        Assert.Equal(70f, Get<NavMeshAgent>("Chaser").destination.z);
    }

    [Fact]
    public void SeaAndWeatherScroll()
    {
        Stage();
        Do("drive 30", "wait 1");
        Vector2 sea = Get<Renderer>("Sea").material.GetTextureOffset("_MainTex");
        Vector2 blend = Get<Renderer>("Sea").material.GetTextureOffset("_BlendTex");
        // The sea's main texture moves by half of Time.time on x and by half of that on y, the
        // blend texture moves the opposite way, and the weather texture's x offset follows
        // Time.time itself.
        Assert.Equal(Time.time * 0.5f, sea.x, 2);
        Assert.Equal(sea.x / 2, sea.y, 3);
        Assert.Equal((-sea.x, -sea.y), (blend.x, blend.y));
        Assert.Equal(Time.time, Get<Renderer>("Weather").material.GetTextureOffset("_MainTex").x, 2);
    }

    /// <summary>
    /// Builds a template object with an AudioSource and the script under test, to be copied with
    /// Object.Instantiate.
    /// </summary>
    static GameObject Prefab<T>(string name) where T : Component, new()
    {
        var prefab = new GameObject(name, null, true);
        prefab.AddComponent<AudioSource>();
        prefab.AddComponent<T>();
        return prefab;
    }

    [Fact]
    public void EachCoinSoundPlaysHigherUpTo14()
    {
        Stage();
        GameObject sound = Prefab<SetPitch>("CoinSound");
        // Seven copies made one after another: the pitch starts at 0.9, rises by 0.1 per copy and
        // stops at 1.4; rounding to two places hides float drift.
        float[] pitches = Enumerable.Range(0, 7).Select(i => Object.Instantiate(sound, new Vector3(), new Quaternion()).GetComponent<AudioSource>().pitch).ToArray();
        Assert.Equal(new[] { 0.9f, 1f, 1.1f, 1.2f, 1.3f, 1.4f, 1.4f }, pitches.Select(p => (float)System.Math.Round(p, 2)));
    }

    [Fact]
    public void TimedDestroyRemovesTheObjectAfterItsTimer()
    {
        Stage();
        GameObject spark = Prefab<TimedDestroy>("Spark");
        spark.GetComponent<TimedDestroy>().timer = 0.5f;
        // The copy keeps the 0.5 s timer, so it still exists at 0.4 s and is gone by 0.6 s.
        Object.Instantiate(spark, new Vector3(), new Quaternion());
        Do("wait 0.4");
        Assert.True(Shown("Spark"));
        Do("wait 0.2");
        Assert.False(Shown("Spark"));
    }
}
