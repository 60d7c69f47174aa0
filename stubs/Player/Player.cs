// Stand-in for the Unity player, and the program's start. There is no scene file: this builds the
// game's scene in code and wires the fields as the scene would, runs the frame loop, turns typed
// commands into input and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Player
{
    static readonly string[] clipNames =
        { "LevelSwitch", "Drinking", "Crying", "Water", "Flower", "Bee", "Cackle", "BrokenGlass", "Jail", "Splash" };

    static readonly string[] propTypes = { "kettle", "slingshot", "flower", "photoCouple", "photoGroom", "cross" };

    readonly GameObject root = new GameObject("Game", typeof(RectTransform));
    readonly GameManager gameManager;
    readonly BagBoard bag;
    readonly Button[] buttons;

    /// <summary>
    /// Builds the scene under an inactive root, wires it, then activates it and runs the frames
    /// until it has settled.
    /// </summary>
    public Player()
    {
        PlayerLoop.Reset();
        Time.deltaTime = 0.1f;
        root.SetActive(false);
        gameManager = Make<GameManager>("GameManager", root.transform);
        Make<DropDetectorManager>("DropDetectorManager", root.transform);

        var sfx = Make<SFXManager>("SFXManager", root.transform);
        sfx.audioClips = clipNames.Select(Clip).ToArray();
        sfx.demoAudioSource = Make<AudioSource>("demoAudioSource", sfx.transform);

        bag = Make<BagBoard>("bag", root.transform, new Vector3(960, 60));
        typeof(BagBoard).GetField("propSockets", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bag,
            Enumerable.Range(0, 6).Select(i => new TRS(new Vector3(150 * i - 375, 0), Quaternion.identity, Vector3.one)).ToArray());
        bag.gameObject.SetActive(false);
        gameManager.bagBoard = bag;

        buttons = new[]
        {
            gameManager.previousButton = MakeButton("previous", () => gameManager.MoveLevel(-1)),
            gameManager.nextButton = MakeButton("next", () => gameManager.MoveLevel(1)),
            gameManager.undoButton = MakeButton("undo", gameManager.UndoByButton),
            MakeButton("exit", gameManager.Exit),
        };
        gameManager.undoButton.gameObject.SetActive(false);

        gameManager.scenes = Enumerable.Range(0, 4).Select(MakeLevel).ToArray();
        root.SetActive(true);
        Settle();
    }

    static AudioClip Clip(string name) => new AudioClip { name = name, length = 1 };

    static T Make<T>(string name, Transform parent, Vector3 localPosition = default) where T : Component
    {
        var gameObject = new GameObject(name, typeof(RectTransform), typeof(T));
        gameObject.transform.SetParent(parent);
        gameObject.transform.localPosition = localPosition;
        return gameObject.GetComponent<T>();
    }

    Button MakeButton(string name, Action onClick)
    {
        var button = Make<Button>(name, root.transform);
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Index 0 is the title, with no panels; a level has a completed toggle, a get-item sound and
    /// its panels LevelNScene1-4 in a 2x2 grid.
    /// </summary>
    SceneManager MakeLevel(int index)
    {
        var level = Make<SceneManager>(index == 0 ? "title" : "level" + index, root.transform, gameManager.offset);
        level.scenes = new GameScene[0];
        if (index == 0)
            return level;

        level.completedToggle = Make<Toggle>("completed", level.transform);
        level.completedToggle.gameObject.AddComponent<AudioSource>().clip = Clip("Complete");
        level.completedToggle.gameObject.AddComponent<CompleteToggle>();
        level.getItemAudioSource = Make<AudioSource>("getItem", level.transform);
        level.getItemAudioSource.clip = Clip("GetItem");
        level.scenes = Enumerable.Range(1, 4).Select(panel => MakePanel(level, index, panel)).ToArray();
        level.gameObject.SetActive(false);
        return level;
    }

    /// <summary>
    /// Each public Image, Prop and DropDetector field gets a child named after it: images start
    /// hidden, a prop's type is its field's name, and a drop target covers the panel and takes the
    /// type its name starts with (propDetector takes every type).
    /// </summary>
    static GameScene MakePanel(SceneManager level, int index, int panel)
    {
        var type = typeof(GameScene).Assembly.GetType($"Level{index}Scene{panel}");
        var position = new Vector3(panel % 2 == 1 ? -480 : 480, panel <= 2 ? 270 : -270);
        var scene = (GameScene)Make<RectTransform>(type.Name, level.transform, position).gameObject.AddComponent(type);
        ((RectTransform)scene.transform).sizeDelta = new Vector2(960, 540);

        foreach (var field in type.GetFields())
        {
            if (field.FieldType == typeof(Image))
            {
                var image = Make<Image>(field.Name, scene.transform);
                image.gameObject.SetActive(false);
                field.SetValue(scene, image);
            }
            else if (field.FieldType == typeof(Prop))
            {
                var prop = Make<Prop>(field.Name, scene.transform);
                prop.image = prop.gameObject.AddComponent<Image>();
                prop.type = field.Name;
                field.SetValue(scene, prop);
            }
            else if (field.FieldType == typeof(DropDetector))
            {
                var detector = Make<DropDetector>(field.Name, scene.transform);
                ((RectTransform)detector.transform).sizeDelta = new Vector2(960, 540);
                detector.acceptPropTypes = field.Name == "propDetector" ? propTypes : new[] { field.Name.Replace("Detector", "") };
                field.SetValue(scene, detector);
            }
        }
        return scene;
    }

    /// <summary>
    /// Runs frames until no coroutine is left and every active behaviour has started (at most 1000).
    /// </summary>
    public static void Settle()
    {
        for (var i = 0; i < 1000 && PlayerLoop.busy; i++)
            PlayerLoop.RunFrame();
    }

    SceneManager level => gameManager.scenes[gameManager.currentSceneIndex];

    IEnumerable<Prop> bagProps => bag.gameObject.activeInHierarchy
        ? Children(bag.transform).Select(t => t.GetComponent<Prop>()).Where(p => p != null && p.gameObject.activeSelf).OrderBy(p => p.transform.localPosition.x)
        : Enumerable.Empty<Prop>();

    static IEnumerable<Transform> Children(Transform transform) =>
        Enumerable.Range(0, transform.childCount).Select(transform.GetChild);

    static IEnumerable<Transform> Descendants(Transform transform) =>
        Children(transform).SelectMany(child => new[] { child }.Concat(Descendants(child)));

    /// <summary>
    /// Runs one command and returns the screen, or one error line when the command changes nothing.
    /// </summary>
    public string Run(string line)
    {
        var error = line.Split(' ', StringSplitOptions.RemoveEmptyEntries) switch
        {
            ["click", var name] => Click(name),
            ["drag", var type, var panel] => Drag(type, panel),
            ["key", var key] => Key(key),
            _ => "error: cannot read: " + line,
        };
        if (error != null)
            return error;
        Settle();
        return Application.hasQuit ? "quit" : Screen();
    }

    /// <summary>
    /// Pointer up, then click, on the active object of that name in the current level, or a click
    /// on the shown button of that name.
    /// </summary>
    string Click(string name)
    {
        var button = buttons.FirstOrDefault(b => b.name == name && b.gameObject.activeInHierarchy);
        if (button != null)
        {
            button.onClick.Invoke();
            return null;
        }

        var target = Descendants(level.transform).FirstOrDefault(t => t.name == name && t.gameObject.activeInHierarchy);
        if (target == null)
            return "error: nothing named " + name + " on screen";
        var eventData = new PointerEventData { position = target.position };
        target.GetComponent<IPointerUpHandler>()?.OnPointerUp(eventData);
        target.GetComponent<IPointerClickHandler>()?.OnPointerClick(eventData);
        return null;
    }

    /// <summary>
    /// Drags the bag's prop of that type to the centre of a panel of the current level and releases
    /// it there.
    /// </summary>
    string Drag(string type, string panel)
    {
        var prop = bagProps.FirstOrDefault(p => p.type == type);
        if (prop == null)
            return "error: no " + type + " in the bag";
        if (!int.TryParse(panel, out var number) || number < 1 || number > level.scenes.Length)
            return "error: no panel " + panel;
        var eventData = new PointerEventData { position = level.scenes[number - 1].transform.position };
        prop.OnDrag(eventData);
        prop.OnPointerUp(eventData);
        return null;
    }

    /// <summary>
    /// Holds the key down for one frame.
    /// </summary>
    static string Key(string key)
    {
        if (!Enum.TryParse(key, out KeyCode code) || !Enum.IsDefined(code))
            return "error: no key " + key;
        Input.keyDown = code;
        PlayerLoop.RunFrame();
        Input.keyDown = null;
        return null;
    }

    public string Screen()
    {
        var lines = new List<string>
        {
            "level " + gameManager.currentSceneIndex,
            "bag: " + (bag.gameObject.activeInHierarchy ? string.Join(" ", bagProps.Select(p => p.type)) : "hidden"),
            "buttons: " + string.Join(" ", buttons.Where(b => b.gameObject.activeInHierarchy).Select(b => b.name)),
        };
        if (level.completedToggle != null && level.completedToggle.isOn)
            lines.Add("completed");
        lines.AddRange(level.scenes.Select((scene, i) => $"panel {i + 1}: " +
            string.Join(" ", Children(scene.transform).Where(t => t.gameObject.activeSelf).Select(t => t.name))));
        return string.Join("\n", lines);
    }

    static void Main()
    {
        var player = new Player();
        Console.WriteLine(player.Screen());
        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
            if (line.Trim().Length > 0)
                Console.WriteLine(player.Run(line));
    }
}
