// The start: does Unity's part for the game. It builds the scenes and prefabs (Scenes.cs), starts InitScene
// as Unity does and runs frames, takes typed taps from standard input and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Calnevan.HitTower.Engine;
using Ixdalor.UnitySDK;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Seconds of frames run after start-up and after each command; only a wait command replaces
    /// it, and only for that one command.
    /// </summary>
    private const float COMMAND_TIME = 0.25f;

    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        // Arguments are read in pairs, so a flag with no value after it is ignored, as is any
        // unknown flag. The language is matched to SystemLanguage ignoring case ("japanese" gives
        // Japanese), and an unknown name becomes SystemLanguage.Unknown. The seed makes
        // UnityEngine.Random repeat the same sequence.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--lang") Application.systemLanguage = Enum.TryParse(args[i + 1], true, out SystemLanguage language) ? language : SystemLanguage.Unknown;
            else if (args[i] == "--seed") UnityEngine.Random.InitState(int.Parse(args[i + 1]));
        }
        // The boards exist before any command, so login and player lines can fill them before the
        // game has started.
        CreateLeaderboards();
        Console.WriteLine("Set up the social service with login and player lines; the game starts at the first other command.");
        bool started = false;
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length == 0) continue;
            // StartsWith checks the untrimmed line, so "  login …" with leading spaces counts as a
            // game command. The first command that is not login or player starts the game and
            // prints the first screen. That command is then carried out itself, after the start-up
            // frames.
            bool setUp = line.StartsWith("login ") || line.StartsWith("player ");
            if (!started && !setUp)
            {
                started = true;
                Start();
                Console.WriteLine(Screen());
            }
            // A malformed command, such as one with a missing word or an unparsable number, only
            // prints the exception's message, and the loop moves on to the next line.
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            // Once the game has started, every line is followed by a fresh screen, even an unknown
            // or failed one; before that nothing is printed.
            if (started) Console.WriteLine(Screen());
        }
    }

    /// <summary>The leaderboards the social service holds: pokeblock0 (Easy) … pokeblock4 (Ghost).</summary>
    public static void CreateLeaderboards()
    {
        for (int i = 0; i < 5; i++) IxdalorPlatform.CreateLeaderboard("pokeblock" + i);
    }

    /// <summary>The game's start, as the phone would run it: InitScene, then its first frames.</summary>
    public static void Start()
    {
        Scenes.Register();
        UnityPlayer.LoadScene("InitScene");
        UnityPlayer.Run(COMMAND_TIME);
    }

    /// <summary>Carries out one command, then runs its frames (while the game runs).</summary>
    public static void Run(string command)
    {
        // Main passes only lines with text, so words holds at least one entry there.
        string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float seconds = COMMAND_TIME;
        switch (words[0])
        {
            case "tap":
                // A bare tap touches a point far outside every position Scenes lays out, so it
                // lands on no target.
                if (words.Length == 1) UnityPlayer.Touch(new Vector2(-5000, -5000));
                else Tap(words[1]);
                break;
            case "wait":
                // Invariant culture, so "0.5" reads as half a second whatever the machine's
                // locale. These seconds replace COMMAND_TIME for this command.
                seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
                break;
            case "pause":
            case "resume":
                UnityPlayer.Pause(words[0] == "pause");
                break;
            case "login":
                IxdalorPlatform.SignIn(words[1], words[2], words.Length > 3 ? words[3] : "");
                break;
            case "player":
                IxdalorPlatform.AddPlayer(words[1], words[2], words[3], double.Parse(words[4], CultureInfo.InvariantCulture), words.Length > 5 ? words[5] : "");
                break;
            default:
                Console.WriteLine("commands: tap NAME | tap | wait SECONDS | pause | resume | login ID NAME [PNG] | player BOARD ID NAME SCORE [PNG] | quit");
                // An unknown command only prints the usage and runs no frames.
                return;
        }
        // While SubSceneManager.s_Instance is null, no frames run: a wait then has no effect, and
        // login or player lines only change the social service.
        if (SubSceneManager.s_Instance != null) UnityPlayer.Run(seconds);
    }

    /// <summary>The active object of that name, in the newest sub-scene first: a button is clicked, a switch flipped, a tap target touched.</summary>
    private static void Tap(string name)
    {
        // The sub-scenes are searched first, newest child first. GameObject.Find then covers
        // active objects elsewhere, such as IxdalorCommunityButton under Canvas.
        GameObject target = Find(SubSceneManager.s_Instance.transform, name) ?? GameObject.Find(name);
        if (target == null)
        {
            Console.WriteLine("nothing named " + name + " is shown");
            return;
        }
        UIButton button = target.GetComponent<UIButton>();
        UIScrollBar scrollBar = target.GetComponent<UIScrollBar>();
        UnityEngine.UI.Button uiButton = target.GetComponent<UnityEngine.UI.Button>();
        try
        {
            // The first matching component decides. A UIButton wins even when the object is also a
            // tap target, and a button that is off only reports it. A scroll bar toggles between
            // exactly 0 and 1, with any other value going to 1 (0.5 gives 1), and its setter runs
            // onChange.
            if (button != null && button.isEnabled) EventDelegate.Execute(button.onClick);
            else if (button != null) Console.WriteLine(name + " is off");
            else if (scrollBar != null) scrollBar.value = scrollBar.value == 1 ? 0 : 1;
            else if (uiButton != null) uiButton.onClick.Invoke();
            else if (target.GetComponent<BoxCollider2D>() != null) UnityPlayer.Touch(target.transform.position);
        }
        catch (Exception e)
        {
            // Errors thrown by the game's handlers go to UnityPlayer.LogException and never reach
            // Main's catch.
            UnityPlayer.LogException(e);
        }
    }

    /// <summary>
    /// Depth-first and last child first, skipping inactive objects and everything under them. So of
    /// two active siblings with the same name, the one added later is found.
    /// </summary>
    private static GameObject Find(Transform parent, string name)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            GameObject child = parent.GetChild(i).gameObject;
            if (!child.activeInHierarchy) continue;
            if (child.name == name) return child;
            GameObject found = Find(child.transform, name);
            if (found != null) return found;
        }
        return null;
    }

    /// <summary>What the current sub-scenes show: each active object with a label, sprite, bar, texture, button, switch or tap target, and where.</summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        // Prefab/DefaultFont is registered by Scenes.BuildPrefabs, so Screen works only once Start
        // has called Scenes.Register.
        UIFont font = Resources.Load<GameObject>("Prefab/DefaultFont").GetComponent<UIFont>();
        screen.AppendLine("---- screen (font " + (font.replacement != null ? font.replacement.name : "none") + ") ----");
        if (SubSceneManager.s_Instance != null) Describe(SubSceneManager.s_Instance.transform, 0, screen);
        // The community button sits under Canvas, outside the sub-scene tree that Describe walks,
        // so it gets its own line when active.
        GameObject community = GameObject.Find("IxdalorCommunityButton");
        if (community != null) screen.AppendLine("IxdalorCommunityButton  button on  " + community.transform.position);
        return screen.ToString();
    }

    private static void Describe(Transform parent, int depth, StringBuilder screen)
    {
        foreach (Transform child in parent)
        {
            GameObject go = child.gameObject;
            if (!go.activeInHierarchy) continue;
            List<string> shows = Shows(go);
            // An object folds when it shows nothing itself and has children, and every child is
            // childless, shows exactly one thing and has a UISprite. It is then printed on one
            // line listing the children's sprite names, so a Block with BaseColor, Face and Eyes
            // becomes one line. Inactive children count here too, because this loop does not check
            // activeInHierarchy.
            bool folded = shows.Count == 0 && child.childCount > 0;
            foreach (Transform part in child)
            {
                folded &= part.childCount == 0 && Shows(part.gameObject).Count == 1 && part.GetComponent<UISprite>() != null;
            }
            if (folded)
            {
                foreach (Transform part in child) shows.Add(part.GetComponent<UISprite>().spriteName);
            }
            // An object that shows nothing prints only its name, and only when it has children;
            // with no children it is left out.
            if (shows.Count > 0) screen.AppendLine(new string(' ', depth * 2) + go.name + "  " + string.Join(", ", shows) + "  " + child.position);
            else if (child.childCount > 0) screen.AppendLine(new string(' ', depth * 2) + go.name);
            if (!folded) Describe(child, depth + 1, screen);
        }
    }

    private static List<string> Shows(GameObject go)
    {
        List<string> shows = new List<string>();
        UILabel label = go.GetComponent<UILabel>();
        if (label != null) shows.Add("\"" + label.text + "\"");
        UISprite sprite = go.GetComponent<UISprite>();
        // Alpha is shown only below 1, with two decimals: an alpha of 0.5 prints " alpha 0.50".
        if (sprite != null && sprite.enabled) shows.Add("sprite " + sprite.spriteName + (sprite.alpha < 1 ? string.Format(CultureInfo.InvariantCulture, " alpha {0:0.00}", sprite.alpha) : ""));
        UI2DSprite bar = go.GetComponent<UI2DSprite>();
        if (bar != null) shows.Add("bar " + bar.color);
        UITexture texture = go.GetComponent<UITexture>();
        // The material's main texture wins over the widget's own. A texture without a name prints
        // its size instead, such as "64x64".
        Texture shown = texture == null ? null : texture.material != null ? texture.material.mainTexture : texture.mainTexture;
        if (shown != null) shows.Add("texture " + (string.IsNullOrEmpty(shown.name) ? shown.width + "x" + shown.height : shown.name));
        UIButton button = go.GetComponent<UIButton>();
        if (button != null) shows.Add(button.isEnabled ? "button on" : "button off");
        UIScrollBar scrollBar = go.GetComponent<UIScrollBar>();
        // Only a value of exactly 1 counts as on, which is the value Tap toggles to from anything
        // else.
        if (scrollBar != null) shows.Add(scrollBar.value == 1 ? "switch on" : "switch off");
        if (go.GetComponent<BoxCollider2D>() != null) shows.Add("tap target");
        return shows;
    }
}
