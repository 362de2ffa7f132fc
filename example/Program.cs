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
    const string Help = "click [N] HANDLER [ARG], press NAME [N], toggle NAME, swipe up|down|left|right, tap, doubletap, wait SECONDS, show, quit";

    public static void Main(string[] args)
    {
        string folder = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".taxichase");
        Directory.CreateDirectory(folder);
        Host.PersistentDataPath = folder;
        Scenes.Register();
        Host.LoadScene("GameScene");
        Host.Run(2f);
        Console.WriteLine("Taxi Chase, saves in " + folder + ". Commands: " + Help);
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (Console.IsInputRedirected) Console.WriteLine("> " + string.Join(" ", words));
            if (words[0] == "quit") break;
            if (!Command(words)) Console.WriteLine("unknown command '" + line.Trim() + "'; commands: " + Help);
        }
        Application.Quit();
    }

    // One player command, as typed at the prompt (the tests play through it too).
    public static bool Do(string line)
    {
        return Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
    }

    static bool Command(string[] w)
    {
        switch (w[0])
        {
            case "click":
                return Click(w) && Frames(0.5f);
            case "press":
                return w.Length > 1 && Press(w) && Frames(0.5f);
            case "toggle":
                return w.Length > 1 && Toggle(string.Join(" ", w.Skip(1))) && Frames(0.5f);
            case "swipe":
                var to = new Dictionary<string, Vector2> { ["up"] = new Vector2(0, 1), ["down"] = new Vector2(0, -1), ["left"] = new Vector2(-1, 0), ["right"] = new Vector2(1, 0) };
                if (w.Length < 2 || !to.ContainsKey(w[1])) return false;
                var start = new Vector2(540, 960);
                Host.Touch(TouchPhase.Began, start);
                Host.Touch(TouchPhase.Moved, start + to[w[1]] * 200);
                Host.Touch(TouchPhase.Ended, start + to[w[1]] * 200);
                return Frames(0.5f);
            case "tap":
            case "doubletap":
                for (int i = w[0] == "tap" ? 1 : 2; i > 0; i--)
                {
                    Host.Touch(TouchPhase.Began, new Vector2(540, 960));
                    Host.Touch(TouchPhase.Ended, new Vector2(540, 960));
                }
                return Frames(0.4f);
            case "wait":
                return w.Length > 1 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && Frames(seconds);
            case "show":
                Show();
                return true;
        }
        return false;
    }

    static bool Frames(float seconds)
    {
        Host.Run(seconds);
        return true;
    }

    // What a button wired in the scene does: calls HANDLER on the N-th active component of the scene that has it.
    static bool Click(string[] w)
    {
        int n = 1, first = 1;
        if (w.Length > 2 && int.TryParse(w[1], out n)) first = 2;
        else n = 1;
        if (w.Length <= first) return false;
        string handler = w[first];
        string arg = w.Length > first + 1 ? string.Join(" ", w.Skip(first + 1)) : null;
        var types = typeof(GameManager).Assembly.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && t.GetMethod(handler) != null).ToList();
        var found = new List<MonoBehaviour>();
        foreach (GameObject go in Host.Objects())
        {
            foreach (Type t in types)
            {
                var c = go.GetComponent(t) as MonoBehaviour;
                if (c != null && c.enabled && !found.Contains(c)) found.Add(c);
            }
        }
        if (found.Count < n)
        {
            Console.WriteLine("nothing on screen answers " + handler + (n > 1 ? " #" + n : ""));
            return true;
        }
        MonoBehaviour target = found[n - 1];
        MethodInfo m = target.GetType().GetMethods().FirstOrDefault(x => x.Name == handler && (arg == null
            ? x.GetParameters().Length == 0
            : x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType == typeof(string)));
        if (m == null)
        {
            Console.WriteLine(handler + (arg == null ? " needs an argument" : " takes no argument"));
            return true;
        }
        try
        {
            m.Invoke(target, arg == null ? null : new object[] { arg });
        }
        catch (TargetInvocationException e)
        {
            Console.Error.WriteLine("Exception: " + e.InnerException);
        }
        return true;
    }

    static IEnumerable<T> Named<T>(string name) where T : Component
    {
        return Host.Objects().Where(go => go.name == name).Select(go => go.GetComponent<T>()).Where(c => c != null);
    }

    // press NAME [N]: the onClick of the N-th active button named NAME.
    static bool Press(string[] w)
    {
        int n = 1, end = w.Length;
        if (w.Length > 2 && int.TryParse(w[end - 1], out n)) end--;
        else n = 1;
        string name = string.Join(" ", w[1..end]);
        Button button = Named<Button>(name).Skip(n - 1).FirstOrDefault();
        if (button == null)
            Console.WriteLine("no button '" + name + "'" + (n > 1 ? " #" + n : ""));
        else if (!button.enabled)
            Console.WriteLine("'" + name + "' is disabled");
        else
            button.onClick.Invoke();
        return true;
    }

    static bool Toggle(string name)
    {
        Toggle toggle = Named<Toggle>(name).FirstOrDefault();
        if (toggle == null)
            Console.WriteLine("no toggle '" + name + "'");
        else
            toggle.isOn = !toggle.isOn;
        return true;
    }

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
    }
}
