/*
 * Builds the scenes for SceneManager's builder, creating each object and wiring its components as
 * the inspector would. Build makes the menu for "Menu" and one shared level layout for any other
 * name, so the levels differ only in what commands set after loading. Each GameObject joins the
 * engine's object list as it is created, so the engine sends Start to behaviours in the order they
 * are built here. Every field is filled before the first frame, so each script's Start finds its
 * references in place.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes in code, wired as the inspector would wire them. Art and sounds are blank named
/// placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// A language's index here is its number in the "language" pref: English is 0, Russian 3 and
    /// China 5.
    /// </summary>
    static readonly string[] languages = { "English", "France", "Spain", "Russian", "Italy", "China", "Japan" };

    /// <summary>
    /// Level1 to Level31. With Menu first in the build list, Level n has build index n.
    /// </summary>
    public static readonly string[] levelNames = Enumerable.Range(1, 31).Select(i => "Level" + i).ToArray();

    public static void Build(string name)
    {
        // Any name other than "Menu" builds the level layout, even one not in the build list.
        if (name == "Menu")
        {
            Menu();
        }
        else
        {
            Level();
        }
    }

    static void Menu()
    {
        // The menu controller sits on the camera tagged MainCamera.
        menuController menu = MainCamera().AddComponent<menuController>();
        menu.langIcon = Obj("LangIcon").AddComponent<Image>();
        menu.langSprites = languages.Select(l => new Sprite(l)).ToArray();
        menu.langMenu = Obj("LanguageMenu");
        menu.levelNames = levelNames;
        // menuController.Start saves these two totals to PlayerPrefs, where the level reads them.
        menu.starsToOpenBlock1 = 20;
        menu.starsToOpenBlock2 = 40;

        GameObject languagesObj = Obj("Languages");
        LanguageController chooser = languagesObj.AddComponent<LanguageController>();
        // Slots are 100 apart on x in language order, so SlotEnglish sits at 0 and SlotRussian at
        // 300.
        chooser.langTrans = languages.Select((l, i) => Obj("Slot" + l, i * 100).transform).ToArray();
        chooser.chooser = Obj("Chooser").transform;
        // The chooser layer sits at y 50.
        chooser.chooserLayer = Obj("ChooserLayer", 0, 50).transform;

        // One object a language in each set; the sets are named after the languages.
        LanguageSlots slots = languagesObj.AddComponent<LanguageSlots>();
        foreach (string l in languages)
        {
            // Each language needs a public LanguageSlots field named after it in lower case, such
            // as "russian". Each field gets a one-object set holding that language's title.
            typeof(LanguageSlots).GetField(l.ToLower()).SetValue(slots, new[] { Obj("Title" + l) });
        }
    }

    static void Level()
    {
        GameObject cam = MainCamera();
        // This is the camera's only AudioSource, so GetComponent<AudioSource> on the camera finds
        // it; it is built disabled.
        Sound(cam, "timerEnds", 0.7f).enabled = false;
        gameController game = cam.AddComponent<gameController>();
        SmoothCamFollow follow = cam.AddComponent<SmoothCamFollow>();

        // A fresh LevelSettings is a normalGame; a one-minute clock matters once a command
        // switches the type.
        Obj("LevelSettings").AddComponent<LevelSettings>().minutes = 1;
        Sound(Obj("MUSIC"), "gameMusic", 0.8f);
        Sound(Obj("MUSICMENU"), "menuMusic", 0.5f);
        Obj("AD").AddComponent<ADBannerFullscreen>();

        for (int i = 0; i < 2; i++)
        {
            // Two cars, at x 0 and x 10, each tagged "car" with its checkpoint 5 units ahead on z.
            GameObject car = Obj("Car" + (i + 1), i * 10);
            car.tag = "car";
            car.AddComponent<carController>().checkpoint = Obj("Checkpoint" + (i + 1), i * 10, 0, 5).transform;
        }
        // The camera starts on Car1, and SmoothCamFollow.Start takes the offset from the camera at
        // (0, 10, -10).
        follow.target = GameObject.Find("Car1").transform;

        game.t_parkedCars = Text("CarsText");
        game.t_fps = Text("FpsText");
        game.congradilations = Obj("Congratulations");
        // Objects built inactive cannot be found by name until a script activates them.
        game.t_lose = Obj("LoseScreen", active: false);
        game.pauseDialog = Obj("PauseDialog");
        game.stars = Stars("Star");
        game.starsEndScreen = Stars("EndStar");
        game.t_changeCarTimer = Text("ChangeCarTimer");
        game.changeCarTimerImage = Obj("ChangeCarTimerImage", active: false);

        // The window order matters: index 2 is LevelSelect, used for levelsSelect below.
        game.menuWindows = new[] { Obj("Options"), Obj("OptionsHanding"), Obj("LevelSelect"), Obj("ClosedLevels") };
        Toggle("MusicToggle", "music");
        Toggle("HandToggle", "leftHandSystem");
        game.levelScrollContent = Obj("ScrollContent").transform;
        game.levelsSelectBars = new[] { Obj("Bar1"), Obj("Bar2"), Obj("Bar3") };
        // Four page dots at x 0, 30, 60 and 90, all at y -300.
        game.dots = Enumerable.Range(0, 4).Select(i => Obj("Dot" + i, i * 30, -300).transform).ToArray();
        game.levelsSelectEndPos = Obj("LevelSelectEndPos").transform;
        game.levelsSelect = game.menuWindows[2].transform;
        // Empty arrays of 31 entries, one for each level, for gameController to fill.
        game.openedLevels = new int[31];
        game.levelNames = new string[31];
        game.handingSystems = new[] { Obj("HandingLeft"), Obj("HandingRight") };

        game.carOff = new AudioClip("carOff", 1f);
        game.timeEnd = new AudioClip("timeEnd", 1f);
        game.flashCollected = new AudioClip("flashCollected", 1f);
        game.count321 = new AudioClip("count321", 1f);

        game.timerUI = Text("Timer");
        game.timerUI.gameObject.AddComponent<UIeffect>().enabled = false;
        game.timeOutText = Obj("TimeOut", active: false);
        // Pure red.
        game.timerEndsColor = new Color(1f, 0f, 0f, 1f);
        game.flashBtn = Obj("FlashButton").AddComponent<Button>();
        game.freezeImage = Obj("FreezeImage", active: false);
    }

    /// <summary>
    /// x, y and z set the local position, which is also the world position because nothing here has
    /// a parent.
    /// </summary>
    static GameObject Obj(string name, float x = 0f, float y = 0f, float z = 0f, bool active = true)
    {
        GameObject obj = new GameObject(name);
        obj.transform.localPosition = new Vector3(x, y, z);
        obj.SetActive(active);
        return obj;
    }

    /// <summary>
    /// The tag and the Camera component are both needed for Camera.main to find this object.
    /// </summary>
    static GameObject MainCamera()
    {
        GameObject cam = Obj("MainCamera", 0f, 10f, -10f);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        return cam;
    }

    /// <summary>
    /// Every source made here loops, so it stays playing while enabled and its object is active,
    /// whatever its clip length.
    /// </summary>
    static AudioSource Sound(GameObject obj, string clip, float volume)
    {
        AudioSource source = obj.AddComponent<AudioSource>();
        source.clip = new AudioClip(clip, 1f);
        source.volume = volume;
        source.loop = true;
        source.Play();
        return source;
    }

    static Text Text(string name)
    {
        return Obj(name).AddComponent<Text>();
    }

    /// <summary>
    /// Three stars named prefix1 to prefix3, each an Image with a starAnimator beside it.
    /// </summary>
    static Image[] Stars(string prefix)
    {
        return Enumerable.Range(1, 3).Select(i =>
        {
            Image star = Obj(prefix + i).AddComponent<Image>();
            star.gameObject.AddComponent<starAnimator>();
            return star;
        }).ToArray();
    }

    /// <summary>
    /// Sprite 0 is the "On" picture and sprite 1 the "Off" one, and prefsName is the PlayerPrefs
    /// key the toggle works on.
    /// </summary>
    static void Toggle(string name, string prefsName)
    {
        GameObject toggle = Obj(name);
        toggle.AddComponent<Image>();
        ChangeImageByClick click = toggle.AddComponent<ChangeImageByClick>();
        click.prefsName = prefsName;
        // With "music" the sprites are named musicOn and musicOff.
        click.spr = new[] { new Sprite(prefsName + "On"), new Sprite(prefsName + "Off") };
    }
}
