/*
 * Holds the game's saved settings and progress in static fields that other scripts read and write
 * directly: RoadControl checks SelectedStage and HiscoreA, and VolumeSet uses bgmVolume. On Start
 * it initializes Unity Monetization. It then either loads every stored field from
 * SecurePlayerPrefs or, when no save exists yet, resets the fields and writes their default
 * values. Each field is paired with one fixed key, and LoadSave and SaveFirstTime must use the
 * same key for a field, or a value that is written would never be read back.
 */
using UnityEngine;
using SecPlayerPrefs;

public class SavesManager : MonoBehaviour
{
    private string gameId = "YOUR_GAME_ID";

    /// <summary>
    /// VolumeSet copies this into AudioListener.volume, where 1 means full volume.
    /// </summary>
    public static float bgmVolume = 1f;

    public static int Coins;
    public static int Hiscore;
    public static int HiscoreA;

    public static int HiscoreB;
    public static int HiscoreC;
    public static int HiscoreD;
    public static int HiscoreE;

    public static int SelectedCar;
    public static int SelectedStage;

    public static int CarB;
    public static int CarC;
    public static int CarD;
    public static int CarE;
    public static int CarF;
    public static int CarG;
    public static int CarH;
    public static int CarI;
    public static int CarJ;

    public static int StageB;
    public static int StageC;
    public static int StageD; 
    public static int StageE;

    public static int cameraMode;

    void Start()
    {
        bool testMode = false;
        // With testMode false, the Monetization service is asked for live ads rather than test
        // ads.
        UnityEngine.Monetization.Monetization.Initialize (gameId, testMode);

     // The coin key alone stands for the whole save: if it exists, every field is loaded; if not,
     // defaults are written for every key.
     if(SecurePlayerPrefs.HasKey("NTBBDR"))
     {
        LoadSave();
     }

     else
     {
         SaveFirstTime();
     }

    }

    /// <summary>
    /// Reads each stored field back into its static. SelectedStage has no key here or in
    /// SaveFirstTime, so it keeps its in-memory value.
    /// </summary>
    void LoadSave()
    {
        bgmVolume = SecurePlayerPrefs.GetFloat("BGMVOL");
        cameraMode = SecurePlayerPrefs.GetInt("CAMODE");
        Coins = SecurePlayerPrefs.GetInt("NTBBDR");
        Hiscore = SecurePlayerPrefs.GetInt("IMSUJG");
        HiscoreA = SecurePlayerPrefs.GetInt("DEDUJQ");
        HiscoreB = SecurePlayerPrefs.GetInt("IMEFJG");
        HiscoreC = SecurePlayerPrefs.GetInt("IMTSJU");
        HiscoreD = SecurePlayerPrefs.GetInt("IVSTGR");
        HiscoreE = SecurePlayerPrefs.GetInt("ACVRFR");
        SelectedCar = SecurePlayerPrefs.GetInt("SDOVRD");
        CarB = SecurePlayerPrefs.GetInt("PDVSHN");
        CarC = SecurePlayerPrefs.GetInt("KSDNVB");
        CarD = SecurePlayerPrefs.GetInt("KIDNVU");
        CarE = SecurePlayerPrefs.GetInt("ALIVRU");
        CarF = SecurePlayerPrefs.GetInt("QMVCFF");
        CarG = SecurePlayerPrefs.GetInt("SOFVUJ");
        CarH = SecurePlayerPrefs.GetInt("KSIVFE");
        CarI = SecurePlayerPrefs.GetInt("ASDIVF");
        CarJ = SecurePlayerPrefs.GetInt("EWGBDS");
        StageB = SecurePlayerPrefs.GetInt("KMASDI");
        StageC = SecurePlayerPrefs.GetInt("GGRVTU");
        StageD = SecurePlayerPrefs.GetInt("RBYHYA");
        StageE = SecurePlayerPrefs.GetInt("VFIKPO");
    }

    /// <summary>
    /// Resets the statics to their starting values and stores them. This also creates the coin key,
    /// so later launches take the LoadSave path.
    /// </summary>
    void SaveFirstTime()
    {
      //reset prefs
bgmVolume = 1f;
cameraMode = 0;
Coins = 0;
Hiscore = 0;
HiscoreA = 0;
 HiscoreB = 0;
 HiscoreC = 0;
 HiscoreD = 0;
 HiscoreE = 0;
 SelectedCar = 0;
 SelectedStage = 0;
 CarB = 0;
 CarC = 0;
 CarD = 0;
 CarE = 0;
 CarF = 0;
 CarG = 0;
 CarH = 0;
 CarI = 0;
 CarJ = 0;
 StageB = 0;
 StageC = 0;
 StageD = 0;
 StageE = 0;

        // The writes come after the resets, so each key stores the default just assigned, for
        // example 1 for volume and 0 for coins.
        SecurePlayerPrefs.SetFloat("BGMVOL", bgmVolume);
        SecurePlayerPrefs.SetInt("CAMODE", cameraMode);
        SecurePlayerPrefs.SetInt("NTBBDR", Coins);
        SecurePlayerPrefs.SetInt("IMSUJG", Hiscore);
        SecurePlayerPrefs.SetInt("DEDUJQ", HiscoreA);
        SecurePlayerPrefs.SetInt("IMEFJG", HiscoreB);
        SecurePlayerPrefs.SetInt("IMTSJU", HiscoreC);
        SecurePlayerPrefs.SetInt("IVSTGR", HiscoreD);
        SecurePlayerPrefs.SetInt("ACVRFR", HiscoreE);
        SecurePlayerPrefs.SetInt("SDOVRD", SelectedCar);
        SecurePlayerPrefs.SetInt("PDVSHN", CarB);
        SecurePlayerPrefs.SetInt("KSDNVB", CarC);
        SecurePlayerPrefs.SetInt("KIDNVU", CarD);
        SecurePlayerPrefs.SetInt("ALIVRU", CarE);
        SecurePlayerPrefs.SetInt("QMVCFF", CarF);
        SecurePlayerPrefs.SetInt("SOFVUJ", CarG);
        SecurePlayerPrefs.SetInt("KSIVFE", CarH);
        SecurePlayerPrefs.SetInt("ASDIVF", CarI);
        SecurePlayerPrefs.SetInt("EWGBDS", CarJ);
        SecurePlayerPrefs.SetInt("KMASDI", StageB);
        SecurePlayerPrefs.SetInt("GGRVTU", StageC);
        SecurePlayerPrefs.SetInt("RBYHYA", StageD);
        SecurePlayerPrefs.SetInt("VFIKPO", StageE); 
    }

 
}
