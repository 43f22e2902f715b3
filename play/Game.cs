// The engine's and the player's part: runs frames and turns typed commands into input, clicks and
// widget changes, and prints what the scene shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Buttons sent with "press": each is held down for exactly one Frame and then released.
    /// </summary>
    static readonly List<string> releaseAfterFrame = new List<string>();

    /// <summary>Resets the engine, registers the scenes and loads the title.</summary>
    public static void Start()
    {
        // Clears the releases left over from an earlier run. It registers the scenes before the
        // title is loaded by name, then steps once so the title's scripts have run before the
        // first command.
        Engine.Reset();
        releaseAfterFrame.Clear();
        Scenes.RegisterAll();
        SceneManager.LoadScene("Title_Scene");
        Engine.Step();
    }

    static void Frame()
    {
        Engine.Step();
        // Releases come after the step, so a pressed button reads as down for that single frame.
        foreach (var name in releaseAfterFrame) Input.SetButton(name, false);
        releaseAfterFrame.Clear();
    }

    /// <summary>
    /// Returns the component from the first active object with this name that has a T. Inactive
    /// objects, and same-named objects without a T, are skipped. If nothing matches it throws
    /// ArgumentException, which Run catches and prints.
    /// </summary>
    static T Widget<T>(string name) where T : Component =>
        Engine.SceneObjects.Where(o => o.activeInHierarchy && o.name == name).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null)
        ?? throw new ArgumentException("no active " + typeof(T).Name + " named " + name);

    /// <summary>Runs one command; false when it asks to quit.</summary>
    public static bool Run(string line)
    {
        // Splits into at most three words: the command, the argument, and the rest with its inner
        // spaces kept. "type Name my name" gives the rest "my name".
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string arg = words.Length > 1 ? words[1] : "";
        string rest = words.Length > 2 ? words[2] : "";
        float number = 0;
        // The number comes from the third word, not the argument, and is read in the invariant
        // culture. If parsing fails it stays 0: "axis Horizontal -1" gives -1, and "slide BGM"
        // gives 0.
        float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        try
        {
            switch (words[0])
            {
                case "quit": return false;
                case "wait":
                    // Runs n-1 frames here; the Frame after the switch makes n. "wait 3" steps
                    // three times, while "wait 1" and "wait 0" each step once.
                    for (int i = int.Parse(arg); i > 1; i--) Frame();
                    break;
                case "show": Engine.Output(Show()); break;
                case "click":
                    var button = Widget<Button>(arg);
                    // A disabled button is reported rather than clicked, so its handler never
                    // runs.
                    if (!button.interactable) throw new ArgumentException(arg + " is not interactable");
                    button.onClick.Invoke();
                    break;
                case "press":
                    // Unlike "hold", which stays down until "release", this is undone in the next
                    // Frame.
                    Input.SetButton(arg, true);
                    releaseAfterFrame.Add(arg);
                    break;
                case "hold": Input.SetButton(arg, true); break;
                case "release": Input.SetButton(arg, false); break;
                case "axis": Input.SetAxis(arg, number); break;
                case "type": Widget<InputField>(arg).text = rest; break;
                case "slide": Widget<Slider>(arg).value = number; break;
                // Only the exact word "on" turns the toggle on; anything else, including nothing,
                // turns it off.
                case "toggle": Widget<Toggle>(arg).isOn = rest == "on"; break;
                // The cast truncates: "choose Difficulty 2.7" selects 2.
                case "choose": Widget<Dropdown>(arg).value = (int)number; break;
                default: throw new ArgumentException("unknown command " + words[0]);
            }
            // Every command that succeeds, other than quit, ends with one frame. When a command
            // throws, no frame runs.
            Frame();
        }
        catch (ArgumentException e)
        {
            Engine.Output("? " + e.Message);
        }
        // Returns false when a script asked to quit during the frame, not only after the "quit"
        // command.
        return !Engine.QuitRequested;
    }

    /// <summary>
    /// Prints x and y to two decimals and drops z.
    /// </summary>
    static string Format(Vector3 p) => p.x.ToString("0.00", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.00", CultureInfo.InvariantCulture);

    /// <summary>What the screen shows, as text.</summary>
    public static string Show()
    {
        var lines = new List<string>
        {
            "scene: " + SceneManager.GetActiveScene().name + "  timeScale: " + Time.timeScale + "  fullScreen: " + Screen.fullScreen
        };
        // Lists only active objects, in the order SceneObjects gives them.
        var active = Engine.SceneObjects.Where(o => o.activeInHierarchy).ToList();
        foreach (var o in active)
        {
            foreach (var text in o.GetComponents<Text>()) lines.Add("text " + o.name + ": " + text.text.Replace("\n", " / "));
            foreach (var button in o.GetComponents<Button>()) lines.Add("button " + o.name + (button.interactable ? "" : " (not interactable)"));
            foreach (var slider in o.GetComponents<Slider>()) lines.Add("slider " + o.name + ": " + slider.value);
            foreach (var dropdown in o.GetComponents<Dropdown>()) lines.Add("dropdown " + o.name + ": " + dropdown.value);
            foreach (var toggle in o.GetComponents<Toggle>()) lines.Add("toggle " + o.name + ": " + (toggle.isOn ? "on" : "off"));
            foreach (var field in o.GetComponents<InputField>()) lines.Add("input field " + o.name + ": " + field.text);
            foreach (var player in o.GetComponents<Player>())
                lines.Add("player " + o.name + " at " + Format(o.transform.position) + "  HP " + player.HP + "  energy " + player.KakomiEnergy.ToString("0"));
            foreach (var enemy in o.GetComponents<EnemyBase>())
                if (o.tag == "Enemy" || o.tag == "BounceBall") lines.Add("enemy " + o.name + " at " + Format(o.transform.position) + "  HP " + enemy.HP);
        }
        // OnGUI labels are listed after all the objects.
        lines.AddRange(Engine.GuiLabels.Select(l => "label: " + l));
        return string.Join("\n", lines);
    }
}
