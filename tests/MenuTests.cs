/*
 * Checks the menus and the scene flow: the splash screen and camera-mode buttons, the colour and
 * panel helpers, the mobile page swipe with its arrows, both loading scenes and the Escape pause.
 * Touches are fed by setting Input.touches before each pointer handler is called. Host time is
 * then advanced so that fades, snaps and loads can finish before the checks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest {
    /// <summary>
    /// State hashes are compared with the Animator's current state to tell which page or transition
    /// is playing.
    /// </summary>
    static readonly int Page1 = Animator.StringToHash("Page1"), Page1To2 = Animator.StringToHash("Page1->Page2");
    /// <summary>
    /// A single pointer event serves every handler call; the finger's height comes from
    /// Input.touches.
    /// </summary>
    readonly PointerEventData finger = new PointerEventData();

    static SwipeArrow Arrow() {
        SwipeArrow arrow = Add<SwipeArrow>("arrow");
        arrow.arrowImage = arrow.gameObject.AddComponent<Image>();
        return arrow;
    }

    /// <summary>The mobile menu on page 1, its Animator carrying the state machine behaviour.</summary>
    static GUISwipe Menu(out DinoTrekMobileGUIManager manager) {
        // A screen 1000 high makes pixel drags easy to read as fractions; for example, 600 px is
        // 0.6 of the screen.
        Screen.height = 1000;
        Animator pages = Add<Animator>("pages");
        pages.AddBehaviour(new DinoTrekGUIStateMachineBehaviour());
        pages.Play("Page1");
        GUISwipe swipe = pages.gameObject.AddComponent<GUISwipe>();
        swipe.animatorRef = pages;
        swipe.parameterName = "Transition";
        // A linear curve from 0 to 1 and a 0.25 s snap; the tests wait 0.4 s so the snap is over.
        swipe.nextStateTransitionCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        swipe.snapSeconds = 0.25f;
        manager = Add<DinoTrekMobileGUIManager>("menu");
        manager.swipeDetection = swipe;
        manager.swipeUp1 = Arrow();
        manager.swipeDown2 = Arrow();
        manager.swipeUp2 = Arrow();
        manager.swipeDown3 = Arrow();
        return swipe;
    }

    /// <summary>
    /// Replaces all touches with one finger at x 0 and the given height.
    /// </summary>
    static void Touch(float y) {
        Input.touches = new[] { new Touch { position = new Vector2(0, y) } };
    }

    /// <summary>Puts a finger down at the first height, drags it through the others and lifts it.</summary>
    void Swipe(GUISwipe swipe, float down, params float[] path) {
        // The first height is where the finger goes down, the next is where the drag begins, and
        // each later height is one drag step.
        Touch(down);
        swipe.OnInitializePotentialDrag(finger);
        Touch(path[0]);
        swipe.OnBeginDrag(finger);
        for (int i = 1; i < path.Length; i++) {
            Touch(path[i]);
            swipe.OnDrag(finger);
        }
        swipe.OnPointerUp(finger);
        // Clearing the touches and running 0.4 s, longer than the 0.25 s snap, lets the page
        // settle before the asserts.
        Input.touches = new Touch[0];
        Host.Run(0.4f);
    }

    /// <summary>
    /// The splash image is half faded at 0.5 s and hidden by 1.1 s. The VR button selects Cardboard
    /// and loads MainMenu a frame later, since a level loads at frame end. The full-screen button
    /// selects Swipe.
    /// </summary>
    [Fact]
    public void J16_StartScreenAndMenus() {
        GameObject start = Inactive("start");
        StartGUIManager splash = start.AddComponent<StartGUIManager>();
        splash.splashScreenImage = Add<Image>("splash");
        start.SetActive(true);
        Host.Run(0.5f);
        Assert.Equal(0.5f, splash.splashScreenImage.color.a, 1);
        Host.Run(0.6f);
        Assert.False(splash.splashScreenImage.gameObject.activeSelf);
        splash.OnVRButtonClicked();
        Host.Frame();
        Assert.Equal(CameraModeManager.CameraMode.Cardboard, CameraModeManager.cameraMode);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        splash.OnFullScreenButtonClicked();
        Host.Frame();
        Assert.Equal(CameraModeManager.CameraMode.Swipe, CameraModeManager.cameraMode);

        GUIBehaviours gui = Add<GUIBehaviours>("gui");
        gui.imageToAffect = Add<Image>();
        gui.colorsToUse = new[] { Color.white, Color.red };
        gui.SetToFullscreenMode(true);
        Assert.Equal(CameraModeManager.CameraMode.Cardboard, CameraModeManager.cameraMode);
        // SetColor(1) shows red and returns to the first colour, white, within 0.3 s;
        // MaterialBehaviours is expected to do the same.
        gui.SetColor(1);
        Assert.Equal(Color.red, gui.imageToAffect.color);
        Host.Run(0.3f);
        Assert.Equal(Color.white, gui.imageToAffect.color);
        gui.toggleGameObject();
        Assert.False(gui.gameObject.activeSelf);
        MaterialBehaviours material = Add<MaterialBehaviours>("material");
        material.imageToAffect = gui.imageToAffect;
        material.colorsToUse = gui.colorsToUse;
        material.SetColor(1);
        Host.Run(0.3f);
        Assert.Equal(Color.white, material.imageToAffect.color);

        // Two checks in two camera modes are expected to give one warning and one all-clear.
        VRChecker checker = Add<VRChecker>("checker");
        int warnings = 0, clear = 0;
        checker.OnShouldUseWarning.AddListener(() => warnings++);
        checker.OnNoWarning.AddListener(() => clear++);
        checker.checkIfShouldWarn();
        gui.SetToFullscreenMode(false);
        checker.checkIfShouldWarn();
        Assert.Equal(1, warnings);
        Assert.Equal(1, clear);

        // Two states swap which object is active. Setting state 1 twice fires its OnActivate once,
        // and leaving state 0 fires its OnReset once.
        GameObject first = new GameObject("first"), second = new GameObject("second");
        int resets = 0, activations = 0;
        PanelManager panels = Add<PanelManager>("panels");
        panels.states = new[] {
            new PanelManager.State { elementsToTurnOn = new[] { first }, elementsToTurnOff = new[] { second }, OnActivate = new UnityEvent(), OnReset = new UnityEvent() },
            new PanelManager.State { elementsToTurnOn = new[] { second }, elementsToTurnOff = new[] { first }, OnActivate = new UnityEvent(), OnReset = new UnityEvent() }
        };
        panels.states[0].OnReset.AddListener(() => resets++);
        panels.states[1].OnActivate.AddListener(() => activations++);
        panels.setState(0);
        Assert.False(second.activeSelf);
        panels.setState(1);
        panels.setState(1);
        Assert.True(second.activeSelf);
        Assert.False(first.activeSelf);
        Assert.Equal(1, resets);
        Assert.Equal(1, activations);
    }

    /// <summary>
    /// A drag from 150 to 750 on a 1000 px screen is 600 px. So while the finger is held, the
    /// Animator plays Page1-&gt;Page2 and the first up arrow sits at 0.6; after release and the
    /// snap, the menu is on page 2 and the arrow is back at 0.
    /// </summary>
    [Fact]
    public void J17_MobileMenuSwipe() {
        DinoTrekMobileGUIManager manager;
        GUISwipe swipe = Menu(out manager);
        Touch(100);
        swipe.OnInitializePotentialDrag(finger);
        Touch(150);
        swipe.OnBeginDrag(finger);
        Touch(750);
        swipe.OnDrag(finger);
        Host.Frame();
        Assert.Equal(Page1To2, swipe.animatorRef.GetCurrentAnimatorStateInfo(0).shortNameHash);
        Assert.Equal(0.6f, manager.swipeUp1.NormalizedY, 3);

        swipe.OnPointerUp(finger);
        Input.touches = new Touch[0];
        Host.Run(0.4f);
        Assert.True(swipe.OnPage2);
        Assert.Equal(0f, manager.swipeUp1.NormalizedY);
    }

    /// <summary>
    /// From 200, a 105 px drag that ends with a 5 px step falls back to page 1, while the same drag
    /// ending with a 40 px step turns to page 2. After Play resets to page 1, an 11 px move from
    /// 495 stays on page 1, and a 16 px move from 800 turns to page 2.
    /// </summary>
    [Fact]
    public void Swipe_ATapOrAFlickTurnsThePage_AShortSwipeReturns() {
        DinoTrekMobileGUIManager manager;
        GUISwipe swipe = Menu(out manager);
        Swipe(swipe, 200, 210, 300, 305);
        Assert.True(swipe.OnPage1);
        Swipe(swipe, 200, 210, 300, 340);
        Assert.True(swipe.OnPage2);
        swipe.animatorRef.Play(Page1);
        Swipe(swipe, 495, 500, 506);
        Assert.True(swipe.OnPage1);
        Swipe(swipe, 800, 810, 815, 816);
        Assert.True(swipe.OnPage2);
    }

    /// <summary>
    /// The static LoadScene first goes to the LoadScene level. The loader there sets landscape, has
    /// cleared its black fade and shows partial progress by 1.2 s, and 3 seconds later it shows 1
    /// and has loaded Level.
    /// </summary>
    [Fact]
    public void J18_LoadingScenes() {
        LoadSceneManager.LoadScene("Level");
        Host.Frame();
        Assert.Equal("LoadScene", Application.loadedLevelName);
        GameObject loading = Inactive("loading");
        LoadSceneManager loader = loading.AddComponent<LoadSceneManager>();
        loader.progressBar = Add<Slider>();
        loader.blackFade = Add<Image>();
        loading.SetActive(true);
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        Host.Run(1.2f);
        Assert.Equal(Color.clear, loader.blackFade.color);
        Assert.InRange(loader.progressBar.value, 0.01f, 0.89f);
        Host.Run(3);
        Assert.Equal(1f, loader.progressBar.value);
        Assert.Equal("Level", Application.loadedLevelName);

        // After the scene is cleared, SceneLoader is expected to apply a field of view of 75, the
        // stereo effect of 0.5 set just before, and the post-game location's scale of 2 to the
        // loading text, and to start its music almost silent.
        Host.Clear();
        CameraModeManager.stereoEffect = 0.5f;
        AudioManager audio = Add<AudioManager>("audio");
        GameObject scene = Inactive("loader");
        SceneLoader sceneLoader = scene.AddComponent<SceneLoader>();
        sceneLoader.level = "Next";
        sceneLoader.cardboardComponent = Add<Cardboard>();
        sceneLoader.mainCardboardCamera = Add<Camera>();
        sceneLoader.mainCardboardCamera.gameObject.AddComponent<StereoController>();
        sceneLoader.flareRenderer = Add<Camera>();
        sceneLoader.music = new AudioClip();
        sceneLoader.loadingText = Add<Text>();
        HUDManager hud = sceneLoader.hudManager = Add<HUDManager>();
        hud.fullScreenPostGameLocation = new GameObject("full screen").transform;
        hud.fullScreenPostGameLocation.localScale = Vector3.one * 2;
        hud.blackFade = Add<Animator>();
        scene.SetActive(true);
        Host.Frame();
        Assert.Equal(75, sceneLoader.mainCardboardCamera.fieldOfView);
        Assert.Equal(0.5f, sceneLoader.mainCardboardCamera.GetComponent<StereoController>().stereoMultiplier);
        Assert.Equal(2, sceneLoader.loadingText.transform.localScale.x);
        AudioSource music = audio.GetComponent<AudioSource>();
        Assert.Same(sceneLoader.music, music.clip);
        Assert.True(music.volume < 0.1f);
        // The music reaches full volume by 1.1 s, the black fade plays fadeOut by 6.1 s, and Next
        // is loaded by 7.1 s.
        Host.Run(1.1f);
        Assert.Equal(1f, music.volume);
        Host.Run(5);
        Assert.Equal(Animator.StringToHash("fadeOut"), hud.blackFade.GetCurrentAnimatorStateInfo(0).shortNameHash);
        Host.Run(1);
        Assert.Equal("Next", Application.loadedLevelName);
    }

    /// <summary>
    /// Holding Escape through 20/60 of a second toggles the pause once, setting the time scale to 0
    /// and showing the pause menu. After 10/60 of a second released, one more frame with Escape
    /// held toggles back.
    /// </summary>
    [Fact]
    public void J19_Pause() {
        AndroidInputManager input = Add<AndroidInputManager>("input");
        input.pauseMenu = new GameObject("pause menu");
        input.pauseMenu.SetActive(false);
        int toggles = 0;
        input.OnPauseToggle.AddListener(() => toggles++);
        Input.keys.Add(KeyCode.Escape);
        Host.Run(20 / 60f);
        Input.keys.Clear();
        Assert.Equal(1, toggles);
        Assert.Equal(0, Time.timeScale);
        Assert.True(input.pauseMenu.activeSelf);
        Host.Run(10 / 60f);
        Input.keys.Add(KeyCode.Escape);
        Host.Frame();
        Assert.Equal(2, toggles);
        Assert.Equal(1, Time.timeScale);
        Assert.False(input.pauseMenu.activeSelf);
    }
}
