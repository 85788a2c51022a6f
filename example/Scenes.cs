// The scenes that Unity would load from the build, built in code with only the objects and inspector
// values that the scripts look up or use. Art is left out: no meshes, sounds or textures.
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Every builder runs while SceneManager.loading holds the new scene, so each root made here joins
/// that scene and no script wakes until FinishLoad marks it loaded. Fields set after AddComponent
/// are therefore already in place when Awake runs.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These are registered after Boot, Menu and Loading, so StageA is build index 3 and StageE is
    /// index 7. The same array is also the Loading scene's list of scene names.
    /// </summary>
    public static readonly string[] Stages = { "StageA", "StageB", "StageC", "StageD", "StageE" };

    /// <summary>
    /// 0 Boot, 1 Menu, 2 Loading, then the five stages.
    /// </summary>
    public static void Register()
    {
        SceneManager.AddScene("Boot", Boot);
        SceneManager.AddScene("Menu", Menu);
        // This is a lambda because Loader takes arguments while AddScene wants a parameterless
        // builder. The three strings become the loading tips.
        SceneManager.AddScene("Loading", () => Loader(Stages, "Stay on the road.", "Coins fill up the shop.", "Watch the fuel."));
        // All five stages share one builder, so they differ only in their scene name.
        foreach (string stage in Stages) SceneManager.AddScene(stage, Stage);
    }

    /// <summary>
    /// With a null parent the object is a root. An object made inactive stays inactive after the
    /// load: SetActive(false) here only clears activeSelf, because the scene is not loaded yet.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name, parent?.transform);
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Makes the named object and returns its new component; the object is reached through the
    /// component's gameObject.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new()
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// The index is appended to each name: Row("Coin", 3, g) gives Coin0, Coin1 and Coin2. Unlike
    /// Make, the default here is inactive.
    /// </summary>
    static GameObject[] Row(string name, int count, GameObject parent, bool active = false)
    {
        return Enumerable.Range(0, count).Select(i => Make(name + i, parent, active)).ToArray();
    }

    static void Boot()
    {
        // Roots wake in the order they were made, so SavesManager's Awake runs before the
        // LevelLoader's.
        Add<SavesManager>("SavesManager");
        Loader(new[] { "Menu" }, "Loading...");
    }

    static void Loader(string[] sceneNames, params string[] tips)
    {
        // LoadingText is a separate root object, not a child of the loader.
        var loader = Add<LevelLoader>("LevelLoader");
        loader.sceneNames = sceneNames;
        loader.loadTips = tips;
        loader.loadingText = Add<Text>("LoadingText");
    }

    static void Menu()
    {
        var ui = Make("Canvas");
        var menu = Add<MenuManager>("MenuManager");
        // These are parallel arrays indexed by car: car 2 is Sedan with speed 4, handling 6,
        // acceleration 4 and price 1000. Their length, ten, also sets the number of carousel items
        // and of stage cars.
        menu.carName = new[] { "Compact", "Hatch", "Sedan", "Coupe", "Wagon", "Pickup", "Roadster", "Muscle", "Rally", "Super" };
        menu.carSpeed = new float[] { 3, 4, 4, 5, 5, 6, 7, 8, 8, 10 };
        menu.carHandling = new float[] { 4, 5, 6, 5, 4, 3, 8, 5, 9, 9 };
        menu.carAcceleration = new float[] { 3, 4, 4, 6, 4, 5, 7, 9, 8, 10 };
        menu.carPrice = new float[] { 0, 500, 1000, 2000, 3000, 5000, 8000, 12000, 16000, 25000 };
        // These run parallel by stage, like the car arrays; the first stage, like the first car,
        // costs 0.
        menu.stageName = new[] { "Coast", "Harbour", "Cliffs", "Lighthouse", "Dunes" };
        menu.stagePrice = new float[] { 0, 1000, 2500, 5000, 10000 };
        menu.textCoins = Add<Text>("Coins", ui);
        menu.carsPanel = Make("CarsPanel", ui);
        menu.textCarName = Add<Text>("CarName", menu.carsPanel);
        menu.sliderSpeed = Add<Slider>("Speed", menu.carsPanel);
        menu.sliderHandling = Add<Slider>("Handling", menu.carsPanel);
        menu.sliderAcceleration = Add<Slider>("Acceleration", menu.carsPanel);
        menu.buttonNext = Make("ButtonNext", menu.carsPanel);
        menu.buttonBuy = Make("ButtonBuy", menu.carsPanel);
        // The price text sits under the buy button, so hiding the button hides the price too.
        menu.txtBuyPrice = Add<Text>("CarPrice", menu.buttonBuy);
        // The stages panel starts hidden while the cars panel is shown.
        menu.stagesPanel = Make("StagesPanel", ui, false);
        menu.textStageName = Add<Text>("StageName", menu.stagesPanel);
        menu.hiscoreText = Add<Text>("Hiscore", menu.stagesPanel);
        menu.buttonNextStage = Make("ButtonNextStage", menu.stagesPanel);
        menu.buttonBuyStage = Make("ButtonBuyStage", menu.stagesPanel);
        menu.txtBuyPriceStage = Add<Text>("StagePrice", menu.buttonBuyStage);
        menu.panelNoMoney = Make("PanelNoMoney", ui, false);
        menu.quitPanel = Make("QuitPanel", ui, false);
        // UnlockEffect is a root of its own, not under Canvas, and starts hidden.
        menu.unlockEffect = Make("UnlockEffect", null, false);

        // The settings panel's slider is wired to VolumeSet, as the scene's event would be.
        var settings = Make("PanelSettings", ui, false);
        var volume = Add<Slider>("VolumeSlider", settings);
        var volumeSet = volume.gameObject.AddComponent<VolumeSet>();
        // The listener drops the new value and calls SetBgmVolume with no argument. Slider raises
        // the event only when the clamped value changes, so setting the same value twice calls it
        // only once.
        volume.onValueChanged.AddListener(value => volumeSet.SetBgmVolume());

        // Both carousels share this one camera transform.
        var cam = Make("MenuCamera").transform;
        menu.carsObj = Carousel("Cars", menu.carName.Length, null, Add<Text>("CarsCounter", menu.carsPanel), cam, settings, menu);
        menu.stagesObj = Make("Stages", null, false);
        // The stage carousel sits under the hidden Stages object, so its scripts wake only when
        // that object is shown. isStageSelect is set during the build, before its Awake.
        Carousel("StageCarousel", menu.stageName.Length, menu.stagesObj, Add<Text>("StagesCounter", menu.stagesPanel), cam, settings, menu).GetComponent<SwipeInput>().isStageSelect = true;
        // StageCar0 to StageCar9 are made hidden, under a StageCars object inside Stages.
        menu.stageSelectCars = Row("StageCar", menu.carName.Length, Make("StageCars", menu.stagesObj));
        Add<Purchaser>("Shop");
    }

    // The items are the carousel's children, 10 apart along x.
    static GameObject Carousel(string name, int count, GameObject parent, Text counter, Transform cam, GameObject settings, MenuManager menu)
    {
        var swipe = Add<SwipeInput>(name, parent);
        swipe.cam = cam;
        swipe.textCarsTotal = counter;
        swipe.panelSettings = settings;
        swipe.menuMan = menu;
        // The items start shown, unlike Row's default.
        GameObject[] items = Row(name + "Item", count, swipe.gameObject, true);
        for (int i = 0; i < count; i++) items[i].transform.localPosition = new Vector3(i * 10, 0, 0);
        return swipe.gameObject;
    }

    static void Stage()
    {
        var game = Add<GameManager>("GameplayManager");
        var ui = Make("Canvas");
        game.textScore = Add<Text>("Score", ui);
        game.textCoins = Add<Text>("CoinsText", ui);
        game.sliderFuel = Add<Slider>("Fuel", ui);
        // The fuel bar starts full; its event has no listener here.
        game.sliderFuel.value = 1f;
        game.fuelIcon = Add<Image>("FuelIcon", ui);
        game.magnetUi = Make("Magnet", ui, false);
        game.magnetSlider = Add<Slider>("MagnetSlider", game.magnetUi);
        game.tutorialPanel = Make("TutorialPanel", ui, false);
        game.panelGameover = Make("PanelGameover", ui, false);
        game.textFinalScore = Add<Text>("FinalScore", game.panelGameover);
        game.textAddCoins = Add<Text>("AddCoins", game.panelGameover);
        // The reward button is hidden inside the game-over panel, which is also hidden, so both
        // must be shown before it appears.
        game.rewardButton = Make("RewardButton", game.panelGameover, false);
        game.textRewardVideoCoins = Add<Text>("RewardCoins", game.rewardButton);
        game.screenshotCamera = Make("ScreenshotCamera", null, false);
        game.gameMusic = Add<AudioSource>("Music");
        // The music is already playing from the build, before any script wakes.
        game.gameMusic.Play();
        game.carPosition = Make("CarPosition").transform;
        game.carPosition.position = new Vector3(0, 0.5f, 2);
        game.cars = Enumerable.Range(0, 10).Select(i =>
        {
            // The cars are made as prefabs and stay outside every scene until instantiated. The
            // clone keeps the Player tag and the collider, so FindGameObjectWithTag finds the
            // spawned car, not these.
            var car = new GameObject("Car" + i, null, true) { tag = "Player" };
            car.AddComponent<Collider>();
            return car;
        }).ToArray();
        // Until a target is set, LateUpdate leaves the camera where it is.
        Add<CameraFollow>("CameraFollow").offset = new Vector3(0, 3, -6);

        // The chasing agent wakes when a road shows it, so it is only on roads laid out after the car spawns.
        RoadControl[] roads = { Road(0, true, false), Road(1, false, true), Road(2, false, true) };
        // Each road lists the other two: Road0 gets Road1 and Road2.
        foreach (RoadControl road in roads)
            road.Roads = roads.Where(r => r != road).Select(r => r.gameObject).ToArray();
        Add<Collider>("ScreenshotTrigger").gameObject.AddComponent<ScreenshotTrigger>();
        Add<Renderer>("Sea").gameObject.AddComponent<ScrollingTexture>();
        Add<Renderer>("Weather").gameObject.AddComponent<SCrollingWeather>();
    }

    /// <summary>
    /// Road0 is shown and has no chaser; Road1 and Road2 start hidden and each has one.
    /// </summary>
    static RoadControl Road(int index, bool active, bool chaser)
    {
        var road = Add<Collider>("Road" + index, null, active).gameObject.AddComponent<RoadControl>();
        // The road's end marker sits 50 ahead along z.
        Make("RoadEnd", road.gameObject).transform.localPosition = new Vector3(0, 0, 50);
        road.props = Row("Prop", 2, road.gameObject);
        road.coins = Row("CoinGroup", 2, road.gameObject);
        // Each coin group holds Coin0 to Coin2, all hidden.
        foreach (GameObject group in road.coins) Row("Coin", 3, group);
        road.hazards = Row("Hazard", 2, road.gameObject);
        road.items = Row("Item", 2, road.gameObject);
        if (chaser)
        {
            // The second hazard becomes the chaser and stays hidden, like the rest of its row.
            road.hazards[1].name = "Chaser";
            road.hazards[1].AddComponent<NavMeshAgent>();
            road.hazards[1].AddComponent<RoadAgentFollower>();
        }
        return road;
    }
}
