/*
 * Runs a single driving session. Start resets the static run state, spawns the selected car and
 * starts the score ticker; after a 3-second delay the run begins. From then on, Update turns
 * accumulated distance into score, drains fuel while moving, and runs down the magnet timer. When
 * fuel runs out, or crashed is set by other scripts, the run ends. GameOver saves the stage
 * hiscore and coin total through SecurePlayerPrefs, shows the results panel and lets Update count
 * the earned coins up on screen. A finished rewarded video then grants a bonus on top.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Monetization;
using SecPlayerPrefs;



public class GameManager : MonoBehaviour {
	/// <summary>
	/// Static run state is shared with other scripts and survives a scene reload, which is why
	/// Start resets each of these fields before every run.
	/// </summary>
	public static float Fuel = 100.0f;
	public GameObject rewardButton;
	bool sawRewardVideo;
	public CameraFollow mainCam;
	public static int Coins;
	public static int Score;
    /// <summary>
    /// Bonus granted by a finished rewarded video; GameOver sets it to twice the run's coins,
    /// clamped to the range 10 to 1000.
    /// </summary>
    private int RewardVideoCoins;
	public Text textScore;
	public AudioSource gameMusic;
    public Slider sliderFuel;
    public Image fuelIcon;
    bool blinkFuelIcon;
    IEnumerator blinkFuel;
    public Text textCoins;
    public Text textAddCoins;
    /// <summary>
    /// Animated counter that climbs from 0 to Coins after game over; coinsBefore holds the saved
    /// total before this run's coins were added, so the panel can show the old total plus the part
    /// counted so far.
    /// </summary>
    float tmpAddCoins;
    int coinsBefore;
    bool countCoins;
    public static bool started;
    public static bool crashed;
    public static float carSpeed;
    public GameObject panelGameover;
    public Text textFinalScore;
    public Text textRewardVideoCoins;
    public GameObject screenshotCamera;
    public Slider magnetSlider;
    public GameObject magnetUi;
    public static float Magnetize;
    public GameObject tutorialPanel;
    public GameObject []cars;
    public Transform carPosition;
    /// <summary>
    /// tmpscore is the fractional distance score built up by OutputTime; tmpHiScore is the stage
    /// hiscore shown on the results panel.
    /// </summary>
    float tmpscore; int tmpHiScore;
    /// <summary>
    /// Update lowers this back toward 0.8 at 0.5 per second whenever it sits above that value.
    /// </summary>
    public static float coinPitch = 0.8f;
    public static int itemSpawnTimer = 10;
    public int overideCarTest;
    public string placementId = "rewardedVideo";
    public string placementSimpleId = "video";
    /// <summary>
    /// The 0.25 s OutputTime repeat and the StartGame delay both begin immediately, but OutputTime
    /// adds nothing until carSpeed exceeds 5.
    /// </summary>
    void Start () {
        mainCam = GameObject.Find("CameraFollow").GetComponent<CameraFollow>();
        
		Score = 0;
		Coins = 0;
        Fuel = 100.0f;
        Magnetize = 0;
        carSpeed = 0;
        started = false;
        crashed = false;
        coinPitch = 0.8f;
        // The integer overload of Random.Range excludes its upper bound, so this yields 5 to 9.
        itemSpawnTimer = Random.Range(5, 10);
        InvokeRepeating("OutputTime", 1.0f, 0.25f);
        StartCoroutine(StartGame());
        // SavesManager.SelectedCar indexes cars and must be within the array; the camera is
        // pointed at the spawned instance, not at the prefab.
        GameObject tmpCar = Instantiate(cars[SavesManager.SelectedCar], carPosition.position, carPosition.rotation);
        mainCam.target = tmpCar.transform;
        // The tutorial is shown whenever the stage-0 hiscore is under 50, whichever stage is
        // selected.
        if (SavesManager.HiscoreA < 50)
        {
            tutorialPanel.SetActive(true);
        }
    }




    IEnumerator StartGame()
    {
        // Update skips all run logic until started is set after this delay.
        yield return new WaitForSeconds(3f);
        started = true;
        StartCoroutine("TakeScreenshot");
    }

    IEnumerator TakeScreenshot()
    {


        // The screenshot camera stays enabled for 0.3 s right after the run starts.
        screenshotCamera.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        screenshotCamera.SetActive(false);
    }


    /// <summary>
    /// Runs four times per second. At carSpeed 50 each call adds 1, so score grows by 4 per second;
    /// at speeds of 5 or less it adds nothing.
    /// </summary>
    void OutputTime()
	{
        if (carSpeed > 5)
        {
            tmpscore += Mathf.Abs((carSpeed/50));
        }


    }





// Update is called once per frame
void Update () {

        if (started)
        {
            // Score is the floor of tmpscore, padded to six digits; for example, 42.7 is shown as
            // 000042.
            Score = (int)Mathf.Floor(tmpscore);

            textScore.text = Score.ToString("000000");
            textCoins.text = "" + Coins;

            if (coinPitch > 0.8f)
            {
                coinPitch -= Time.deltaTime / 2;
            }


            // Fuel drains 1 unit per second only while carSpeed exceeds 4, so 100 fuel lasts 100
            // seconds of driving; the slider shows the 0 to 1 fraction.
            if (Fuel > 0 )
            {
                if (carSpeed > 4)
                {
                    Fuel -= 1.0f * Time.deltaTime;
                    sliderFuel.value = Fuel / 100.0f;
                }

                // Below 20 fuel the blink coroutine is started once, guarded by blinkFuelIcon. At
                // 20 or above it is stopped and the icon is forced visible, so it is not left
                // hidden mid-blink.
                if (Fuel < 20)
                {
                    if (!blinkFuelIcon)
                    {
                        blinkFuelIcon = true;
                        blinkFuel = BlinkFuel();
                        StartCoroutine(blinkFuel);
                    }
                }
                else
                {
                    if (blinkFuelIcon)
                    {
                        blinkFuelIcon = false;
                        StopCoroutine(blinkFuel);
                        fuelIcon.enabled = true;
                    }
                }

                // Magnet time drains 5 per second, so a value of 100 lasts 20 seconds. At zero or
                // below it is clamped to 0 and the bar is hidden. This only runs while fuel
                // remains.
                if (Magnetize > 0)
                {
                    Magnetize -= 5f * Time.deltaTime;
                    magnetUi.SetActive(true);
                    magnetSlider.value = Magnetize / 100.0f;
                }
                else
                {
                    magnetUi.SetActive(false);
                    Magnetize = 0;
                }

            }
            else
            {
                // Empty fuel ends the run the same way a crash does, by setting crashed.
                if (!crashed)
                {
                    crashed = true;
                    Fuel = 0;
                }
            }
            

            // started is cleared before GameOver is started, so this block runs only once per run.
            if (crashed)
            {
                started = false;
                StartCoroutine("GameOver");
            }
        }


        // Once GameOver sets countCoins, the earned coins count up at Coins per second of game
        // time, so any amount takes about one second. For example, 30 coins adds 0.5 per frame at
        // 60 fps. With 0 coins the second branch applies at once.
        if (crashed && countCoins)
        {
            if (tmpAddCoins < Coins)
            {
                tmpAddCoins += Time.deltaTime*Coins;
                textAddCoins.text = "+" + Mathf.Floor(Coins - tmpAddCoins);
                textFinalScore.text = Score  + "\n" + tmpHiScore + "\n" + (coinsBefore + Mathf.Floor(tmpAddCoins));
            }

            // Snaps the counter to the exact amount and shows the saved total, which already
            // includes this run's coins.
            if (tmpAddCoins >= Coins)
            {
                textAddCoins.text = "";
                tmpAddCoins = Coins;
                textFinalScore.text = Score + "\n" + tmpHiScore + "\n" + SavesManager.Coins;
            }
        }
    }



	/// <summary>
	/// Stops the music and updates the selected stage's hiscore only when it was beaten. A
	/// SelectedStage outside 0 to 4 matches no case, so no hiscore is saved and tmpHiScore keeps
	/// its current value.
	/// </summary>
	IEnumerator GameOver()
	{
		gameMusic.Stop();
        
        //HiScore Saving
        switch(SavesManager.SelectedStage)
        {
            case 0:
                if(Score > SavesManager.HiscoreA)
                {
                    SavesManager.HiscoreA = Score;
                    SecPlayerPrefs.SecurePlayerPrefs.SetInt("DEDUJQ", SavesManager.HiscoreA);
                }
                tmpHiScore = SavesManager.HiscoreA;
                break;
            case 1:
                if (Score > SavesManager.HiscoreB)
                {
                    SavesManager.HiscoreB = Score;
                    SecPlayerPrefs.SecurePlayerPrefs.SetInt("IMEFJG", SavesManager.HiscoreB);
                }
                tmpHiScore = SavesManager.HiscoreB;
                break;
            case 2:
                if (Score > SavesManager.HiscoreC)
                {
                    SavesManager.HiscoreC = Score;
                    SecPlayerPrefs.SecurePlayerPrefs.SetInt("IMTSJU", SavesManager.HiscoreC);
                }
                tmpHiScore = SavesManager.HiscoreC;
                break;
            case 3:
                if (Score > SavesManager.HiscoreD)
                {
                    SavesManager.HiscoreD = Score;
                    SecPlayerPrefs.SecurePlayerPrefs.SetInt("IVSTGR", SavesManager.HiscoreD);
                }
                tmpHiScore = SavesManager.HiscoreD;
                break;
            case 4:
                if (Score > SavesManager.HiscoreE)
                {
                    SavesManager.HiscoreE = Score;
                    SecPlayerPrefs.SecurePlayerPrefs.SetInt("ACVRFR", SavesManager.HiscoreE);
                }
                tmpHiScore = SavesManager.HiscoreE;
                break;
        }
        
        // The previous total is captured before adding, so the count-up in Update can start from
        // it.
        coinsBefore = SavesManager.Coins;
		SavesManager.Coins += Coins;
        SecPlayerPrefs.SecurePlayerPrefs.SetInt("NTBBDR", SavesManager.Coins);
        textFinalScore.text = Score + "\n" + (tmpHiScore) + "\n" + (coinsBefore);
        textAddCoins.text = "+" + Coins;
        // The bonus is double the coins, clamped: 3 coins gives 10, 200 gives 400, and 700 gives
        // 1000.
        RewardVideoCoins = Coins * 2;
        if (RewardVideoCoins > 1000)
        {
            RewardVideoCoins = 1000;
        }
        if (RewardVideoCoins < 10)
        {
            RewardVideoCoins = 10;
        }
        textRewardVideoCoins.text = "+" + (RewardVideoCoins);
        // The reward button appears only if the rewarded placement is ready at this moment; it is
        // not rechecked later.
        if (Monetization.IsReady(placementId))
        {
            rewardButton.SetActive(true);
        }

        // The panel appears 2 s after the run ends and counting starts 1 s later, both in scaled
        // time.
        yield return new WaitForSeconds(2f);
        panelGameover.SetActive(true);
        yield return new WaitForSeconds(1f);
        countCoins = true;

    }








    /// <summary>
    /// Mutes all audio through AudioListener and freezes scaled time, which also stalls the
    /// WaitForSeconds coroutines and the deltaTime-based drains.
    /// </summary>
    public void Pause()
    {
        AudioListener.volume = 0;
        Time.timeScale = 0f;
    }

    public void Resume()
    {
        // Restores the saved music volume rather than full volume.
        Time.timeScale = 1f;
        AudioListener.volume = SavesManager.bgmVolume;
    }





    /// <summary>
    /// The time scale is reset before loading, so the next scene does not start frozen. If no
    /// reward video was finished this run, ShowAdWhenReady is started before the load.
    /// </summary>
    public void Quit()
    {
        Time.timeScale = 1f;
        if (!sawRewardVideo)
        {
            StartCoroutine(ShowAdWhenReady());
        }
        SceneManager.LoadScene(1);
    }






    public void Restart()
    {
        // Unpauses and sets full volume, then reloads the active scene by name so Start resets the
        // run.
        Time.timeScale = 1f;
        AudioListener.volume = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

  



    public void SaveScreenshot()
    {
        Debug.Log(Application.persistentDataPath);
        // The file name carries a yyMMddHHmmss timestamp, so each capture gets its own name; the
        // data path is logged first.
        ScreenCapture.CaptureScreenshot("SeasideDriving_" + System.DateTime.Now.ToString("yyMMddHHmmss") + ".png");
    }





    /// <summary>
    /// Hides the icon for 0.4 s, then shows it for 0.4 s, repeating until Update stops the
    /// coroutine.
    /// </summary>
    public IEnumerator BlinkFuel()
    {
        while (true)
        {
            if (blinkFuelIcon){fuelIcon.enabled = false; }
            else{StopCoroutine(BlinkFuel());yield return null;}
            yield return new WaitForSeconds(0.4f);
            fuelIcon.enabled = true;
            yield return new WaitForSeconds(0.4f);
        }
    }





    /// <summary>
    /// Polls every 0.25 s until the plain video placement is ready, then shows it if its content is
    /// a ShowAdPlacementContent.
    /// </summary>
    IEnumerator ShowAdWhenReady()
    {
        while (!Monetization.IsReady(placementSimpleId))
            yield return new WaitForSeconds(0.25f);

        ShowAdPlacementContent ad = Monetization.GetPlacementContent(placementSimpleId) as ShowAdPlacementContent;

        if (ad != null)
        {
            ad.Show();
        }
    }
    /// <summary>
    /// Plays the rewarded placement, with HandleShowResult as the finish callback.
    /// </summary>
    public void ShowAd()
    {
        ShowAdCallbacks options = new ShowAdCallbacks();
        options.finishCallback = HandleShowResult;
        ShowAdPlacementContent ad = Monetization.GetPlacementContent(placementId) as ShowAdPlacementContent;
        ad.Show(options);
    }



    /// <summary>
    /// Only a Finished result grants RewardVideoCoins, persists the new total, refreshes the panel
    /// and hides the reward button. sawRewardVideo also stops Quit from starting another ad.
    /// Skipped and Failed results only log.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            // Reward the player
            SavesManager.Coins += RewardVideoCoins; 
            SecPlayerPrefs.SecurePlayerPrefs.SetInt("NTBBDR", SavesManager.Coins);
            textFinalScore.text = Score + "\n" + (tmpHiScore) + "\n" + (SavesManager.Coins);
            sawRewardVideo = true;
            rewardButton.SetActive(false);


        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("The player skipped the video - DO NOT REWARD!");

        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }
    }    
}
