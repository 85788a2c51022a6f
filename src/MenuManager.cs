/*
 * Drives the car and stage select menus. Start loads the saved car and stage. Each Update
 * refreshes the coin, name and hiscore texts, eases the three stat sliders toward the selected
 * car's values, reads the unlock flags from SavesManager and switches between Buy and Next
 * buttons. BuyCar and BuyStage deduct the price, then set and persist the unlock flag and the coin
 * total. ChangeScene writes the chosen car and stage back to SavesManager before loading, so later
 * scenes read them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SecPlayerPrefs;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Indexes the per-car arrays (carName, carSpeed, carHandling, carAcceleration, carPrice,
    /// stageSelectCars), so each array must cover every selectable index.
    /// </summary>
    public static int selectedCar = 0;
    public static int selectedStage;
    public Text textCoins, textCarName, textStageName;
    public Slider sliderSpeed, sliderHandling, sliderAcceleration;
    public GameObject unlockEffect;
    public GameObject panelNoMoney;
    public GameObject buttonNext, buttonBuy, buttonNextStage, buttonBuyStage;
    public Text txtBuyPrice, txtBuyPriceStage;
    public string[] carName;
    public float[] carSpeed, carHandling, carAcceleration, carPrice, stagePrice;
    public string[] stageName;
    public GameObject[] stageSelectCars;
    public Text hiscoreText;
    /// <summary>
    /// SmoothDamp velocity state for each slider; it must persist between frames, which is why
    /// these are fields.
    /// </summary>
    float speedVelocity = 0.0f;
    float handlingVelocity, accelerationVelocity;
    /// <summary>
    /// 0 means locked. Update sets these flags each frame; car 0 and stage 0 are always unlocked.
    /// </summary>
    int carIsUnlocked;
    int stageIsUnlocked;
    public GameObject stagesObj, carsObj;
    public GameObject stagesPanel, carsPanel;
    public GameObject quitPanel;

    // The time it takes to reach the target.
    float smoothTime = 0.01f;

    void Awake()
    {
        // Set in Awake so that the frame cap and saved volume apply before any Start runs.
        Application.targetFrameRate = 60;
        AudioListener.volume = SavesManager.bgmVolume;
    }

    void Start()
    {
        // The car index comes from secure prefs, while the stage comes from SavesManager's
        // in-memory value.
        selectedCar = SecPlayerPrefs.SecurePlayerPrefs.GetInt("SDOVRD");
        selectedStage = SavesManager.SelectedStage;
        CheckUnlocked();
    }

    /// <summary>
    /// Only the car is persisted here; the stage is written to SavesManager alone.
    /// </summary>
    public void ChangeScene(string sceneName)
    {
        SavesManager.SelectedCar = selectedCar;
        SecPlayerPrefs.SecurePlayerPrefs.SetInt("SDOVRD", selectedCar);
        SavesManager.SelectedStage = selectedStage;
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// Swaps the car view for the stage view and shows the preview car for selectedCar.
    /// BackFromStages hides that same preview, so selectedCar must not change in between.
    /// </summary>
    public void SelectCar()
    {
      

        carsObj.SetActive(false);
        carsPanel.SetActive(false);

        stagesObj.SetActive(true);
        stagesPanel.SetActive(true);

        stageSelectCars[selectedCar].SetActive(true);
    }
    public void BackFromStages()
    {
        stageSelectCars[selectedCar].SetActive(false);
        stagesObj.SetActive(false);
        stagesPanel.SetActive(false);

        carsObj.SetActive(true);
        carsPanel.SetActive(true);
    }

    public void Update()
    {
        textCoins.text = "" + SavesManager.Coins;
        textCarName.text = carName[selectedCar];
        textStageName.text = stageName[selectedStage];
        // A smoothTime of 0.01 makes the sliders settle within a few frames. Stats are out of 10,
        // so a speed of 7 gives a slider value of 0.7.
        sliderSpeed.value = Mathf.SmoothDamp(sliderSpeed.value, (carSpeed[selectedCar] / 10), ref speedVelocity, smoothTime);
        sliderHandling.value = Mathf.SmoothDamp(sliderHandling.value, (carHandling[selectedCar] / 10), ref handlingVelocity, smoothTime);
        sliderAcceleration.value = Mathf.SmoothDamp(sliderAcceleration.value, (carAcceleration[selectedCar] / 10), ref accelerationVelocity, smoothTime);

        // An index outside 0 to 9 matches no case and keeps the previous flag.
        switch (selectedCar)
        {
            case 0:
                carIsUnlocked = 1;
                break;
            case 1:
                carIsUnlocked = SavesManager.CarB;
                break;
            case 2:
                carIsUnlocked = SavesManager.CarC;
                break;
            case 3:
                carIsUnlocked = SavesManager.CarD;
                break;
            case 4:
                carIsUnlocked = SavesManager.CarE;
                break;
            case 5:
                carIsUnlocked = SavesManager.CarF;
                break;
            case 6:
                carIsUnlocked = SavesManager.CarG;
                break;
            case 7:
                carIsUnlocked = SavesManager.CarH;
                break;
            case 8:
                carIsUnlocked = SavesManager.CarI;
                break;
            case 9:
                carIsUnlocked = SavesManager.CarJ;
                break;

        }

        // Selects both the unlock flag and the hiscore shown for the current stage.
        switch (selectedStage)
        {
            case 0:
                stageIsUnlocked = 1;
                hiscoreText.text = "" + SavesManager.HiscoreA; ;
                break;
            case 1:
                stageIsUnlocked = SavesManager.StageB;
                hiscoreText.text = "" + SavesManager.HiscoreB;
                break;
            case 2:
                stageIsUnlocked = SavesManager.StageC;
                hiscoreText.text = "" + SavesManager.HiscoreC;
                break;
            case 3:
                stageIsUnlocked = SavesManager.StageD;
                hiscoreText.text = "" + SavesManager.HiscoreD;
                break;
            case 4:
                stageIsUnlocked = SavesManager.StageE;
                hiscoreText.text = "" + SavesManager.HiscoreE;
                break;
        }

        // Runs every frame, so the buttons follow unlocks from purchases right away.
        CheckUnlocked();

        // GetKey is true on every frame the key is held; closing the app needs ConfirmQuit.
        if (Input.GetKey("escape"))
        {
            quitPanel.SetActive(true);
        }
    }

    public void ConfirmQuit()
    {
        Application.Quit();
    }

    /// <summary>
    /// A locked item shows its price and Buy button and hides Next; an unlocked one shows only
    /// Next.
    /// </summary>
    void CheckUnlocked()
    {
        if (carIsUnlocked == 0)
        {
            txtBuyPrice.text = "" + carPrice[selectedCar];
            buttonBuy.SetActive(true);
            buttonNext.SetActive(false);
        }
        else
        {
            buttonBuy.SetActive(false);
            buttonNext.SetActive(true);
        }

        if (stageIsUnlocked == 0)
        {
            txtBuyPriceStage.text = "" + stagePrice[selectedStage];
            buttonBuyStage.SetActive(true);
            buttonNextStage.SetActive(false);
        }
        else
        {
            buttonBuyStage.SetActive(false);
            buttonNextStage.SetActive(true);
        }
    }

    public void BuyCar()
    {
       
       
        // The price is compared as a float and cast to int when deducted. A price of 99.5 needs
        // 99.5 coins but deducts 99.
        if (SavesManager.Coins >= carPrice[selectedCar])
        {
            // Car 0 has no case, since it is always unlocked and its Buy button never shows.
            switch (selectedCar)
            {
                case 1:
                    SavesManager.CarB = 1;
                    SecPlayerPrefs.SecurePlayerPrefs.SetInt("PDVSHN", 1);
                    break;
                case 2:
                    SavesManager.CarC = 1;
                    SecPlayerPrefs.SecurePlayerPrefs.SetInt("KSDNVB", 1);
                    break;
                case 3:
                    SavesManager.CarD = 1;
                    SecPlayerPrefs.SecurePlayerPrefs.SetInt("KIDNVU", 1);
                    break;
                case 4:
                    SavesManager.CarE = 1;
                    SecPlayerPrefs.SecurePlayerPrefs.SetInt("ALIVRU", 1);
                    break;
                case 5:
                    SavesManager.CarF = 1;
                    SecPlayerPrefs.SecurePlayerPrefs.SetInt("QMVCFF", 1);
                    break;
                case 6:
                    SavesManager.CarG = 1;
                    SecPlayerPrefs.SecurePlayerPrefs.SetInt("SOFVUJ", 1);
                    break;
                case 7:
                    SavesManager.CarH = 1;
                    SecPlayerPrefs.SecurePlayerPrefs.SetInt("KSIVFE", 1);
                    break;
                case 8:
                    SavesManager.CarI = 1;
                    SecPlayerPrefs.SecurePlayerPrefs.SetInt("ASDIVF", 1);
                    break;
                case 9:
                    SavesManager.CarJ = 1;
                    SecPlayerPrefs.SecurePlayerPrefs.SetInt("EWGBDS", 1);
                    break;
            }
            // The coin total is persisted after the unlock flag, and CheckUnlocked then swaps the
            // buttons.
            SavesManager.Coins -= (int)carPrice[selectedCar];
            SecPlayerPrefs.SecurePlayerPrefs.SetInt("NTBBDR", SavesManager.Coins);
            CheckUnlocked();
            StartCoroutine(UnlockEffect());
        }
        else
        {
            panelNoMoney.SetActive(true);
        }
    }
    /// <summary>
    /// Follows the BuyCar pattern for stages 1 to 4; stage 0 is always unlocked.
    /// </summary>
    public void BuyStage()
    {
       
        if (SavesManager.Coins >= stagePrice[selectedStage])
        {
            switch (selectedStage)
            {
                case 1:
                    SavesManager.StageB = 1;
                    SecPlayerPrefs.SecurePlayerPrefs.SetInt("KMASDI", 1);
                    break;
                case 2:
                    SavesManager.StageC = 1;
                    SecPlayerPrefs.SecurePlayerPrefs.SetInt("GGRVTU", 1);
                    break;
                case 3:
                    SavesManager.StageD = 1;
                    SecPlayerPrefs.SecurePlayerPrefs.SetInt("RBYHYA", 1);
                    break;
                case 4:
                    SavesManager.StageE = 1;
                    SecPlayerPrefs.SecurePlayerPrefs.SetInt("VFIKPO", 1);
                    break;
            }
            SavesManager.Coins -= (int)stagePrice[selectedStage];
            SecPlayerPrefs.SecurePlayerPrefs.SetInt("NTBBDR", SavesManager.Coins);
            CheckUnlocked();
            StartCoroutine(UnlockEffect());
        }
        else
        {
            panelNoMoney.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the unlock effect for one second of scaled time.
    /// </summary>
    IEnumerator UnlockEffect()
    {
        unlockEffect.SetActive(true);
        yield return new WaitForSeconds(1f);
        unlockEffect.SetActive(false);
    }

    public void AddCash()
    {
        // Replaces the coin total with a random value from 1530 to 99527; the upper bound is
        // exclusive.
        SavesManager.Coins = Random.Range(1530, 99528);
    }

    /// <summary>
    /// Wipes every secure pref and reloads build index 0.
    /// </summary>
    public void ResetData()
    {
        SecPlayerPrefs.SecurePlayerPrefs.DeleteAll();
        SceneManager.LoadScene(0);
    }

    public void OpenUrl(string link)
    {
        // Hands the link to the platform's URL handler.
        Application.OpenURL("" + link);
    }
}
