/*
 * Runs one typed command line at a time against the live scene. Run splits the line into a command
 * word and an argument, then hands it to ReInput, to Engine.Run, to a button's onClick, or to the
 * Set and Show helpers. Controls are found by exact name through Active, which skips objects that
 * are not active in the hierarchy and Selectables that are not interactable, so a hidden or
 * disabled control cannot be clicked or set. Show prints the visible UI values first, then groups
 * the sprite roots the main camera sees by name. Run returns true for every command except quit.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's typed commands, one a line: press/release ACTION, wait SECONDS, click NAME,
/// set NAME VALUE, show, quit.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Printed for any unrecognised command word. The list of actions is only text: press and
    /// release pass their argument straight to ReInput without checking it against this list.
    /// </summary>
    private const string Help = "Commands: press ACTION, release ACTION, wait SECONDS, click NAME, set NAME VALUE, show, quit"
        + " (actions: Fire, Boost, Pause, Turn Left, Turn Right)";

    /// <summary>Runs one command line; false on quit.</summary>
    public static bool Run(string line, TextWriter output)
    {
        line = line.Trim();
        // Only the first space separates the command from its argument, so "set Volume 0.5" gives
        // the command "set" and the argument "Volume 0.5". A line with no space gets an empty
        // argument.
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
        // The command word is matched case-insensitively, but the argument keeps its case, so
        // object names must match exactly.
        switch (command.ToLowerInvariant())
        {
            // A blank or all-space line trims to empty and is ignored without printing help.
            case "":
                break;
            case "press":
                ReInput.Press(arg);
                break;
            case "release":
                ReInput.Release(arg);
                break;
            case "wait":
                // Invariant culture makes "0.5" parse the same under any machine locale. A number
                // that fails to parse only prints the message.
                if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                {
                    Engine.Run(seconds);
                }
                else
                {
                    output.WriteLine("wait needs a number of seconds");
                }
                break;
            case "click":
                // The lookup fails, and the "No button" message is printed, for a button that is
                // inactive or not interactable as well as for an unknown name.
                Button button = Active<Button>(arg);
                if (button != null)
                {
                    // onClick is invoked directly, so the listeners run without any pointer or
                    // EventSystem event.
                    button.onClick.Invoke();
                }
                else
                {
                    output.WriteLine("No button named " + arg);
                }
                break;
            case "set":
                Set(arg, output);
                break;
            case "show":
                Show(output);
                break;
            case "quit":
                return false;
            default:
                output.WriteLine(Help);
                break;
        }
        return true;
    }

    /// <summary>set NAME VALUE: a Slider value, a Toggle on/off, a dropdown index or an input field's text.</summary>
    private static void Set(string arg, TextWriter output)
    {
        // The argument is split the same way as in Run: the first word is the control name and the
        // trimmed rest is the value.
        int space = arg.IndexOf(' ');
        string name = space < 0 ? arg : arg.Substring(0, space);
        string value = space < 0 ? "" : arg.Substring(space + 1).Trim();
        float number;
        // The value is parsed once, up front; isNumber then decides whether a slider or dropdown
        // with that name can take it.
        bool isNumber = float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        Slider slider = Active<Slider>(name);
        Toggle toggle = Active<Toggle>(name);
        TMP_Dropdown dropdown = Active<TMP_Dropdown>(name);
        TMP_InputField input = Active<TMP_InputField>(name);
        // Controls are tried in a fixed order: slider, toggle, dropdown, then input field. If
        // several share a name, the first that accepts the value wins. For example, "set X 3" with
        // a dropdown and an input both named X sets the dropdown's index, not the input's text.
        if (slider != null && isNumber)
        {
            slider.value = number;
        }
        else if (toggle != null && (value == "on" || value == "off"))
        {
            // Only the exact lowercase words on and off are accepted for a toggle; any other value
            // falls through to the later branches.
            toggle.isOn = value == "on";
        }
        else if (dropdown != null && isNumber)
        {
            // The cast truncates toward zero, so 1.9 selects index 1.
            dropdown.value = (int)number;
        }
        else if (input != null)
        {
            input.text = value;
            // onEndEdit is raised by hand with the same value, so listeners that react to a
            // finished edit run. An input field accepts any value, including an empty one.
            input.onEndEdit.Invoke(value);
        }
        else
        {
            output.WriteLine("No control named " + name + " takes " + (value.Length > 0 ? value : "no value"));
        }
    }

    /// <summary>The screen: visible texts and controls, then what the main camera sees, with the sprites' sorting orders.</summary>
    private static void Show(TextWriter output)
    {
        // Every component in the scene is scanned, so one object can print several lines, one for
        // each of its components that matches below.
        foreach (Component c in Object.FindObjectsOfType<Component>())
        {
            if (!Visible(c))
            {
                continue;
            }
            // A TMP text whose face or vertex colour has zero alpha yields null and is skipped. A
            // dropdown with no options shows an empty choice and the range "0..-1".
            string shown = c switch
            {
                TMP_Text t when t.faceColor.a > 0 && t.color.a > 0 => t.text,
                TextMesh t => t.text,
                Slider s => "[" + s.value.ToString("0.00", CultureInfo.InvariantCulture) + "]",
                Toggle t => t.isOn ? "[on]" : "[off]",
                TMP_Dropdown d => "[" + (d.options.Count > 0 ? d.options[d.value].text : "") + "] (option " + d.value + " of 0.." + (d.options.Count - 1) + ")",
                TMP_InputField i => "[" + i.text + "]",
                _ => null,
            };
            // Null and empty results are skipped, so empty texts and unmatched component types
            // print nothing.
            if (!string.IsNullOrEmpty(shown))
            {
                // Spawned clones lose their "(Clone)" suffix, so they print under the same name as
                // the prefab.
                output.WriteLine(c.name.Replace("(Clone)", "") + ": " + Plain(shown));
            }
        }

        Camera cam = Camera.main;
        if (cam == null)
        {
            return;
        }
        output.WriteLine("Camera at " + At(cam.transform.position) + ", size " + cam.orthographicSize.ToString("0.0", CultureInfo.InvariantCulture) + ", sees:");
        SortedDictionary<string, List<string>> seen = new SortedDictionary<string, List<string>>();
        HashSet<Transform> roots = new HashSet<Transform>();
        foreach (SpriteRenderer s in Object.FindObjectsOfType<SpriteRenderer>())
        {
            Transform root = s.transform.root;
            // roots.Add returns false for a root already counted, so each root is listed once,
            // however many of its sprites are visible.
            if (s.enabled && s.gameObject.activeInHierarchy && s.isVisible && roots.Add(root))
            {
                string name = root.name.Replace("(Clone)", "").Trim();
                if (!seen.TryGetValue(name, out List<string> at))
                {
                    seen[name] = at = new List<string>();
                }
                // Each entry lists the sorting order of every sprite under that root, joined by
                // slashes, for example "(0.0, 5.0) order 0/1/1".
                at.Add(At(root.position) + " order " + string.Join("/", root.GetComponentsInChildren<SpriteRenderer>().Select(r => r.sortingOrder)));
            }
        }
        // SortedDictionary orders the groups alphabetically by name, so the output is stable. The
        // "x" count is the number of distinct roots with that name.
        foreach (KeyValuePair<string, List<string>> group in seen)
        {
            output.WriteLine("  " + group.Key + " x" + group.Value.Count + ": " + string.Join(" ", group.Value));
        }
    }

    /// <summary>The active object of that name that has a T (an interactable one, for a control).</summary>
    private static T Active<T>(string name) where T : Component
    {
        // The first match in the order FindObjectsOfType returns wins. Among duplicate names, this
        // code does not fix which one that is.
        foreach (T c in Object.FindObjectsOfType<T>())
        {
            if (c.name == name && c.gameObject.activeInHierarchy && (!(c is Selectable s) || s.interactable))
            {
                return c;
            }
        }
        return null;
    }

    /// <summary>Active, enabled and not squashed to zero width (the menus' hidden state).</summary>
    private static bool Visible(Component c)
    {
        // A disabled Behaviour, such as a text or slider, counts as hidden even on an active
        // object.
        if (!c.gameObject.activeInHierarchy || (c is Behaviour b && !b.enabled))
        {
            return false;
        }
        // Any ancestor with a zero x scale hides the component. This is how the menu scene's story
        // panels start, at scale (0, 1, 1).
        for (Transform t = c.transform; t != null; t = t.parent)
        {
            if (t.localScale.x == 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>The text without its rich-text tags (an indent becomes a gap).</summary>
    private static string Plain(string text)
    {
        // Indents are replaced before the general tag strip, which would otherwise delete them
        // leaving no gap. Newlines then become " | ", so each item stays on one output line.
        text = Regex.Replace(text, "<indent=[^>]*>", "  ");
        return Regex.Replace(text, "<[^>]*>", "").Trim().Replace("\n", " | ");
    }

    private static string At(Vector3 p)
    {
        // One decimal place in the invariant culture, for example "(12.3, -4.0)".
        return "(" + p.x.ToString("0.0", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.0", CultureInfo.InvariantCulture) + ")";
    }
}
