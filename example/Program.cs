// The start: plays Unity's part. Builds the scenes, loads GameScene and runs frames while it reads a
// player's input from standard input, one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Shown once at start-up and again after each line that Command rejects.
    /// </summary>
    const string Help = "click [N] HANDLER [ARG], press NAME [N], toggle NAME, swipe up|down|left|right, tap, doubletap, wait SECONDS, show, quit";

    /// <summary>
    /// The loop stops on the first of three things: the game sets Host.QuitRequested, standard
    /// input ends (ReadLine gives null), or a line starts with "quit". Application.Quit is then
    /// called whichever one it was.
    /// </summary>
    public static void Main(string[] args)
    {
        // The first command-line argument, if given, is the save folder; otherwise it is
        // ".taxichase" in the user's profile. CreateDirectory does nothing when the folder already
        // exists.
        string folder = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".taxichase");
        Directory.CreateDirectory(folder);
        Host.PersistentDataPath = folder;
        // Scenes must be registered before the first LoadScene names one of them.
        Scenes.Register();
        Host.LoadScene("GameScene");
        // Two seconds of frames run before the prompt, so the first command meets a scene whose
        // scripts have already run.
        Host.Run(2f);
        Console.WriteLine("Taxi Chase, saves in " + folder + ". Commands: " + Help);
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Splitting on single spaces and dropping empty entries makes "click   X" read as
            // "click X". Tabs are not separators.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // With piped input nothing is echoed by the terminal, so the command is printed to
            // keep a transcript readable.
            if (Console.IsInputRedirected) Console.WriteLine("> " + string.Join(" ", words));
            // "quit" is handled only here, so Do("quit") returns false and quits nothing.
            if (words[0] == "quit") break;
            // Command returns false for an unknown first word and for a malformed argument, such
            // as "wait abc", "swipe north" or a bare "press".
            if (!Command(words)) Console.WriteLine("unknown command '" + line.Trim() + "'; commands: " + Help);
        }
        Application.Quit();
    }

    // One player command, as typed at the prompt (the tests play through it too).
    public static bool Do(string line)
    {
        // The line must hold at least one word, since Command reads w[0] without checking.
        return Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
    }

    /// <summary>
    /// Every recognised command that acts then runs frames through Frames, so its effects show
    /// before the next command. A target that is not found prints a message and still returns true;
    /// false is kept for input that cannot be read.
    /// </summary>
    static bool Command(string[] w)
    {
        switch (w[0])
        {
            case "click":
                // Click returns false only when no handler word is given.
                return Click(w) && Frames(0.5f);
            case "press":
                return w.Length > 1 && Press(w) && Frames(0.5f);
            case "toggle":
                // Words after "toggle" are rejoined with single spaces, so a toggle name may
                // contain spaces but not runs of them.
                return w.Length > 1 && Toggle(string.Join(" ", w.Skip(1))) && Frames(0.5f);
            case "swipe":
                // Unit directions, scaled by 200 below, so a swipe always moves 200 units from the
                // same start point.
                var to = new Dictionary<string, Vector2> { ["up"] = new Vector2(0, 1), ["down"] = new Vector2(0, -1), ["left"] = new Vector2(-1, 0), ["right"] = new Vector2(1, 0) };
                if (w.Length < 2 || !to.ContainsKey(w[1])) return false;
                var start = new Vector2(540, 960);
                Host.Touch(TouchPhase.Began, start);
                // Moved and Ended share one end point, so the whole movement is reported in one
                // step.
                Host.Touch(TouchPhase.Moved, start + to[w[1]] * 200);
                Host.Touch(TouchPhase.Ended, start + to[w[1]] * 200);
                return Frames(0.5f);
            case "tap":
            case "doubletap":
                // The loop runs once for "tap" and twice for "doubletap". Every touch is queued
                // before any frame runs, so both taps of a double tap fall into the same stretch
                // of frames.
                for (int i = w[0] == "tap" ? 1 : 2; i > 0; i--)
                {
                    Host.Touch(TouchPhase.Began, new Vector2(540, 960));
                    Host.Touch(TouchPhase.Ended, new Vector2(540, 960));
                }
                return Frames(0.4f);
            case "wait":
                // The invariant culture makes "0.5" parse with a dot whatever the machine's locale
                // is.
                return w.Length > 1 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && Frames(seconds);
            case "show":
                Show();
                return true;
        }
        return false;
    }

    /// <summary>
    /// Always returns true so that it can close a chain of &amp;&amp; conditions in Command.
    /// </summary>
    static bool Frames(float seconds)
    {
        Host.Run(seconds);
        return true;
    }

    // click [N] HANDLER [ARG]: presses the N-th button on screen wired to HANDLER (with ARG).
    static bool Click(string[] w)
    {
        int n = 1, first = 1;
        // N is read only when at least three words follow, so "click 2" treats "2" as the handler.
        // On failure int.TryParse sets n to 0, which is why the else resets it to 1. For "click 2
        // handler_carRendererClick taxi": n is 2, first is 2, handler is handler_carRendererClick
        // and arg is "taxi".
        if (w.Length > 2 && int.TryParse(w[1], out n)) first = 2;
        else n = 1;
        if (w.Length <= first) return false;
        string handler = w[first];
        string arg = w.Length > first + 1 ? string.Join(" ", w.Skip(first + 1)) : null;
        // A null arg matches any argument. Skip(n - 1) with n of 0 or less skips nothing, so
        // "click 0 X" acts like "click X".
        Button button = Host.Objects().Select(go => go.GetComponent<ClickHandler>())
            .Where(c => c != null && c.handler == handler && (arg == null || c.argument == arg))
            .Select(c => c.GetComponent<Button>()).Skip(n - 1).FirstOrDefault();
        if (button == null)
            Console.WriteLine("nothing on screen answers " + handler + (n > 1 ? " #" + n : ""));
        else
            Push(button);
        // The result stays true when no button matched, so a miss prints its own message instead
        // of the Help line.
        return true;
    }

    /// <summary>
    /// A disabled Button only prints its name. ClickHandler calls its handler through reflection,
    /// so an exception thrown inside a handler arrives wrapped in TargetInvocationException.
    /// Printing the inner exception keeps the prompt running.
    /// </summary>
    static void Push(Button button)
    {
        if (!button.enabled)
        {
            Console.WriteLine("'" + button.name + "' is disabled");
            return;
        }
        try
        {
            button.onClick.Invoke();
        }
        catch (TargetInvocationException e)
        {
            Console.Error.WriteLine("Exception: " + e.InnerException);
        }
    }

    /// <summary>
    /// Matches the GameObject name exactly and drops objects that lack a T component.
    /// </summary>
    static IEnumerable<T> Named<T>(string name) where T : Component
    {
        return Host.Objects().Where(go => go.name == name).Select(go => go.GetComponent<T>()).Where(c => c != null);
    }

    // press NAME [N]: the onClick of the N-th active button named NAME.
    static bool Press(string[] w)
    {
        int n = 1, end = w.Length;
        // The last word counts as N only when there are more than two words, so "press MenuButton
        // 2" picks the second "MenuButton" while "press 2" looks for a button named "2". A button
        // whose name ends in a number, such as "Button 3", can only be reached as "Button 3 1".
        // TryParse sets n to 0 on failure, hence the reset.
        if (w.Length > 2 && int.TryParse(w[end - 1], out n)) end--;
        else n = 1;
        string name = string.Join(" ", w[1..end]);
        Button button = Named<Button>(name).Skip(n - 1).FirstOrDefault();
        if (button == null)
            Console.WriteLine("no button '" + name + "'" + (n > 1 ? " #" + n : ""));
        else
            Push(button);
        return true;
    }

    static bool Toggle(string name)
    {
        // Only the first toggle with that name is flipped; further toggles sharing the name cannot
        // be reached.
        Toggle toggle = Named<Toggle>(name).FirstOrDefault();
        if (toggle == null)
            Console.WriteLine("no toggle '" + name + "'");
        else
            toggle.isOn = !toggle.isOn;
        return true;
    }

    /// <summary>
    /// Prints the scene name, every Text with non-empty content (line breaks shown as " / "), then
    /// the labels gathered in Host.GuiLabels. The road is added only while a taxi exists and the
    /// game is playing.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("scene " + Application.loadedLevelName);
        foreach (Text text in Host.Texts().Where(t => t.text != ""))
        {
            Console.WriteLine("  " + text.name + ": " + text.text.Replace("\n", " / "));
        }
        foreach (string label in Host.GuiLabels)
        {
            Console.WriteLine("  [gui] " + label);
        }
        if (TaxiController.Instance != null && GameManager.Instance.IsPlaying) Road();
    }

    /// <summary>
    /// Maps each pickup prefab name to the word Road prints. Road looks clones up with "(Clone)"
    /// removed and no fallback, so any object under the goods container whose name is missing here
    /// throws KeyNotFoundException.
    /// </summary>
    static readonly Dictionary<string, string> Pickups = new Dictionary<string, string>
    {
        ["Coin"] = "coin", ["Key"] = "key", ["MagicBox"] = "cosmic box", ["Nitro"] = "nitro",
        ["Shield"] = "shield", ["Magnet"] = "magnet", ["DailyGood"] = "daily star"
    };

    // What the 3D view shows: the taxi's lane (0-2 upper row, 3-5 lower row, left to right), the police car when
    // it chases, and on each lane the nearest wall or billboard, cargo and pickup ahead, with the distance to it.
    static void Road()
    {
        TaxiController taxi = TaxiController.Instance;
        PoliceController police = PoliceController.Instance;
        Console.WriteLine("  road: taxi in lane " + taxi.currentLine + (police.policeEnabled ? ", police chasing in lane " + police.currentLine : ""));
        Bounds taxiBox = taxi.GetComponent<BoxCollider>().bounds;
        // Positions are compared along z. Anything whose far face is not past the taxi's rear has
        // been passed and is dropped. Distance is the gap from the taxi's front to the object's
        // near face, clamped to 0 while they overlap.
        float front = taxiBox.max.z, back = taxiBox.min.z;
        // order ranks the kinds within a lane: 0 for building parts, 1 for cargo, 2 for pickups.
        var seen = new List<(int lane, int order, string what, BoxCollider box)>();
        // Each wall or billboard takes its lane from its offset inside its building. A wall at
        // (12, 8) has y not above 14, giving 3, and x above 6, adding 2, so it is lane 5.
        foreach (Transform building in InfinityObjectManager.Instance.buildings.transform)
            foreach (Transform part in building)
                seen.Add((Lane(part.localPosition), 0, part.name, part.GetComponent<BoxCollider>()));
        foreach (Transform cargo in CargoSpawner.Instance.transform)
            seen.Add((cargo.GetComponent<MoveCargoBackward>().line, 1, "cargo", cargo.GetComponent<BoxCollider>()));
        foreach (Transform good in InfinityObjectManager.Instance.goods.transform)
        {
            // A pickup's lane comes from a public Vector3 field "shift" on its first
            // MonoBehaviour, read by reflection. Each pickup must have such a field, or GetField
            // returns null and the read throws.
            MonoBehaviour script = good.GetComponent<MonoBehaviour>();
            Vector3 shift = (Vector3)script.GetType().GetField("shift").GetValue(script);
            seen.Add((Lane(shift), 2, Pickups[good.name.Replace("(Clone)", "")], good.GetComponent<BoxCollider>()));
        }
        // Inactive objects and disabled colliders are skipped. After sorting by distance, GroupBy
        // keeps each group's elements in that order, so First() is the nearest object of each kind
        // in each lane.
        var nearest = seen.Where(s => s.box.gameObject.activeInHierarchy && s.box.enabled && s.box.bounds.max.z > back)
            .Select(s => (s.lane, s.order, s.what, distance: Math.Max(0, s.box.bounds.min.z - front)))
            .OrderBy(s => s.distance).GroupBy(s => (s.lane, s.order)).Select(g => g.First());
        // Within a lane, kinds are listed as building, cargo, pickup whatever their distances, for
        // example "lane 4: wall 37, coin 12". Math.Round rounds halves to even, so 12.5 prints as
        // 12.
        foreach (var lane in nearest.OrderBy(s => s.order).GroupBy(s => s.lane).OrderBy(g => g.Key))
        {
            Console.WriteLine("  lane " + lane.Key + ": " + string.Join(", ", lane.Select(s => s.what + " " + (int)Math.Round(s.distance))));
        }
    }

    static int Lane(Vector3 position)
    {
        // The thresholds split Scenes' lane grid (x of -12, 0 or 12; y of 20 or 8). The taxi's
        // start (0, 8) gives 3 + 1 = lane 4.
        return (position.y > 14 ? 0 : 3) + (position.x < -6 ? 0 : position.x > 6 ? 2 : 1);
    }
}
