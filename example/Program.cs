/*
 * Drives the built scene from text commands, one per line on standard input. Main picks the scene
 * from the first argument, runs the engine once, then hands each line to Execute until input ends
 * or a quit arrives; PlayerPrefs are written once at exit. Execute finds objects by name through
 * Builder.Find and acts through the same Button, Toggle and ScrollRect listeners the scene wired,
 * then steps one frame.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads a scene (the game, or the slicer demo with the argument "slicer"), then runs the engine
/// between the commands read from standard input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "slicer")
        {
            SlicerScene.Build();
        }
        else
        {
            GameScene.Build();
        }
        EngineHost.Run(1);
        string line;
        // Execute is called only for a non-null line, so the loop ends at end of input or when
        // Execute returns false for quit.
        while ((line = Console.ReadLine()) != null && Execute(line))
        {
        }
        // Saves PlayerPrefs whether input ended or quit was typed.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Runs one command, then one frame; false on quit.
    /// </summary>
    public static bool Execute(string line)
    {
        // Splitting on spaces with empty entries removed turns "click  playBtn" into the two words
        // "click" and "playBtn".
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            // A blank line returns without stepping a frame.
            return true;
        }
        switch (words[0])
        {
            case "quit":
                return false;
            case "click":
                Button button = Builder.Find(words[1], go => go.GetComponent<Button>() != null)?.GetComponent<Button>();
                if (button == null || !button.interactable)
                {
                    // A missing button and a non-interactable one get different messages, and
                    // neither runs a handler.
                    Console.WriteLine(button == null ? "no active button " + words[1] : words[1] + " is locked");
                    break;
                }
                // Invoking onClick runs the wired listeners directly, with no pointer event.
                button.onClick.Invoke();
                break;
            case "toggle":
                Toggle toggle = Builder.Find(words[1], go => go.GetComponent<Toggle>() != null)?.GetComponent<Toggle>();
                if (toggle == null)
                {
                    Console.WriteLine("no active toggle " + words[1]);
                    break;
                }
                // Flipping isOn fires onValueChanged, which reaches the setting panel's music and
                // sound handlers.
                toggle.isOn = !toggle.isOn;
                break;
            case "scroll":
                // Takes the first active ScrollRect in EngineHost's object order.
                ScrollRect scroll = EngineHost.GameObjects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<ScrollRect>()).FirstOrDefault(s => s != null);
                if (scroll == null)
                {
                    Console.WriteLine("no active scroll view");
                    break;
                }
                // Only x changes: "scroll -300" puts the content at x = -300 and keeps its y.
                scroll.content.anchoredPosition = new Vector2(Number(words[1]), scroll.content.anchoredPosition.y);
                scroll.onValueChanged.Invoke(scroll.content.anchoredPosition);
                break;
            case "mouse":
                // Coordinates are world units: "mouse 1.5 -2 down" presses at the screen point
                // under world (1.5, -2).
                Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(Number(words[1]), Number(words[2]), 0));
                // The mouse button is an optional fifth word and defaults to 0.
                int mouseButton = words.Length > 4 ? int.Parse(words[4]) : 0;
                EngineHost.PointerOverUI = false;
                EngineHost.SetPointer(screen);
                // Any word other than "down" is treated as a release.
                if (words[3] == "down")
                {
                    EngineHost.PointerDown(mouseButton);
                }
                else
                {
                    EngineHost.PointerUp(mouseButton);
                }
                break;
            case "wait":
                EngineHost.Run(Number(words[1]));
                break;
            case "menu":
                // The label is everything from the third word on, so a menu item whose name has
                // spaces can be given.
                string label = string.Join(" ", words.Skip(2));
                GameObject target = Builder.Find(words[1]);
                if (target == null)
                {
                    Console.WriteLine("no active object " + words[1]);
                    break;
                }
                foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
                {
                    // Each behaviour on the object runs the first instance method, public or not,
                    // whose ContextMenu label matches; it is invoked with no arguments.
                    behaviour.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                        .FirstOrDefault(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == label)?.Invoke(behaviour, null);
                }
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
        // Every command except a blank line and quit ends with one frame step, unknown commands
        // included.
        EngineHost.Step();
        return true;
    }

    static float Number(string text)
    {
        // Invariant culture, so "1.5" parses with a dot whatever the machine's locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The screen: every active object's path, with its text, a locked button or a toggle's state.
    /// </summary>
    static void Show()
    {
        // Lists only objects active in the hierarchy, in EngineHost's order.
        foreach (GameObject go in EngineHost.GameObjects.Where(go => go.activeInHierarchy))
        {
            Text text = go.GetComponent<Text>();
            Button button = go.GetComponent<Button>();
            Toggle toggle = go.GetComponent<Toggle>();
            Console.WriteLine(Builder.PathOf(go) + (text != null ? ": " + text.text : "") + (button != null && !button.interactable ? " (locked)" : "")
                + (toggle != null ? (toggle.isOn ? " [on]" : " [off]") : ""));
        }
    }
}
