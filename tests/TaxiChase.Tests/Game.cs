using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as a fresh process would: every static of the game and its plugins back to its
// initial value, an empty engine, the start's scenes, GameScene loaded.
static class Game
{
    public static string SaveFolder;

    public static void Start(Action beforeLoad = null)
    {
        // Each Start gets its own empty save folder. Restart keeps the folder, so a save made
        // before it is read back.
        SaveFolder = Path.Combine(Path.GetTempPath(), "taxichase-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(SaveFolder);
        Restart(beforeLoad);
    }

    // Ends the running game as a process that ends does, then starts it again.
    public static void Restart(Action beforeLoad = null)
    {
        Application.Quit();
        Host.Reset();
        // Both the game's assembly and the plugins' assembly are reset, as a new process would
        // start them.
        ResetStatics(typeof(GameManager).Assembly);
        ResetStatics(typeof(OpenIABEventManager).Assembly);
        // A fixed seed makes every run repeat the same random choices.
        UnityEngine.Random.seed = 7;
        Host.PersistentDataPath = SaveFolder;
        Scenes.Register();
        // This runs after the reset but before GameScene loads, so scene start code sees whatever
        // it sets.
        beforeLoad?.Invoke();
        Host.LoadScene("GameScene");
        Host.Run(1);
    }

    // Player commands as the start reads them: "click handler_playButtonClick", "swipe up", "wait 2"...
    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            // A command that Program.Do rejects fails the test, with the command as the message.
            Assert.True(Program.Do(command), command);
        }
    }

    // What the start prints for a player command.
    public static string Output(string command)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Do(command);
        }
        finally
        {
            // The console is restored even when the command fails its assert.
            Console.SetOut(console);
        }
        return output.ToString();
    }

    // A run without the first-run tutorial, as a returning player starts it.
    public static void Play()
    {
        GameManager.Instance.tutorialState = false;
        Do("click handler_playButtonClick");
        Assert.True(GameManager.Instance.IsPlaying);
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    public static string Label(string objectName)
    {
        foreach (UnityEngine.UI.Text text in Host.Texts())
        {
            if (text.name == objectName)
            {
                return text.text;
            }
        }
        // Null when no text has that name. The tests use this to mean that the window is not
        // shown.
        return null;
    }

    static void ResetStatics(Assembly assembly)
    {
        foreach (Type type in assembly.GetTypes())
        {
            // Fields of an open generic type cannot be written.
            if (type.ContainsGenericParameters)
            {
                continue;
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Constants cannot be written. Readonly statics are skipped here and set again by
                // the type initializer below.
                if (!field.IsLiteral && !field.IsInitOnly)
                {
                    // Zero for value types, null for references, as on a fresh start.
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
            }
            // Running the static constructor again restores field initializers and readonly
            // statics.
            type.TypeInitializer?.Invoke(null, null);
        }
    }
}
