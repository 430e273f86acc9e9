/*
 * Drives the game from a text script. Main registers the scene builders, loads GameLoader, then
 * hands each line of standard input to Commands.Run until the input ends or EngineHost reports a
 * quit. Run splits a line into a verb and the rest of the line. Each verb either advances time,
 * fires a button, toggle or touch control found by object name, taps a key, or prints what can be
 * seen. Commands that fire a control follow it with EngineHost.Frame, which runs before the next
 * line is read. Find and Show both scan the active GameObjects, so their results follow the order
 * that FindObjectsOfType returns.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The engine's part: registers the scenes, loads GameLoader and runs frames, taking one command a
/// line from standard input until the input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        EngineHost.LoadScene("GameLoader");
        string line;
        // HasQuit is tested before each read, so once a command quits the game no further line is
        // taken. A null from ReadLine means the input has ended.
        while (!EngineHost.HasQuit && (line = Console.ReadLine()) != null)
        {
            Commands.Run(line);
        }
    }
}

/// <summary>A touch area, as Unity's event trigger would call the scripts on press and release.</summary>
public class TouchControl : MonoBehaviour
{
    public UnityEvent down = new UnityEvent();
    public UnityEvent up = new UnityEvent();
}

public static class Commands
{
    public static void Run(string line)
    {
        // A count of 2 keeps everything after the first space as one argument, so a name that
        // contains spaces stays whole. Leading spaces that remain on that rest are removed by the
        // Trim below.
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        // A blank or all-space line gives no words and is skipped without output.
        if (words.Length == 0)
        {
            return;
        }
        // A verb with no argument gets an empty string. That string then fails the parse or lookup
        // below and prints that command's message, so "wait" alone prints "Not a number of
        // seconds: ".
        string arg = words.Length > 1 ? words[1].Trim() : "";
        float seconds;
        KeyCode key;
        switch (words[0])
        {
            case "wait":
                // InvariantCulture makes the dot the decimal mark on any locale, so "wait 1.5"
                // always means one and a half seconds.
                if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    EngineHost.Run(seconds);
                }
                else
                {
                    Console.WriteLine("Not a number of seconds: " + arg);
                }
                break;
            case "click":
                Click(arg);
                break;
            case "down":
            case "up":
                // down and up share one lookup. The verb itself chooses which of the two events is
                // invoked.
                TouchControl touch = Find<TouchControl>(arg);
                if (touch == null)
                {
                    Console.WriteLine("No touch control named " + arg);
                    break;
                }
                (words[0] == "down" ? touch.down : touch.up).Invoke();
                EngineHost.Frame();
                break;
            case "key":
                // Without the ignoreCase flag, Enum.TryParse matches names by case, so "Space"
                // parses and "space" does not. A numeric string also parses as the key with that
                // value.
                if (!Enum.TryParse(arg, out key))
                {
                    Console.WriteLine("No key named " + arg);
                    break;
                }
                // The key is pressed, one frame runs, and then it is released, so it is held down
                // for exactly one frame.
                EngineHost.Press(key);
                EngineHost.Frame();
                EngineHost.Release(key);
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>The component T on the active object of that name.</summary>
    public static T Find<T>(string name) where T : Component
    {
        // Returns the first match in scan order. If several active objects share a name, the one
        // returned depends on that order. An object with the right name but without a T is passed
        // over and the search goes on. The result is null when nothing matches.
        foreach (GameObject go in (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
        {
            T found = go.GetComponent<T>();
            if (go.name == name && found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>Clicks a button or flips a toggle, as a touch would, if it is interactable.</summary>
    static void Click(string name)
    {
        // A Slider or other Selectable with this name counts as not found, and so does no match at
        // all, because null is neither a Button nor a Toggle.
        Selectable s = Find<Selectable>(name);
        if (!(s is Button) && !(s is Toggle))
        {
            Console.WriteLine("No button or toggle named " + name);
            return;
        }
        // IsInteractable is also false when an enclosing CanvasGroup blocks interaction, so a
        // button on a panel whose group is not interactable is refused here.
        if (!s.IsInteractable())
        {
            Console.WriteLine(name + " is not interactable");
            return;
        }
        // A Button runs its onClick listeners directly. A Toggle goes through the isOn setter,
        // which raises onValueChanged when the value actually changes.
        if (s is Button)
        {
            ((Button)s).onClick.Invoke();
        }
        else
        {
            ((Toggle)s).isOn = !((Toggle)s).isOn;
        }
        EngineHost.Frame();
    }

    static string Hex(Color c)
    {
        // Each channel, from 0 to 1, is scaled to 0–255 and rounded. For example, r 0.5 gives
        // 127.5, which rounds to 128 and prints as "80".
        string hex = "#" + ((int)Math.Round(c.r * 255)).ToString("X2") + ((int)Math.Round(c.g * 255)).ToString("X2") + ((int)Math.Round(c.b * 255)).ToString("X2");
        // Opaque colours print as #RRGGBB alone. Anything with alpha below 1 adds its alpha, so a
        // clear black fader prints "#000000 alpha 0.00".
        return c.a < 1f ? hex + " alpha " + c.a.ToString("0.00") : hex;
    }

    /// <summary>One line an active object that a player can see: text, colour, alpha, interactable, outline, position.</summary>
    static void Show()
    {
        Console.WriteLine("In scene " + Application.loadedLevelName + ":");
        foreach (GameObject go in (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
        {
            StringBuilder seen = new StringBuilder();
            Text text = go.GetComponent<Text>();
            Graphic graphic = go.GetComponent<Graphic>();
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            Camera cam = go.GetComponent<Camera>();
            Selectable sel = go.GetComponent<Selectable>();
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            Outline outline = go.GetComponent<Outline>();
            // Text is itself a Graphic, so a label is reported by its words, and only other
            // graphics are reported by their colour.
            if (text != null)
            {
                seen.Append(", \"" + text.text + "\"");
            }
            else if (graphic != null)
            {
                seen.Append(", colour " + Hex(graphic.color));
            }
            if (sprite != null)
            {
                // A SpriteRenderer that is turned off is reported as hidden instead of by its
                // colour.
                seen.Append(sprite.enabled ? ", colour " + Hex(sprite.color) : ", hidden");
            }
            if (cam != null)
            {
                seen.Append(", background " + Hex(cam.backgroundColor) + ", size " + cam.orthographicSize.ToString("0.00"));
            }
            if (group != null)
            {
                seen.Append(", group alpha " + group.alpha.ToString("0.00") + (group.interactable ? "" : ", group not interactable"));
            }
            // Toggle and Slider are both Selectables, so each gets its state here and its
            // interactable flag in the test that follows.
            if (sel is Toggle)
            {
                seen.Append(((Toggle)sel).isOn ? ", on" : ", off");
            }
            if (sel is Slider)
            {
                seen.Append(", value " + ((Slider)sel).value.ToString("0.00"));
            }
            if (sel != null)
            {
                seen.Append(sel.IsInteractable() ? ", interactable" : ", not interactable");
            }
            if (outline != null && outline.enabled)
            {
                seen.Append(", outlined");
            }
            // Objects with none of these components, such as managers and empty holders, add
            // nothing to the line and are not printed.
            if (seen.Length > 0)
            {
                Vector3 p = go.transform.position;
                // The position is in world space, taken from transform.position, and only x and y
                // are printed.
                Console.WriteLine("  " + go.name + seen + ", at (" + p.x.ToString("0.00") + ", " + p.y.ToString("0.00") + ")");
            }
        }
    }
}
