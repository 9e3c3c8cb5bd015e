// The host's commands: engine events only (clicks, keys, axes, the mouse, triggers, animation
// events, frames), and "show", the renderer's stand-in, which prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Turns one text command at a time into engine input, then advances the game by handing control to
/// Engine.Frame. Start registers the scene builders and prefabs before loading scene 0, so it must
/// run before any Run. In Run, the input commands (key, axis, scroll, mouse, press) write Engine's
/// input state before the frame. The object commands (click, enter/leave, trigger, anim) are
/// wrapped in an Action that is passed to Engine.Frame together with the frame. Names are resolved
/// through Find, which prints a notice for a missing object. Show and Print walk the active
/// hierarchy recursively and write one text line per object.
/// </summary>
public static class Host
{
    /// <summary>
    /// Registers the scenes and prefabs, loads scene 0 and runs its first frame.
    /// </summary>
    public static void Start()
    {
        Engine.Scenes[0] = Scenes.Title;
        Engine.Scenes[1] = Scenes.Hub;
        Engine.Scenes[2] = Scenes.Cave;
        Scenes.Prefabs();
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    /// <summary>
    /// One command, then one frame (n frames for "frames n"); "show" prints after its frame.
    /// </summary>
    public static void Run(string line)
    {
        // Empty entries are dropped, so a blank or all-space line returns at once and runs no
        // frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        // rest keeps everything after the command word, spaces included, so "click Main Camera"
        // finds "Main Camera", while words splits it.
        string rest = line.Trim().Substring(words[0].Length).Trim();
        Action events = null;
        switch (words[0])
        {
            case "click":
                events = () => Click(Find(rest));
                break;
            case "key":
                // Only Q, E and F parse; any other name makes Enum.Parse throw, and a missing word
                // throws on words[1].
                Engine.KeysDown.Add(Enum.Parse<KeyCode>(words[1]));
                break;
            case "axis":
                // Number parses with the invariant culture, so "0.5" reads as one half whatever
                // the machine's locale.
                Engine.Axes["Horizontal"] = Number(words[1]);
                Engine.Axes["Vertical"] = Number(words[2]);
                break;
            case "scroll":
                Engine.Axes["Mouse ScrollWheel"] = Number(words[1]);
                break;
            case "mouse":
                Engine.MousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                break;
            case "press":
                Engine.MouseButtonsDown.Add(int.Parse(words[1]));
                break;
            case "enter":
            case "leave":
                events = () => Pointer(Find(rest), words[0] == "enter");
                break;
            // Any word other than "enter" after "trigger" counts as an exit, and the two object
            // names come from single words, so they cannot contain spaces.
            case "trigger":
                events = () =>
                {
                    if (words[1] == "enter")
                    {
                        Engine.TriggerEnter(Find(words[2]), Find(words[3]));
                    }
                    else
                    {
                        Engine.TriggerExit(Find(words[2]), Find(words[3]));
                    }
                };
                break;
            case "anim":
                events = () => Engine.Send(Find(words[1]), words[2]);
                break;
            case "frames":
                // Counting from 1 runs n−1 frames here, and the Engine.Frame after the switch
                // makes n: "frames 3" gives two frames here plus one, 3 in all. "frames 0" and
                // "frames 1" still run that one frame.
                for (int i = 1; i < int.Parse(words[1]); i++)
                {
                    Engine.Frame();
                }
                break;
            case "show":
                // show runs its single frame here and returns before the frame below, so the
                // printout shows the state after exactly one frame.
                Engine.Frame();
                System.Console.Write(Show(rest));
                return;
            default:
                // An unknown command still falls through to the frame below, with no events.
                System.Console.WriteLine("unknown command: " + line);
                break;
        }
        Engine.Frame(events);
    }

    /// <summary>
    /// The active objects under name (all roots when empty) as an indented tree, with what each
    /// shows: text, sprite, toggle, slider, a locked button, the canvas in front.
    /// </summary>
    public static string Show(string name = "")
    {
        var output = new StringBuilder();
        // A name that isn't found gives null, which the filter below skips after Find has printed
        // its notice.
        IEnumerable<GameObject> tops = name == "" ? Engine.Roots.Where(root => root.activeSelf) : new[] { Find(name) };
        // front is the highest sortingOrder among active root canvases, or 0 when there are none.
        // In the cave, MapLevel1 has 1 and the other canvases 0, so only MapLevel1 is marked in
        // front.
        int front = Engine.Roots.Where(root => root.activeSelf).Select(root => root.GetComponent<Canvas>()).Where(c => c != null).Select(c => c.sortingOrder).DefaultIfEmpty().Max();
        foreach (GameObject top in tops.Where(t => t != null))
        {
            Print(top, 0, front, output);
        }
        return output.ToString();
    }

    static void Print(GameObject go, int depth, int front, StringBuilder output)
    {
        string indent = new string(' ', depth * 2);
        var parts = new List<string> { go.name };
        TextMeshProUGUI text = go.GetComponent<TextMeshProUGUI>();
        if (text != null && text.enabled && text.text != "")
        {
            // Continuation lines of a multi-line text are indented under their object so the tree
            // stays aligned.
            parts.Add("\"" + text.text.Replace("\n", "\n" + indent + "  ") + "\"");
        }
        Image image = go.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null)
        {
            parts.Add("[" + image.sprite.name + "]");
        }
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null)
        {
            parts.Add(toggle.isOn ? "(on)" : "(off)");
        }
        Slider slider = go.GetComponent<Slider>();
        if (slider != null)
        {
            // "0.#" prints at most one decimal: a value of 12 shows as "12" and 2.5 as "2.5".
            parts.Add($"<{slider.value:0.#}/{slider.maxValue:0.#}>");
        }
        Button button = go.GetComponent<Button>();
        if (button != null && !button.interactable)
        {
            parts.Add("(locked)");
        }
        Canvas canvas = go.GetComponent<Canvas>();
        // Every canvas whose order equals front is marked, nested ones included, so canvases that
        // tie are all marked.
        if (canvas != null && canvas.sortingOrder == front)
        {
            parts.Add("(in front)");
        }
        Camera camera = go.GetComponent<Camera>();
        if (camera != null)
        {
            parts.Add($"fov {camera.fieldOfView:0.#}" + (camera.enabled ? "" : " (off)"));
        }
        Transform t = go.transform;
        // Only root objects without a canvas report a position. Hub's cave at (3, 2) prints "at
        // (3, 2)".
        if (depth == 0 && canvas == null && (t.localPosition.x != 0 || t.localPosition.y != 0))
        {
            parts.Add($"at ({t.localPosition.x:0.##}, {t.localPosition.y:0.##})");
        }
        if (t.localRotation.z != 0)
        {
            // For a turn about z, z = sin(θ/2) and w = cos(θ/2), so 2·atan2(z, w) gives θ. A 90°
            // turn has z = w ≈ 0.707, atan2 gives 45°, and doubling prints "turned 90°".
            parts.Add($"turned {2 * Math.Atan2(t.localRotation.z, t.localRotation.w) * 180 / Math.PI:0.#}°");
        }
        output.AppendLine(indent + string.Join(" ", parts));
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            // Inactive children and everything under them are left out, just as inactive roots are
            // in Show.
            if (child.activeSelf)
            {
                Print(child, depth + 1, front, output);
            }
        }
    }

    static GameObject Find(string name)
    {
        // GameObject.Find only sees active objects, so a hidden panel reads as "not found".
        GameObject go = GameObject.Find(name);
        if (go == null)
        {
            System.Console.WriteLine("not found: " + name);
        }
        return go;
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// A button reacts only while interactable; a toggle flips, which calls its value change.
    /// </summary>
    static void Click(GameObject go)
    {
        Button button = go?.GetComponent<Button>();
        // A disabled or locked button's onClick is skipped. The toggle check is independent, so an
        // object with both components gets both effects.
        if (button != null && button.enabled && button.interactable)
        {
            button.onClick.Invoke();
        }
        Toggle toggle = go?.GetComponent<Toggle>();
        if (toggle != null)
        {
            toggle.isOn = !toggle.isOn;
        }
    }

    /// <summary>
    /// The mouse reaches an object without a collider or with an enabled one: OnMouseEnter/Exit
    /// and the EventSystems pointer handlers.
    /// </summary>
    static void Pointer(GameObject go, bool enter)
    {
        // A null object returns quietly, since Find has already reported it. An object with no
        // Collider2D counts as reached.
        Collider2D collider = go?.GetComponent<Collider2D>();
        if (go == null || (collider != null && !collider.enabled))
        {
            return;
        }
        Engine.Send(go, enter ? "OnMouseEnter" : "OnMouseExit");
        // GetComponent returns only the first component implementing the interface, and it is
        // called only while enabled; a disabled first handler hides any later one.
        if (enter && go.GetComponent<IPointerEnterHandler>() is Behaviour enterHandler && enterHandler.enabled)
        {
            ((IPointerEnterHandler)enterHandler).OnPointerEnter(new PointerEventData());
        }
        if (!enter && go.GetComponent<IPointerExitHandler>() is Behaviour exitHandler && exitHandler.enabled)
        {
            ((IPointerExitHandler)exitHandler).OnPointerExit(new PointerEventData());
        }
    }
}
