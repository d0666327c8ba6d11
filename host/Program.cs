/*
 * Drives the game from text: Main sets the save folder, registers the scenes, loads the main menu
 * and then reads one command per line from standard input until input ends or `quit` arrives. Run
 * checks each command against Syntax, parses its numbers and turns it into engine input (clicks,
 * event-trigger pointer events, touches, keys or the mouse), then advances the engine a set number
 * of frames through Frames. Every frame and every injected event is followed by PollAudio, which
 * gathers new one-shot clips into a list that Show prints and then clears. The commands press,
 * drag and release share the pressed object and the finger point across calls, so they must come
 * in that order and use the same name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: lays out the scenes, runs the frame loop and turns typed commands (one a line, from
/// standard input) into a player's taps, touches, keys and clicks; `show` prints the screen.
/// </summary>
public static class Program
{
    /// <summary>
    /// Frames are the only clock here: every duration given in seconds is turned into a frame count
    /// at this rate.
    /// </summary>
    const int FramesPerSecond = 60;
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>
    /// Each command: fewest and most arguments, index of the first numeric word.
    /// </summary>
    static readonly Dictionary<string, int[]> Syntax = new Dictionary<string, int[]>
    {
        { "click", new[] { 1, 1, 9 } }, { "swipe", new[] { 2, 2, 2 } }, { "press", new[] { 1, 1, 9 } },
        { "drag", new[] { 3, 3, 2 } }, { "release", new[] { 1, 1, 9 } }, { "hold", new[] { 2, 4, 2 } },
        { "key", new[] { 2, 2, 2 } }, { "mouse", new[] { 2, 2, 1 } }, { "wait", new[] { 1, 1, 1 } },
        { "show", new[] { 0, 0, 9 } },
    };

    /// <summary>
    /// The finger put down by `press`, moved by `drag` and lifted by `release`.
    /// </summary>
    static GameObject pressed;
    /// <summary>
    /// Kept as typed, so `drag` and `release` must repeat exactly the string that `press` was
    /// given, including any "/index" form.
    /// </summary>
    static string pressedName;
    /// <summary>
    /// Screen point of the pressed finger; `drag` moves it by relative offsets, so two drags of (5,
    /// 0) leave it 10 pixels to the right of where it went down.
    /// </summary>
    static Vector2 finger;

    /// <summary>
    /// One-shot clips played since the last `show`, gathered after every frame.
    /// </summary>
    static readonly List<string> oneShots = new List<string>();
    /// <summary>
    /// How many one-shots each source had already played at the last poll, so only the difference
    /// is reported.
    /// </summary>
    static readonly Dictionary<AudioSource, int> oneShotsSeen = new Dictionary<AudioSource, int>();

    public static void Main(string[] args)
    {
        string save = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tankgame");
        // Stops one short of the end so that `--save` always has a value after it; a trailing
        // `--save` is ignored, and if it is given twice the last one wins.
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--save")
            {
                save = args[i + 1];
            }
        }
        Directory.CreateDirectory(save);
        Application.persistentDataPath = save;

        string scenes = Path.Combine(AppContext.BaseDirectory, "Scenes");
        EngineHost.RegisterScene("mainMenue", Path.Combine(scenes, "mainMenue.json"));
        EngineHost.RegisterScene("loading", Path.Combine(scenes, "loading.json"));
        // All sixteen level names load the same scene file.
        for (int level = 1; level <= 16; level++)
        {
            EngineHost.RegisterScene("level" + level, Path.Combine(scenes, "level.json"));
        }
        EngineHost.LoadScene("mainMenue");
        // Runs two seconds (120 frames) before reading commands, giving the menu time to come up.
        Frames(2 * FramesPerSecond);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with "#" are skipped, so command scripts can carry
            // comments.
            if (w.Length == 0 || w[0].StartsWith("#"))
            {
                continue;
            }
            if (w[0] == "quit")
            {
                break;
            }
            try
            {
                Run(w, line.Trim());
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                Console.WriteLine("error: " + e.Message);
            }
            // Flushed after each command so a process reading the output sees each reply as soon
            // as it is ready.
            Console.Out.Flush();
        }
    }

    static void Run(string[] w, string line)
    {
        int[] syntax;
        if (!Syntax.TryGetValue(w[0], out syntax))
        {
            Console.WriteLine("unknown command: " + w[0]);
            return;
        }
        int count = w.Length - 1;
        // `hold` takes either a duration alone or a duration with both offsets; three arguments
        // would give dx without dy and is rejected.
        bool ok = count >= syntax[0] && count <= syntax[1] && !(w[0] == "hold" && count == 3);
        // At least five slots, so optional numbers left out (the offsets of `hold`) read as 0;
        // words before syntax[2] are not parsed and stay 0.
        float[] n = new float[Math.Max(w.Length, 5)];
        // A start index of 9 is past any allowed word count, so the loop is skipped for commands
        // with no numbers.
        for (int i = syntax[2]; ok && i < w.Length; i++)
        {
            ok = float.TryParse(w[i], NumberStyles.Float, Inv, out n[i]);
        }
        if (!ok)
        {
            Console.WriteLine("bad arguments: " + line);
            return;
        }

        GameObject go;
        switch (w[0])
        {
            case "click":
                go = Topmost(w[1], g => g.GetComponent<Button>() != null);
                if (go != null)
                {
                    EngineHost.Click(go);
                    PollAudio();
                    Frames(2);
                }
                break;
            case "swipe":
                go = Topmost(w[1], g => g.GetComponent<EventTrigger>() != null);
                if (go != null)
                {
                    Vector3 p = EngineHost.ScreenPosition(go.transform);
                    EngineHost.SetMouse(p, true);
                    Trigger(go, EventTriggerType.PointerDown);
                    Frames(1);
                    // `swipe name dx` goes down at the object's screen point, waits one frame,
                    // then releases dx pixels to the side at the same height and lets one second
                    // pass.
                    EngineHost.SetMouse(new Vector3(p.x + n[2], p.y, 0), false);
                    Trigger(go, EventTriggerType.PointerUp);
                    Frames(FramesPerSecond);
                }
                break;
            case "press":
                go = Topmost(w[1], g => g.GetComponent<EventTrigger>() != null);
                if (go != null)
                {
                    pressed = go;
                    pressedName = w[1];
                    Vector3 p = EngineHost.ScreenPosition(go.transform);
                    finger = new Vector2(p.x, p.y);
                    Finger(true);
                    Trigger(go, EventTriggerType.PointerDown);
                    Frames(1);
                }
                break;
            case "drag":
                if (IsPressed(w[1]))
                {
                    finger = new Vector2(finger.x + n[2], finger.y + n[3]);
                    Finger(true);
                    Trigger(pressed, EventTriggerType.Drag);
                    Frames(1);
                }
                break;
            case "release":
                if (IsPressed(w[1]))
                {
                    Trigger(pressed, EventTriggerType.PointerUp);
                    Finger(false);
                    pressed = null;
                    Frames(1);
                }
                break;
            case "hold":
                go = Topmost(w[1], g => g.GetComponent<EasyButton>() != null || g.GetComponent<EasyJoystick>() != null);
                if (go != null)
                {
                    EasyButton button = go.GetComponent<EasyButton>();
                    Vector2 c = button != null ? button.ScreenCenter : go.GetComponent<EasyJoystick>().ScreenCenter;
                    // `hold name 1.5 10 0` keeps a touch 10 pixels right of the control's centre
                    // for 90 frames, then lifts it and runs one more frame.
                    EngineHost.SetTouches(new Vector2(c.x + n[3], c.y + n[4]));
                    Frames(Seconds(n[2]));
                    EngineHost.SetTouches();
                    Frames(1);
                }
                break;
            case "key":
                KeyCode key;
                if (!Enum.TryParse(w[1], true, out key))
                {
                    Console.WriteLine("unknown key: " + w[1]);
                    break;
                }
                EngineHost.SetKey(key, true);
                Frames(Seconds(n[2]));
                EngineHost.SetKey(key, false);
                break;
            case "mouse":
                EngineHost.SetMouse(new Vector3(n[1], n[2], 0), true);
                Frames(1);
                EngineHost.SetMouse(new Vector3(n[1], n[2], 0), false);
                // The mouse button is down for one frame, then five more frames run after the
                // release.
                Frames(5);
                break;
            case "wait":
                Frames(Seconds(n[1]));
                break;
            case "show":
                Show();
                break;
        }
    }

    static int Seconds(float seconds)
    {
        // Rounds to the nearest frame: 1.5 seconds gives 90 frames and 0 gives none.
        return (int)Math.Round(seconds * FramesPerSecond);
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.RunFrame();
            // Audio is polled after every frame so one-shots played and finished between two
            // `show` commands are still listed.
            PollAudio();
        }
    }

    static void Trigger(GameObject go, EventTriggerType type)
    {
        if (go != null)
        {
            EngineHost.Trigger(go, type);
            // Polled at once because an event handler can start a clip before the next frame runs.
            PollAudio();
        }
    }

    /// <summary>
    /// Puts the pressed finger (a touch) at its point, or lifts it.
    /// </summary>
    static void Finger(bool down)
    {
        if (down)
        {
            EngineHost.SetTouches(finger);
        }
        else
        {
            EngineHost.SetTouches();
        }
    }

    static bool IsPressed(string name)
    {
        if (pressed == null || pressedName != name)
        {
            Console.WriteLine("not pressed: " + name);
            return false;
        }
        return true;
    }

    /// <summary>
    /// The last (drawn on top) active object of that name that passes the test, or null with a message.
    /// </summary>
    static GameObject Topmost(string name, Func<GameObject, bool> test)
    {
        Func<GameObject, bool> named = g => g.name == name;
        int slash = name.LastIndexOf('/');
        // A name such as "Panel/2" means the child at index 2 of a parent named "Panel"; a slash
        // at the start, or a last part that is not a whole number, falls back to matching the
        // plain name.
        if (slash > 0 && int.TryParse(name.Substring(slash + 1), out int index))
        {
            string parent = name.Substring(0, slash);
            named = g => g.transform.parent != null && g.transform.parent.name == parent
                && index < g.transform.parent.childCount && g.transform.parent.GetChild(index) == g.transform;
        }
        // Active lists objects depth-first, so the last match is the one drawn on top when several
        // share the name.
        GameObject found = Active().Select(a => a.go).LastOrDefault(g => named(g) && test(g));
        if (found == null)
        {
            Console.WriteLine("no active object: " + name);
        }
        return found;
    }

    /// <summary>
    /// Every active object, depth-first from each root in order, with its depth.
    /// </summary>
    static List<(GameObject go, int depth)> Active()
    {
        var list = new List<(GameObject go, int depth)>();
        // Walks a copy of the root list.
        foreach (GameObject root in EngineHost.Roots.ToList())
        {
            AddActive(list, root.transform, 0);
        }
        return list;
    }

    static void AddActive(List<(GameObject go, int depth)> list, Transform t, int depth)
    {
        // An inactive object also makes its whole subtree inactive in the hierarchy, so returning
        // here skips all of its children.
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        list.Add((t.gameObject, depth));
        for (int i = 0; i < t.childCount; i++)
        {
            AddActive(list, t.GetChild(i), depth + 1);
        }
    }

    static void PollAudio()
    {
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
        {
            int seen;
            oneShotsSeen.TryGetValue(source, out seen);
            // Adds one entry per new play, each named after the source's latest clip, or "?" when
            // it has none.
            for (; seen < source.oneShotCount; seen++)
            {
                oneShots.Add(source.lastOneShot != null ? source.lastOneShot.name : "?");
            }
            oneShotsSeen[source] = source.oneShotCount;
        }
    }

    /// <summary>
    /// Prints the UI (text, sprite, fill, buttons), the tanks and the audio.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("--- screen ---");
        var active = Active();
        // Only objects with text, an image, a raw image or a button are printed, indented two
        // spaces per depth level.
        foreach (var (go, depth) in active)
        {
            Text text = go.GetComponent<Text>();
            Image image = go.GetComponent<Image>();
            RawImage raw = go.GetComponent<RawImage>();
            bool button = go.GetComponent<Button>() != null;
            if (text == null && image == null && raw == null && !button)
            {
                continue;
            }
            var parts = new List<string>();
            if (text != null)
            {
                parts.Add("\"" + (text.text ?? "").Replace("\r", "").Replace("\n", "\\n") + "\"");
            }
            if (image != null && image.sprite != null)
            {
                parts.Add("sprite " + image.sprite.name);
            }
            if (raw != null && raw.texture != null)
            {
                parts.Add("texture " + raw.texture.GetType().Name);
            }
            // Fill is printed only when it differs from 1, for images that are partly filled.
            if (image != null && image.fillAmount != 1)
            {
                parts.Add("fill " + N(image.fillAmount, "0.00"));
            }
            Vector3 at = EngineHost.ScreenPosition(go.transform);
            Console.WriteLine(new string(' ', 2 * depth) + go.name + (parts.Count > 0 ? ": " + string.Join(" ", parts) : "")
                + (button ? " [button]" : "") + " at (" + N(at.x, "0") + ", " + N(at.y, "0") + ")");
        }

        // A second pass over the same snapshot lists the tanks after the whole UI tree.
        foreach (var (go, _) in active)
        {
            Tank tank = go.GetComponent<Tank>();
            if (tank != null)
            {
                Console.WriteLine("tank " + tank.id + " hp " + N(tank.hp != null ? tank.hp.Value : 0, "0.##") + "/" + N(tank.fullHp, "0.##") + World(go));
            }
        }
        foreach (var (go, _) in active)
        {
            if (go.GetComponent<Grass>() != null)
            {
                Console.WriteLine("grass " + go.name + " alpha " + N(go.GetComponent<Renderer>().material.color.a, "0.0"));
            }
            if (go.GetComponent<BrokenWall>() != null)
            {
                Console.WriteLine("wall " + go.name + World(go));
            }
            // Spawned copies are listed as world objects when they are not UI and not tanks, with
            // the "(Clone)" suffix removed from the name.
            if (go.name.EndsWith("(Clone)") && !(go.transform is RectTransform) && go.GetComponent<Tank>() == null)
            {
                Console.WriteLine("object " + go.name.Replace("(Clone)", "") + World(go));
            }
        }

        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
        {
            if (source.isPlaying && source.clip != null)
            {
                Console.WriteLine("audio: " + source.clip.name + " playing");
            }
        }
        foreach (string clip in oneShots)
        {
            Console.WriteLine("audio: one-shot " + clip);
        }
        // Cleared here, so each `show` reports only the one-shots played since the one before.
        oneShots.Clear();
        Console.WriteLine("--- end ---");
    }

    /// <summary>
    /// " at (x, y, z)" of a world object, and its point on the screen when there is a main camera.
    /// </summary>
    static string World(GameObject go)
    {
        Vector3 p = go.transform.position;
        string line = " at (" + N(p.x, "0.00") + ", " + N(p.y, "0.00") + ", " + N(p.z, "0.00") + ")";
        if (Camera.main != null)
        {
            Vector3 s = Camera.main.WorldToScreenPoint(p);
            line += " screen (" + N(s.x, "0") + ", " + N(s.y, "0") + ")";
        }
        return line;
    }

    /// <summary>
    /// A number in the invariant culture, with no "-0".
    /// </summary>
    static string N(double x, string format)
    {
        string s = x.ToString(format, Inv);
        // Removing signs, zeros and dots leaves nothing only for a zero, so -0.001 with "0.00"
        // prints as "0.00", while "-0.50" is kept as it is.
        return s.Trim('-', '0', '.').Length == 0 ? s.TrimStart('-') : s;
    }
}
