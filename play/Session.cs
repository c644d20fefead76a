/*
 * Builds the game's scene in code and drives it from typed commands. The constructor makes each
 * object with Make and attaches scripts with Add, which writes their serialized fields by name,
 * then runs one frame. Run turns a command into taps on the character, a click on a button of the
 * open panel, or a wait. It then advances the scene in steps of FrameTime through PlayerLoop.Step
 * and returns Screen's report. Screen lists the open panel's visible texts and images, the
 * character's lane, the active collectables, the wall and the boss, and any sound started since
 * the previous call, counted in heard.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code as a scene load would build it: the real scripts, with the field
/// values a scene gives them. Typed commands press its buttons and run its frames.
/// </summary>
public class Session
{
    /// <summary>
    /// Each frame advances the scene by this many seconds, so "wait 1" runs 50 steps.
    /// </summary>
    public const float FrameTime = 0.02f;
    /// <summary>
    /// X positions of the lanes, in order; GameManager gets the same array, and Screen reports a
    /// lane as an index into it, so index 2 is x = 0.
    /// </summary>
    static readonly float[] Lanes = { -4, -2, 0, 2, 4 };

    public readonly GameManager game;
    public readonly MenuManager menu;
    public readonly Character character;
    public readonly BossController boss;
    public readonly BackgroundController background;
    readonly GameObject wall, bossOut;
    /// <summary>
    /// Play count of each AudioSource at the previous Screen call, so a sound is reported once per
    /// start rather than on every screen.
    /// </summary>
    readonly Dictionary<AudioSource, int> heard = new Dictionary<AudioSource, int>();

    public Session()
    {
        PlayerLoop.Clear();
        Add<Camera>(Make("Main Camera"));

        var sounds = Make("AudioManager");
        AudioSource Source(string name) => Add<AudioSource>(Make(name, sounds.transform));
        // Arguments after the object come in name, value pairs, which Add writes into the fields
        // of those names.
        Add<AudioManager>(sounds, "laneChange", Source("laneChange"), "collectNormal", Source("collectNormal"),
            "collectPerfect", Source("collectPerfect"), "theme", Source("theme"), "boss", Source("boss"),
            "uiButtons", Source("uiButtons"), "pitchBounds", new Vector2(1, 1.5f));
        Add<VisualParameters>(Make("VisualParameters"));
        var manager = Make("GameManager");

        var canvas = Make("Canvas");
        // Each button is a child named after its handler method, because Click finds the handler
        // by that name. Panels start inactive, so their buttons are hidden until a script opens
        // the panel.
        GameObject Panel(string name, params string[] buttons)
        {
            var panel = Make(name, canvas.transform);
            foreach (var button in buttons) Add<Button>(Make(button, panel.transform));
            panel.SetActive(false);
            return panel;
        }
        Text Label(string name, GameObject parent) => Add<Text>(Make(name, parent.transform));
        Image Picture(string name, GameObject parent, Sprite sprite) => Add<Image>(Make(name, parent.transform), "sprite", sprite);
        // The sprites are named only so that Screen can print which one an image shows.
        Sprite leftArrow = new Sprite { name = "leftArrow" }, rightArrow = new Sprite { name = "rightArrow" };
        Sprite press = new Sprite { name = "press" }, life = new Sprite { name = "life" };

        var main = Add<MainPanel>(Panel("MainPanel", "StartGameButton", "OnLeaderboardButton", "OnShareButton"));
        var tutorial = Add<TutorialPage>(Panel("TutorialPage", "OnGotItButton"));
        var ingameObject = Panel("IngamePanel", "OnPauseButton");
        var ingame = Add<IngamePanel>(ingameObject, "uiScore", Label("uiScore", ingameObject), "uiMultiplier", Label("uiMultiplier", ingameObject),
            "lifes", new[] { Picture("life1", ingameObject, life), Picture("life2", ingameObject, life), Picture("life3", ingameObject, life) },
            "leftArrow", leftArrow, "rightArrow", rightArrow, "press", press,
            "leftButton", Picture("leftButton", ingameObject, leftArrow), "rightButton", Picture("rightButton", ingameObject, rightArrow));
        var popups = Make("Popups", ingameObject.transform);
        var pause = Add<PausePanel>(Panel("PausePanel", "OnContinueButton", "OnRetryButton", "OnMenuButton"));
        var loseObject = Panel("LosePanel", "OnNextPageButton", "OnRetryButton", "OnLeaderboardButton");
        var lose = Add<LosePanel>(loseObject, "uiScore", Label("uiScore", loseObject));
        var sendObject = Panel("SendScorePanel");
        Text Letter(string name)
        {
            var letter = Label(name, sendObject);
            Add<Button>(Make("OnIncreaseLetter", letter.transform));
            Add<Button>(Make("OnDecreaseLetter", letter.transform));
            Add<uiInput>(letter.gameObject, "uiText", letter);
            return letter;
        }
        var send = Add<SendScorePanel>(sendObject, "score", Label("score", sendObject), "firstLetter", Letter("firstLetter"),
            "secondLetter", Letter("secondLetter"), "thirdLetter", Letter("thirdLetter"), "doneButton", Add<Button>(Make("OnDoneButton", sendObject.transform)));
        var boardObject = Panel("LeaderboardPanel", "OnBackButton");
        var row = Make("Row");
        var bracket = Add<PlayerBracket>(row, "position", Label("position", row), "name", Label("name", row), "score", Label("score", row));
        PlayerLoop.MakePrefab(row);
        var board = Add<LeaderboardPanel>(boardObject, "playerBracket", bracket, "bracketList", Make("Rows", boardObject.transform).transform);
        menu = Add<MenuManager>(Make("MenuManager"), "ingamePanel", ingame, "mainPanel", main, "leaderboardPanel", board,
            "pausePanel", pause, "losePanel", lose, "sendScorePanel", send, "tutorialPanel", tutorial);

        var bonus = Make("TextBonus");
        Add<Text>(bonus);
        Add<PopupTextManager>(Make("PopupTextManager"), "textBonus", Add<TextBonus>(bonus), "container", popups.transform);
        PlayerLoop.MakePrefab(bonus);

        Collectable Item(string name)
        {
            // Collectables and obstacles both carry the Collectable script and tag; Screen tells
            // them apart only by the name prefix Obstacle.
            var item = Make(name);
            item.tag = "Collectable";
            Add<BoxCollider>(item);
            PlayerLoop.MakePrefab(item);
            return Add<Collectable>(item);
        }
        var collectables = Add<CollectableManager>(Make("CollectableManager"), "collectEffect", Effect("CollectEffect"), "hitEffect", Effect("HitEffect"),
            "collectablePref", Item("Collectable"), "obstaclePrefab", Item("Obstacle"),
            "spawnPoint", Make("SpawnPoint", z: 60).transform, "diePoint", Make("DiePoint", z: -5).transform);

        wall = Make("Wall", z: 30);
        wall.tag = "Wall";
        // Ten wide, so it spans every lane: against the character's width of 1 the x reach of an
        // overlap test is (10 + 1) / 2 = 5.5, more than the outer lane at x = 4.
        Add<BoxCollider>(wall, "size", new Vector3(10, 2, 1));
        wall.SetActive(false);
        var walls = Add<WallController>(Make("WallController"), "collectable", collectables, "startPosition", Make("WallStart", z: 30),
            "hitEffect", Effect("WallHitEffect"), "wallObj", wall, "wallSpeed", 10f);

        var characterObject = Make("Character");
        // Against a default collectable of size 1 the x reach is (1 + 1) / 2 = 1, less than the 2
        // between lanes, so a box overlap can only happen in the same lane.
        Add<BoxCollider>(characterObject, "size", new Vector3(1, 1, 2));
        var shieldObject = Make("Shield", characterObject.transform);
        var shield = Add<ShieldCharge>(shieldObject, "shieldEffect", new Material(null),
            "shieldSphere", Add<ParticleSystem>(Make("ShieldSphere", shieldObject.transform)), "chargeEffect", Make("ChargeEffect", shieldObject.transform),
            "audioSource", Add<AudioSource>(shieldObject), "chargeSound", new AudioClip { name = "charge" }, "releaseSound", new AudioClip { name = "release" });
        character = Add<Character>(characterObject, "shield", shield, "wallController", walls,
            "leftEffect", Add<ParticleSystem>(Make("LeftEffect", characterObject.transform)), "rightEffect", Add<ParticleSystem>(Make("RightEffect", characterObject.transform)));
        // The GameManager object was made earlier, but its script is added only here because it
        // needs the character, which exists only from the line above.
        game = Add<GameManager>(manager, "Inputchars", "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray(), "lanes", Lanes, "character", character);

        // BossOut and Boss start at the same point, and Screen reports the boss whenever the boss
        // object is away from BossOut.
        bossOut = Make("BossOut", z: 80);
        var bossObject = Make("Boss", z: 80);
        // The patterns file must sit beside the program; if it is missing, File.ReadAllText throws
        // and no session is built.
        var patterns = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "BossPatterns.csv")));
        boss = Add<BossController>(Make("BossController"), "outAnchor", bossOut, "inAnchor", Make("BossIn", z: 60), "bossGameobject", bossObject,
            "objManager", collectables, "distanceBetweenLines", 0.4f, "patternCVS", patterns);

        LineEffect Line(string name)
        {
            var line = Make(name);
            return Add<LineEffect>(line, "glow", Add<ParticleSystem>(Make("Glow", line.transform)));
        }
        background = Add<BackgroundController>(Make("Background"), "lines", new[] { Line("LeftLine"), Line("RightLine") });

        // One frame runs before the first screen is shown.
        Frames(FrameTime);
    }

    /// <summary>Runs one command and returns what the screen shows after it.</summary>
    public string Run(string line)
    {
        // Runs of spaces count as one separator, so a blank line only redraws the screen and runs
        // no frame.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return Screen();
        // Read before the command runs: taps do nothing unless the in-game panel is open, but they
        // still cost a frame.
        bool taps = PanelBase.currentPanel == menu.ingamePanel;
        switch (words[0])
        {
            case "wait":
                // Seconds parse in the invariant culture, so "0.5" works in any locale; "wait"
                // without a number throws.
                Frames(Seconds(words[1]));
                return Screen();
            case "left":
            case "right":
                // Down, one frame, up: the character sees the press for exactly one frame, and one
                // more frame follows at the end of Run.
                if (taps) { Press(words[0], true); Frames(FrameTime); Press(words[0], false); }
                break;
            case "hold":
                // For example "hold left 0.5" presses for 25 frames, releases, and then runs one
                // more frame.
                if (taps) { Press(words[1], true); Frames(Seconds(words[2])); Press(words[1], false); }
                break;
            default:
                // The optional second word is 1-based, so "OnRetryButton 2" picks the second such
                // button (nth = 1). A non-number throws.
                if (!Click(words[0], words.Length > 1 ? int.Parse(words[1]) - 1 : 0))
                    return "no button " + line + " on this screen\n";
                break;
        }
        Frames(FrameTime);
        return Screen();
    }

    static float Seconds(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    public static void Frames(float seconds)
    {
        // The count is rounded: one second is 50 steps, a time under half a frame gives none, and
        // a negative time also gives none.
        for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) PlayerLoop.Step(FrameTime);
    }

    void Press(string side, bool down)
    {
        // "left" calls only the left handlers and "right" only the right ones; any other word
        // calls both, so "hold both 1" presses both sides.
        if (side != "right") Invoke(character, down ? "OnLeftTapDown" : "OnLeftTapUp");
        if (side != "left") Invoke(character, down ? "OnRightTapDown" : "OnRightTapUp");
    }

    /// <summary>Presses the nth enabled button of that name on the open panel; its handler is on the nearest script above it.</summary>
    static bool Click(string name, int nth)
    {
        // Only enabled Buttons on active objects count, taken in the order Shown walks them. An
        // nth past the last match gives null, and the method returns false.
        var button = Shown(PanelBase.currentPanel.transform).Where(t => t.gameObject.name == name && t.GetComponent<Button>() is Button b && b.enabled).ElementAtOrDefault(nth);
        // Walks up from the button through its parents and tries every component on each. The
        // first public parameterless method with the button's name is called, and it may be on the
        // button object itself.
        for (var t = button; t != null; t = t.parent)
            foreach (var script in t.gameObject.components)
                if (Invoke(script, name)) return true;
        return false;
    }

    static bool Invoke(Component script, string handler)
    {
        var method = script.GetType().GetMethod(handler, Type.EmptyTypes);
        // An exception thrown by the handler is logged and not rethrown, and the click still
        // counts as handled.
        try { method?.Invoke(script, null); }
        catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        return method != null;
    }

    static IEnumerable<Transform> Shown(Transform parent) =>
        parent.children.Where(t => t.gameObject.activeInHierarchy).SelectMany(t => Shown(t).Prepend(t));

    /// <summary>The open panel with its texts and images, the character's lane, what comes at it, and the sounds started since the last screen.</summary>
    public string Screen()
    {
        var screen = new StringBuilder();
        var panel = PanelBase.currentPanel;
        screen.AppendLine("panel: " + (panel != null ? panel.name : "none"));
        // With no open panel, only the lane, the items and the sounds are listed.
        foreach (var t in panel != null ? Shown(panel.transform) : Enumerable.Empty<Transform>())
        {
            if (t.GetComponent<Text>() is Text text) screen.AppendLine("  " + t.gameObject.name + ": " + text.text);
            if (t.GetComponent<Image>() is Image image) screen.AppendLine("  " + t.gameObject.name + ": " + image.sprite?.name);
        }
        screen.AppendLine("lane: " + character.currentJumpIndex);
        foreach (var item in Live<Collectable>())
        {
            var x = item.transform.position.x;
            // Nearest lane by x. On a tie the first in Lanes order wins: at x = 1, lanes 0 and 2
            // are equally near and x = 0 comes first, giving index 2.
            var lane = Array.IndexOf(Lanes, Lanes.OrderBy(l => Math.Abs(l - x)).First());
            // For example, an item at z 60 with the character at z 0 prints "60.0 ahead".
            screen.AppendLine((item.name.StartsWith("Obstacle") ? "obstacle" : "collectable") + ": lane " + lane + ", " + Ahead(item.transform) + " ahead");
        }
        if (wall.activeInHierarchy) screen.AppendLine("wall: " + Ahead(wall.transform) + " ahead");
        // Vector3's != allows for a difference under 1e-5, so tiny drift does not count as the
        // boss being out.
        if (boss.bossGameobject.transform.position != bossOut.transform.position) screen.AppendLine("boss");
        var started = new List<string>();
        foreach (var source in Live<AudioSource>())
        {
            // A source not seen before counts from 0, so any play it has made is reported.
            heard.TryGetValue(source, out var plays);
            // Several plays of one source between screens are listed once. The clip's name is used
            // if there is a clip, otherwise the object's name.
            if (source.plays > plays) started.Add(source.clip != null ? source.clip.name : source.name);
            heard[source] = source.plays;
        }
        if (started.Count > 0) screen.AppendLine("sounds: " + string.Join(", ", started));
        return screen.ToString();
    }

    /// <summary>
    /// Z distance from the character to one decimal; a negative value means the thing is behind.
    /// </summary>
    string Ahead(Transform t) => (t.position.z - character.transform.position.z).ToString("0.0", CultureInfo.InvariantCulture);

    /// <summary>
    /// Only objects active in the hierarchy are looked at, each giving its first component of type
    /// T if it has one.
    /// </summary>
    static IEnumerable<T> Live<T>() where T : Component =>
        PlayerLoop.objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).Where(c => c != null);

    static GameObject Make(string name, Transform parent = null, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(0, 0, z);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>A particle effect prefab that removes itself after a second.</summary>
    static ParticleSystem Effect(string name)
    {
        var effect = Make(name);
        Add<ParticleAutoDestroy>(effect, "life", 1f);
        PlayerLoop.MakePrefab(effect);
        return Add<ParticleSystem>(effect);
    }

    /// <summary>Adds a script and sets its serialized fields by name, as the scene file does.</summary>
    static T Add<T>(GameObject go, params object[] fields) where T : Component, new()
    {
        var script = go.AddComponent<T>();
        // Each name is looked up on T and then on each base type in turn, at any access level, and
        // the first match gets the value. A name that is no field of T or its bases runs the loop
        // past object and throws. So does a value of the wrong type, in SetValue.
        for (int i = 0; i < fields.Length; i += 2)
            for (var type = typeof(T); ; type = type.BaseType)
                if (type.GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo field)
                {
                    field.SetValue(script, fields[i + 1]);
                    break;
                }
        return script;
    }
}
