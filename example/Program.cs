// The start: does the host's part. It builds the menu (scene 0), the normal round (1) and the ultimate
// round (2) in code, as the editor would, loads the menu and runs the commands typed on standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Every frame advances the engine by one sixtieth of a second, so a wait turns seconds into
    /// frames at sixty per second.
    /// </summary>
    const float Step = 1 / 60f;

    public static void Main(string[] args)
    {
        // A phone game; another platform can be named, e.g. LinuxPlayer.
        Application.platform = args.Length > 0 ? Enum.Parse<RuntimePlatform>(args[0]) : RuntimePlatform.Android;
        // The scenes are registered and the menu loaded before the first line is read, so the
        // first command already finds the menu's components.
        Start();
        // Reading stops when ReadLine returns null at the end of the input, and each line read,
        // blank ones included, goes to Run.
        for (string line; (line = Console.ReadLine()) != null;) Run(line);
    }

    public static void Start()
    {
        // Each slot holds a builder delegate, not a built scene, and the two round slots share
        // RoundScene, told apart only by the ultimate flag.
        Engine.scenes[0] = MenuScene;
        Engine.scenes[1] = () => RoundScene(false);
        Engine.scenes[2] = () => RoundScene(true);
        Engine.Load(0);
    }

    public static void Run(string line)
    {
        // RemoveEmptyEntries lets words be separated by several spaces, and a line of only spaces
        // gives no words and is ignored.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // Tap and touch each run one frame with that input set. A wait is rounded to whole frames:
        // 0.2 s is 12 frames, 1 s is 60, and under half a frame or a negative value runs none.
        // InvariantCulture keeps the decimal point a dot on any locale. Any other first word, or a
        // wait whose seconds do not parse, falls through to Click, which reports it as unknown.
        if (words[0] == "tap") Engine.Frame(Step, mouse: true);
        else if (words[0] == "touch") Engine.Frame(Step, touch: true);
        else if (words[0] == "show") Show();
        else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], CultureInfo.InvariantCulture, out var seconds))
            for (int i = (int)Math.Round(seconds / Step); i > 0; i--) Engine.Frame(Step);
        else Click(line, words);
    }

    // A UI button's click: Type.Method [int], a public method of that component in the current scene.
    static void Click(string line, string[] words)
    {
        // The first word must split at the dot into exactly two parts, such as Menu.StartScene.
        // The type is matched by its short name against every component of every object in
        // Engine.objects, active or not, and the first match in that order wins.
        var name = words[0].Split('.');
        var component = name.Length != 2 ? null : Engine.objects.SelectMany(o => o.components).FirstOrDefault(c => c.GetType().Name == name[0]);
        var method = component?.GetType().GetMethod(name[1]);
        var parameters = method?.GetParameters();
        // Each further word becomes an int or null, so "Menu.StartScene 2" gives [2] and a word
        // that is not a number gives null, which fails the check below.
        var numbers = words.Skip(1).Select(w => int.TryParse(w, out var n) ? n : (int?)null).ToArray();
        // The call goes ahead only when the method exists and takes exactly as many int parameters
        // as numbers were given, so "Customize.Close" passes with none. The invocation is handed
        // to Engine.Frame as the frame's click instead of being made here.
        if (parameters == null || parameters.Length != numbers.Length || parameters.Any(p => p.ParameterType != typeof(int)) || numbers.Contains(null))
            Console.WriteLine("unknown command, component or method: " + line);
        else
            Engine.Frame(Step, click: () => method.Invoke(component, numbers.Cast<object>().ToArray()));
    }

    static void Show()
    {
        // Saved values are listed as key=value pairs joined by commas, e.g. Character=3.
        Console.WriteLine($"scene {Engine.scene}, time scale {Time.timeScale}, saved: {string.Join(", ", PlayerPrefs.saved.Select(p => $"{p.Key}={p.Value}"))}");
        foreach (var o in Engine.objects)
        {
            // Depth counts ancestors by walking parent links up to the root, and each level
            // indents two spaces.
            int depth = 0;
            for (var t = o.transform.parent; t != null; t = t.parent) depth++;
            // Each object's first component is left out, and the rest are described by State.
            Console.WriteLine($"{new string(' ', 2 * depth)}{o.name} ({(o.activeSelf ? "active" : "inactive")}) {string.Join("; ", o.components.Skip(1).Select(State))}");
        }
    }

    /// <summary>
    /// The first matching type sets the label, and any other component is cast to Behaviour to
    /// report its enabled flag. Fill prints up to two decimals, so 0.333 shows as 0.33, and a
    /// sprite with no name is shown by its rect size as width x height.
    /// </summary>
    static string State(Component c) => c switch
    {
        Image i => $"Image fill {i.fillAmount:0.##} {i.color} sprite {(i.sprite == null ? "none" : i.sprite.name ?? $"{i.sprite.rect.width}x{i.sprite.rect.height}")}",
        Text t => $"Text \"{t.text}\"",
        Button b => $"Button interactable {b.interactable}",
        Animator a => $"Animator enabled {a.enabled} speed {a.speed:0.##}",
        _ => $"{c.GetType().Name} enabled {((Behaviour)c).enabled}",
    };

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var o = new GameObject(name);
        // A null parent leaves the object at the root, and the active flag is set after the
        // parent.
        o.transform.parent = parent?.transform;
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// Names count from 1, so "top" gives top1, top2 and top3, names the tests look up.
    /// </summary>
    static Sprite[] BlankSprites(string name) => Enumerable.Range(1, 3).Select(i => new Sprite { name = name + i }).ToArray();

    static void MenuScene()
    {
        var canvas = Make("menu");
        canvas.AddComponent<Canvas>();
        var menu = canvas.AddComponent<Menu>();
        var gallery = canvas.AddComponent<Gallery>();
        gallery.menu = menu;
        // The menu button and the character and clothes panels are made as roots, not children of
        // "menu", and both panels start hidden.
        menu.menuBtn = Make("menuButton");
        menu.character = Make("characterPanel", active: false);
        // The reload button sits inside the character panel and starts not interactable.
        gallery.loadImage = Make("reloadImage", menu.character).AddComponent<Button>();
        gallery.loadImage.interactable = false;
        menu.custom = Make("clothesPanel", active: false);
        var customize = menu.custom.AddComponent<Customize>();
        // Customize gets the menu object itself and three blank sprites for each clothing slot.
        customize.menu = canvas;
        customize.Lebas = Make("top", menu.custom).AddComponent<Image>();
        customize.Shalvar = Make("trousers", menu.custom).AddComponent<Image>();
        customize.Sar = Make("head", menu.custom).AddComponent<Image>();
        customize.lebases = BlankSprites("top");
        customize.shalvars = BlankSprites("trousers");
        customize.sars = BlankSprites("head");
    }

    static void RoundScene(bool ultimate)
    {
        // All round logic sits on the camera object: GameManagement, the sound manager with its
        // AudioSource, and the Ultimate component, linked to each other below.
        var camera = Make("Main Camera");
        camera.AddComponent<Camera>();
        var game = camera.AddComponent<GameManagement>();
        var sounds = camera.AddComponent<AudioManagment>();
        sounds.audioSource = camera.AddComponent<AudioSource>();
        var ultimateMode = camera.AddComponent<Ultimate>();
        // Ultimate starts disabled in both kinds of round.
        ultimateMode.enabled = false;
        ultimateMode.gameManagement = sounds.gameManagement = game;
        game.audioManagment = sounds;
        game.ultimate = ultimate;
        // Inspector values: percentages of the meter, colours, and a countdown of about 3.5 seconds.
        (game.clickPower, game.losePower, game.greenArea, game.redArea) = (10, 10, 40, 70);
        (game.yellow, game.green, game.red) = (new Color(1, 0.92f, 0.016f), new Color(0, 1, 0), new Color(1, 0, 0));
        // One chained assignment gives all three zone rates 0.05.
        game.yellowRate = game.greenRate = game.redRate = 0.05f;
        (game.startCounting, game.spead) = (0.5f, 2);

        // Character_Choose gets five characters, each on its own hidden child of "characters" with
        // an Animator and texts built from its index. Only character 4 gets an extra "picture"
        // Image.
        var characters = Make("characters");
        var choose = characters.AddComponent<Character_Choose>();
        choose.characters = Enumerable.Range(0, 5).Select(i =>
        {
            var o = Make("character" + i, characters, false);
            o.AddComponent<Animator>();
            return new Character
            {
                Object = o,
                Name = "Player " + i,
                notWin = $"Player {i}: too little",
                win = $"Player {i} wins!",
                lose = $"Player {i}: too much",
                // Three blocks of two clips: yellow, green (from 2) and red (from 4).
                audioClips = new[] { "yellow", "green", "red" }.SelectMany(zone => new[] { 1, 2 }, (zone, n) => new AudioClip { name = zone + n, length = 0.3f }).ToArray(),
                maxRange = 2,
                plus = new[] { 2, 4 },
                additional = i == 4 ? Make("picture", o).AddComponent<Image>() : null,
            };
        }).ToArray();

        // The meter starts empty. The circle and the three result objects start hidden. Each
        // result object goes to GameManagement, while its Text goes to Character_Choose.
        game.field = Make("field").AddComponent<Image>();
        game.field.fillAmount = 0;
        game.circle = Make("circle", active: false).AddComponent<Image>();
        game.loseText = Make("loseText", active: false);
        choose.lose = game.loseText.AddComponent<Text>();
        game.lose1Text = Make("lose1Text", active: false);
        choose.notWin = game.lose1Text.AddComponent<Text>();
        game.winText = Make("winText", active: false);
        choose.win = game.winText.AddComponent<Text>();
        game.puaseMenu = Make("pauseMenu", active: false);
        game.MuteBTN = Make("muteButton");
        game.MuteedBTN = Make("mutedButton", active: false);
        // The start text is nested three deep, startPanel > startBox > startText, and the panel is
        // active only in the ultimate round.
        game.startText = Make("startText", Make("startBox", Make("startPanel", active: ultimate))).AddComponent<Text>();
    }
}
