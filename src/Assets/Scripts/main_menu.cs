/*
 * Shows the main menu as an immediate-mode GUI, keeps the training settings in public static
 * fields, and stores them in PlayerPrefs. Awake restores the saved settings and picks the fitness
 * list that fits the chosen environment. It also keeps the object alive across scene loads, so
 * OnGUI and Update check that the loaded scene is "menu" before they act. OnGUI picks the start,
 * training or help screen from menucontext. Every path that leaves the scene calls saveSettings
 * first, so the next Awake reads back what the user last chose.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class main_menu : MonoBehaviour
{
    public Rect bg;
    public Texture2D skin1icon;
    public Texture2D skin2icon;
    public Texture2D skin3icon;
    public Texture2D crownicon;
    public Texture2D hearticon;
    public Texture2D trashicon;
    public Texture2D larrowicon;
    public Texture2D rarrowicon;
    public Texture2D saveicon;
    public Texture2D loadicon;
    public Texture2D recordicon;
    public Texture2D stopicon;
    public Texture2D infoicon;
    public Texture2D backicon;
    public Texture2D evolicon;
    public Texture2D puttolibicon;
    public Vector2 scrollPosition;
    public Vector2 scrollPosition1;
    public Font font;
    public Font fontWinMac;
    /// <summary>
    /// Index into the two-option grid in trainingMenu: 0 is "Continuous approach", 1 is
    /// "Generations approach".
    /// </summary>
    public static int enableGenerations = 0;
    public static bool enableTopo = true;
    public static bool defineLegs;
    /// <summary>
    /// Used only while defineLegs is on; in trainingMenu its slider runs from 1 to maxLimbs.
    /// </summary>
    public static int legs = 2;
    public static int legParts = 2;
    public static int genopoolsize = 150;
    public static int evaltime = 20;
    /// <summary>
    /// Upper bound for the maxpopulationtotal slider, which runs from 3 to this value.
    /// </summary>
    public static int maxpopulationtotal = 196;
    public static int maxpopulation = 196;
    public static int maxLimbs = 6;
    public static int maxLimbParts = 6;
    /// <summary>
    /// The max* statics are upper bounds for the trainingMenu sliders, not settings that are saved.
    /// </summary>
    public static int maxgenopool = 600;
    public static int maxevaluation = 120;
    /// <summary>
    /// Index into environmentTypes: 0 is Ground, 1 is Water; it decides which fitnessTypes list
    /// applies.
    /// </summary>
    public static int environment = 0;
    public static UnityScript.Lang.Array genopool = new UnityScript.Lang.Array();
    /// <summary>
    /// Holds "start", "train" or "help"; OnGUI uses it to choose the screen, and Update and the
    /// Back buttons reset it to "start".
    /// </summary>
    public string menucontext = "start";
    public new void Awake()
    {
        // Built here rather than in a field initializer because the skin icons are instance
        // fields; the order matches the activeSkin index.
        skins = new GUIContent[] {
            new GUIContent(skin1icon, "simple skin"),
            new GUIContent(skin2icon, "cell skin"),
            new GUIContent(skin3icon, "organic skin")
        };

        UnityEngine.Object.DontDestroyOnLoad(transform.gameObject);
        // Only "topo" is tested, since saveSettings writes every key together; a missing key would
        // make GetInt return 0.
        if (PlayerPrefs.HasKey("topo")) {
            enableTopo = IntToBool(PlayerPrefs.GetInt("topo"));
            enableGenerations = PlayerPrefs.GetInt("gene");
            genopoolsize = PlayerPrefs.GetInt("gsize");
            evaltime = PlayerPrefs.GetInt("evaltime");
            maxpopulationtotal = PlayerPrefs.GetInt("maxpop");
            defineLegs = IntToBool(PlayerPrefs.GetInt("dlegs"));
            legs = PlayerPrefs.GetInt("legs");
            legParts = PlayerPrefs.GetInt("legParts");
            fitnessType = PlayerPrefs.GetInt("fitnessType");
            cont = IntToBool(PlayerPrefs.GetInt("cont"));
            activeSkin = PlayerPrefs.GetInt("skin");
            environment = PlayerPrefs.GetInt("envir");
        }
        // The fitness list depends on the restored environment, so it is rebuilt after loading the
        // settings.
        if (environment == 0) {
            fitnessTypes = new string[] {
                "Speed",
                "Height",
                "Jump",
                "Walking",
                "Searching",
                "Complex search"
            };
        }
        else {
            // The water list has only two entries, so a saved index above 1 is clamped, e.g. 4
            // (Searching on ground) becomes 1 (Searching in water).
            fitnessType = Mathf.Min(fitnessType, 1);
            fitnessTypes = new string[] {
                "Speed",
                "Searching"
            };
        }
    }

    /// <summary>
    /// Same as the ground list; Awake and trainingMenu swap it for the two-entry water list.
    /// </summary>
    private string[] fitnessTypes = new string[]{"Speed", "Height", "Jump", "Walking", "Searching", "Complex search"};
    private string[] environmentTypes = new string[]{"Ground", "Water"};
    public static bool cont;
    /// <summary>
    /// Index into the current fitnessTypes, so the same number can mean different functions in the
    /// two environments.
    /// </summary>
    public static int fitnessType;

    public UnityScript.Lang.Array choseng = new UnityScript.Lang.Array();
    /// <summary>
    /// Draws a labelled horizontal slider with the current value shown beside it, and returns the
    /// new value cut to an int within low..high.
    /// </summary>
    public int mySlider (int prop, int low, int high, string str)
    {
        GUILayout.Label(str, new GUILayoutOption[]{GUILayout.ExpandWidth(false)});
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        int a = prop;
        // The float result is truncated, e.g. a drag to 37.8 returns 37.
        prop = (int)GUILayout.HorizontalSlider((float)prop, (float)low, (float)high, new GUILayoutOption[0]);
        // Marks that a slider moved during this GUI pass; OnGUI clears the flag at the end of each
        // pass.
        if (prop != a) {
            sliding = true;
        }
        GUILayout.Label(prop.ToString(), new GUILayoutOption[]{GUILayout.ExpandWidth(false)});
        GUILayout.EndHorizontal();
        return prop;
    }

    /// <summary>
    /// Field initializers run once when the component is created, so the width does not follow
    /// later resolution changes; e.g. a width of 1024 gives min(944, 500) = 500.
    /// </summary>
    private int swidth = Mathf.Min(Screen.width - 80, 500);
    private int starty;
    private int sheight = Screen.height;
    private bool sliding;
    public float iTime = 0f;
    public static int activeSkin;
    private GUIContent[] skins;
    public GUISkin skinPC;
    public GUISkin skinMobile;
    /// <summary>
    /// Writes every setting under a fixed key, with bools stored as 0/1; Awake reads the same keys
    /// back in its own order.
    /// </summary>
    public void saveSettings ()
    {
        PlayerPrefs.SetInt("topo", BoolToInt(enableTopo));
        PlayerPrefs.SetInt("gene", enableGenerations);
        PlayerPrefs.SetInt("gsize", genopoolsize);
        PlayerPrefs.SetInt("evaltime", evaltime);
        PlayerPrefs.SetInt("maxpop", maxpopulationtotal);
        PlayerPrefs.SetInt("dlegs", BoolToInt(defineLegs));
        PlayerPrefs.SetInt("legs", legs);
        PlayerPrefs.SetInt("legParts", legParts);
        PlayerPrefs.SetInt("fitnessType", fitnessType);
        PlayerPrefs.SetInt("cont", BoolToInt(cont));
        PlayerPrefs.SetInt("skin", activeSkin);
        PlayerPrefs.SetInt("envir", environment);
    }

    /// <summary>
    /// Saves first so the settings the user chose are in PlayerPrefs before the training scene
    /// loads.
    /// </summary>
    public void startTraining ()
    {
        saveSettings();
        Application.LoadLevel("trainground");
    }

    public int BoolToInt (object @bool)
    {
        // Uses the Boo runtime's truth test on the boxed value, so true gives 1 and false gives 0.
        return RuntimeServices.ToBool(@bool) ? 1 : 0;
    }

    public bool IntToBool (object i)
    {
        // True only when the value equals 1, so any other stored number reads back as false.
        return RuntimeServices.EqualityOperator(i, 1);
    }

    public void trainingMenu ()
    {
        // The area is centred horizontally, with swidth wide and the full screen tall, and it
        // scrolls when the controls overflow.
        GUILayout.BeginArea(new Rect((Screen.width / 2) - (swidth / 2), starty, swidth, sheight));
        scrollPosition1 = GUILayout.BeginScrollView(scrollPosition1, GUILayout.Width(swidth), GUILayout.Height(sheight));
        int height = 30;
        GUILayout.Label("environment :", new GUILayoutOption[0]);
        
        // The old value is kept so the fitness list is rebuilt only on the frame the environment
        // changes.
        int envircopy = environment;
        environment = GUILayout.SelectionGrid(environment, environmentTypes, 2, new GUILayoutOption[]{GUILayout.Height(height)});
        if (environment != envircopy) {
            if (environment == 0) {
                fitnessTypes = new string[] {
                    "Speed",
                    "Height",
                    "Jump",
                    "Walking",
                    "Searching",
                    "Complex search"
                };
                // Index 1 meant Searching in the water list; on ground Searching is at index 4, so
                // the choice keeps its meaning. Speed stays 0 in both.
                if (fitnessType == 1) {
                    fitnessType = 4;
                }
            }
            else {
                // Going to water clamps the index into the two-entry list, e.g. 5 becomes 1.
                fitnessType = Mathf.Min(fitnessType, 1);
                fitnessTypes = new string[] {
                    "Speed",
                    "Searching"
                };
            }
        }
        cont = GUILayout.Toggle(cont, "Continue in previous training", new GUILayoutOption[0]);
        enableTopo = GUILayout.Toggle(enableTopo, "Enable topological mutations", new GUILayoutOption[0]);
        enableGenerations = GUILayout.SelectionGrid(enableGenerations, new string[] {
            "Continuous approach",
            "Generations approach"
        }, 2, new GUILayoutOption[]{GUILayout.Height(height)});
        genopoolsize = mySlider(genopoolsize, 20, maxgenopool, "genofond size");
        evaltime = mySlider(evaltime, 5, maxevaluation, "evaluation time");
        maxpopulationtotal = mySlider(maxpopulationtotal, 3, maxpopulation, "maximum population");
        
        defineLegs = GUILayout.Toggle(defineLegs, "Define initial limbs", new GUILayoutOption[0]);
        // Greys out the limb sliders unless initial limbs are defined; it is restored to true so
        // the later controls stay usable.
        GUI.enabled = defineLegs;
        legs = mySlider(legs, 1, maxLimbs, "Limbs");
        legParts = mySlider(legParts, 1, maxLimbParts, "Limb parts");
        GUI.enabled = true;
        
        GUILayout.Label("type of training function (fitness function):", new GUILayoutOption[0]);
        // Three columns: the six ground entries fill two rows, hence 2 * height; the water list
        // fills one row.
        fitnessType = GUILayout.SelectionGrid(fitnessType, fitnessTypes, 3, new GUILayoutOption[]{GUILayout.Height(2 * height)});
        GUILayout.Space(40);
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        if (GUILayout.Button("Start", new GUILayoutOption[]{GUILayout.Height(height)})) {
            startTraining();
        }
        if (GUILayout.Button("Back to main menu", new GUILayoutOption[]{GUILayout.Height(height)})) {
            menucontext = "start";
        }
        GUILayout.EndHorizontal();
        GUILayout.EndScrollView();
        GUILayout.EndArea();
    }

    public void helpMenu ()
    {
        // Uses the same centred, scrolling layout as trainingMenu, but with its own scroll
        // position.
        GUILayout.BeginArea(new Rect((Screen.width / 2) - (swidth / 2), starty, swidth, sheight));
        scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.MaxWidth(swidth), GUILayout.Height(sheight));
        GUILayout.Label("\"Them\"\n\tis a simulation of evolution. Many creatures are created, tested for their properties and then further crossed or mutated. The \"creatures\" are driven by simple neural networks and consist of several physical parts. Depending on which evolution function you choose, you can develop different creatures, and spectate endlessly what comes out, since the result is never the same. ", new GUILayoutOption[0]);
        GUILayout.Label("You can simply start an evolution by pressing the start button. It is pre-set to develop creatures which focus on speed. You can also play with the parameters to tweak the evolution for more interesting results. To see the saved results of the evolution, go to the library. There you can also choose allready evolved creatures and start a new evolution from them.", new GUILayoutOption[0]);
        GUILayout.Label("\n Common controls for evolution & library:\n", new GUILayoutOption[0]);
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        GUILayout.Label(larrowicon, new GUILayoutOption[]{GUILayout.Height(64), GUILayout.Width(64)});
        GUILayout.Label(rarrowicon, new GUILayoutOption[]{GUILayout.Height(64), GUILayout.Width(64)});
        GUILayout.Label("Arrows allow you to browse the creatures", new GUILayoutOption[0]);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        GUILayout.Label(trashicon, new GUILayoutOption[]{GUILayout.Height(64), GUILayout.Width(64)});
        GUILayout.Label("Trashes the active creature. Kills the creature and removes it from genofond.", new GUILayoutOption[0]);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        GUILayout.Label(recordicon, new GUILayoutOption[]{GUILayout.Height(64), GUILayout.Width(64)});
        GUILayout.Label("Records a series of images to the application data path. You can use these pictures and put them together into a video in any video editing software. The framerate slows down for the recording, to the framerate of 25.", new GUILayoutOption[0]);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        GUILayout.Label(infoicon, new GUILayoutOption[]{GUILayout.Height(64), GUILayout.Width(64)});
        GUILayout.Label("Display the basic information about the current creature. Explore this to observe closer how the creatures with neural networks evolve. You can see how complex they are. Each neuron represents a simple mathematical function, and each link represents a multiplication operation and transfers the results from one neuron to other.", new GUILayoutOption[0]);
        GUILayout.EndHorizontal();
        GUILayout.Label("\n Buttons in training mode:\n", new GUILayoutOption[0]);
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        GUILayout.Label(crownicon, new GUILayoutOption[]{GUILayout.Height(64), GUILayout.Width(64)});
        GUILayout.Label("Shows the best creature evolved so far, the champion. If there is no best creature currently alive, it just shows a random creature from the crowd.", new GUILayoutOption[0]);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        GUILayout.Label(hearticon, new GUILayoutOption[]{GUILayout.Height(64), GUILayout.Width(64)});
        GUILayout.Label("Allows you to support a creature with love. It works for the active creature which is just in the middle of the screen. The creature gets more \"children\" then the others, and everyone in the evolution who was better than this creature is killed at the moment.", new GUILayoutOption[0]);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        GUILayout.Label(saveicon, new GUILayoutOption[]{GUILayout.Height(64), GUILayout.Width(64)});
        GUILayout.Label("Saves the creature you just see to the library. You can browse your creatures later in the library.", new GUILayoutOption[0]);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        GUILayout.Label(loadicon, new GUILayoutOption[]{GUILayout.Height(64), GUILayout.Width(64)});
        GUILayout.Label("Loads all the creatures saved so far, allowing an advanced evolution", new GUILayoutOption[0]);
        GUILayout.EndHorizontal();
        GUILayout.Label("\n Buttons in library mode:\n", new GUILayoutOption[0]);
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        GUILayout.Label(saveicon, new GUILayoutOption[]{GUILayout.Height(64), GUILayout.Width(64)});
        GUILayout.Label("Saves the whole library with changes.", new GUILayoutOption[0]);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        GUILayout.Label(loadicon, new GUILayoutOption[]{GUILayout.Height(64), GUILayout.Width(64)});
        GUILayout.Label("Reload the library and revert any changes.", new GUILayoutOption[0]);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        GUILayout.Label(evolicon, new GUILayoutOption[]{GUILayout.Height(64), GUILayout.Width(64)});
        GUILayout.Label("Starts a new evolution from current creature or if you have chosen more, then from this group of creatures.", new GUILayoutOption[0]);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        GUILayout.Label(puttolibicon, new GUILayoutOption[]{GUILayout.Height(64), GUILayout.Width(64)});
        GUILayout.Label("This selects the creature for a new evolution, you can chose any number of creatures.", new GUILayoutOption[0]);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        GUILayout.Label(skin1icon, new GUILayoutOption[]{GUILayout.Height(64), GUILayout.Width(64)});
        GUILayout.Label(skin2icon, new GUILayoutOption[]{GUILayout.Height(64), GUILayout.Width(64)});
        GUILayout.Label(skin3icon, new GUILayoutOption[]{GUILayout.Height(64), GUILayout.Width(64)});
        GUILayout.Label("The creatures can have different looks, although the physical model stays the same. To have a better performance of the evolution, go with the simple skin. In the library, you can see how the same creatures look like bacteries or insects.", new GUILayoutOption[0]);
        GUILayout.EndHorizontal();
        // Escape is checked with GetKey here as well as in Update, so holding the key also leaves
        // the help screen.
        if (GUILayout.Button("Back to main menu", new GUILayoutOption[]{GUILayout.Height(Screen.height / 6)}) || Input.GetKey("escape")) {
            menucontext = "start";
        }
        GUILayout.EndScrollView();
        GUILayout.EndArea();
    }

    public void startMenu ()
    {
        int height = 30;
        // Centres the 160 by 280 area: half its width and half its height are taken off the screen
        // centre.
        int startX = Screen.width / 2 - 80;
        int startY = Screen.height / 2 - 140;
        int menuWidth = 160;
        int menuHeight = 280;
        GUILayout.BeginArea(new Rect(startX, startY, menuWidth, menuHeight));
        if (GUILayout.Button("Start training", new GUILayoutOption[]{GUILayout.Height(height)})) {
            startTraining();
        }
        if (GUILayout.Button("Tweak training", new GUILayoutOption[]{GUILayout.Height(height)})) {
            menucontext = "train";
        }
        if (GUILayout.Button("Browse library", new GUILayoutOption[]{GUILayout.Height(height)})) {
            // The settings are saved before the library scene loads, just as in startTraining.
            saveSettings();
            Application.LoadLevel("libraryStage");
        }
        if (GUILayout.Button("Help", new GUILayoutOption[]{GUILayout.Height(height)})) {
            menucontext = "help";
        }
        if (GUILayout.Button("Exit", new GUILayoutOption[]{GUILayout.Height(height)})) {
            saveSettings();
            Application.Quit();
        }
        GUILayout.Box("creature skin", new GUILayoutOption[0]);
        // Three columns, one per skin icon; the index is stored as activeSkin and saved under
        // "skin".
        activeSkin = GUILayout.SelectionGrid(activeSkin, skins, 3, new GUILayoutOption[]{GUILayout.Height(50)});
        GUILayout.EndArea();
    }

    public new void OnGUI ()
    {
        // The PC skin is set on every pass, since GUI.skin applies only to the current OnGUI call.
        GUI.skin = skinPC;
        // The object survives scene changes, so the menu is drawn only in the "menu" scene.
        if (Application.loadedLevelName == "menu") {
            // These are separate ifs, so a screen that a button in startMenu switches to is also
            // drawn in the same pass.
            if (menucontext == "start") {
                startMenu();
            }
            if (menucontext == "train") {
                trainingMenu();
            }
            if (menucontext == "help") {
                helpMenu();
            }
        }
        // Cleared after each pass, so sliding is true only during a pass in which a slider moved.
        sliding = false;
    }

    public new void Update ()
    {
        // Once the menu scene has been loaded for more than 300 seconds, training starts by itself
        // with the current settings.
        if (Time.timeSinceLevelLoad > 300 && Application.loadedLevelName == "menu") {
            startTraining();
        }
        // Escape quits from the start screen and goes back to the start screen from the others.
        if (Input.GetKeyDown("escape") && Application.loadedLevelName == "menu") {
            if (menucontext == "start") {
                Application.Quit();
            }
            else  {
                menucontext = "start";
            }
        }
    }
}
