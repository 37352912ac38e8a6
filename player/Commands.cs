// The start's typed commands, turned into what a finger does on the device. Run returns the command as
// frame steps: the caller runs one frame between steps, in real time (the start) or at full speed (the tests).
// As on the device, the EventSystem hands the input on inside the next frame's Update.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Turns one typed line into input on the scene's objects. The output writer receives every report,
/// error and screen dump. Run must be stepped to its end before the next line is given, because
/// each step leaves one frame for the EventSystem to deliver the queued input.
/// </summary>
public class Commands
{
    /// <summary>
    /// Printed for any line whose verb or word count matches no branch, and also for a wait whose
    /// number does not parse.
    /// </summary>
    const string Usage = "commands: screen | click NAME | type NAME TEXT | tap NAME | drag NAME X1 Y1 X2 Y2 | wait SECONDS | quit";

    readonly TextWriter output;

    public Commands(TextWriter output)
    {
        this.output = output;
    }

    /// <summary>
    /// Set only by "quit". Run stops nothing itself, so the caller has to check this flag after the
    /// command's steps are done.
    /// </summary>
    public bool QuitRequested { get; private set; }

    public IEnumerator Run(string line)
    {
        // Null separators split on any whitespace, and empty entries are dropped, so "click
        // playBtn" gives two words. A blank line gives zero words and no steps.
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) yield break;
        string verb = words[0];
        if (verb == "screen")
        {
            output.Write(Screen());
        }
        else if (verb == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            // The deadline comes from game time. The 1e-4 margin stops float rounding from costing
            // one more frame. "wait 0.5" at 60 frames a second yields about 30 frames, and zero or
            // a negative number yields none.
            float end = Time.time + seconds;
            while (Time.time < end - 1e-4f) yield return null;
        }
        else if (verb == "quit")
        {
            QuitRequested = true;
        }
        else if ((verb == "click" || verb == "tap") && words.Length == 2 || verb == "type" && words.Length >= 2 || verb == "drag" && words.Length == 6)
        {
            GameObject target = Find(words[1]);
            // The loading check comes before the missing-target check, so while input is closed
            // even an unknown name reports "input dropped".
            if (!InputOpen())
            {
                output.WriteLine("input dropped: the screen is loading");
            }
            else if (target == null)
            {
                output.WriteLine("no active " + words[1]);
            }
            else if (verb == "click")
            {
                Click(target);
                // Handle only queues the click, so this frame step lets the EventSystem deliver it
                // before Run returns control.
                yield return null;
            }
            else if (verb == "type")
            {
                // The text is everything after the name in the trimmed line, so inner spacing is
                // kept: "type nameInput  Bob  Lee" gives "Bob  Lee", and "type nameInput" gives
                // "".
                Type(target, line.Trim().Substring(line.Trim().IndexOf(words[1], StringComparison.Ordinal) + words[1].Length).Trim());
                yield return null;
            }
            else if (verb == "tap")
            {
                // A tap is a pointer down then a pointer up at the screen centre, sent as separate
                // events with no click event between them.
                PointerEventData data = Pointer(target, Center());
                Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
                Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
                yield return null;
            }
            else
            {
                // The invariant culture means "1.5" parses the same whatever the machine's locale
                // is.
                float[] p = words.Skip(2).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
                // Each step of Drag becomes one frame step of Run, so a drag takes 14 frames in
                // all: one after the press, 12 moves and one after the release.
                IEnumerator drag = Drag(target, new Vector2(p[0], p[1]), new Vector2(p[2], p[3]));
                while (drag.MoveNext()) yield return null;
            }
        }
        else
        {
            output.WriteLine(Usage);
        }
    }

    /// <summary>
    /// Centre in pixels: a 1080 by 1920 screen gives (540, 960).
    /// </summary>
    static Vector2 Center()
    {
        return new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
    }

    // While the EventSystem object is off (the loading HUD), the device takes no input.
    static bool InputOpen()
    {
        return EventSystem.current != null && EventSystem.current.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Only a Button on the target object itself counts, not one on a parent. It is reported off
    /// when the component is disabled.
    /// </summary>
    void Click(GameObject target)
    {
        Button button = target.GetComponent<Button>();
        if (button == null) output.WriteLine(target.name + " is not a button");
        else if (!button.enabled) output.WriteLine(target.name + " is off");
        else Handle(() => button.onClick.Invoke());
    }

    /// <summary>
    /// The text is set first, then onEndEdit fires with the same string, as when editing finishes
    /// on the device.
    /// </summary>
    void Type(GameObject target, string text)
    {
        InputField field = target.GetComponent<InputField>();
        if (field == null)
        {
            output.WriteLine(target.name + " is not an input field");
            return;
        }
        Handle(() =>
        {
            field.text = text;
            field.onEndEdit.Invoke(text);
        });
    }

    /// <summary>
    /// Press, one frame, begin drag, then 12 moves each followed by a frame, then end and release.
    /// Engine.SetFinger is given every position and null once the finger lifts.
    /// </summary>
    IEnumerator Drag(GameObject target, Vector2 from, Vector2 to)
    {
        const int steps = 12;
        PointerEventData data = Pointer(target, from);
        Engine.SetFinger(from);
        Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
        yield return null;
        Send<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
        for (int i = 1; i <= steps; i++)
        {
            // Even steps along the line, with the last one exactly at `to`: from (0,0) to (120,0)
            // each move is (10,0).
            Vector2 p = Vector2.Lerp(from, to, (float)i / steps);
            // The delta is taken before the position is overwritten, so it is the movement since
            // the previous step.
            data.delta = p - data.position;
            data.position = p;
            Engine.SetFinger(p);
            Send<IDragHandler>(target, h => h.OnDrag(data));
            yield return null;
        }
        Send<IEndDragHandler>(target, h => h.OnEndDrag(data));
        Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
        Engine.SetFinger(null);
        yield return null;
    }

    static PointerEventData Pointer(GameObject target, Vector2 position)
    {
        return new PointerEventData(EventSystem.current) { position = position, pointerEnter = target };
    }

    // As the EventSystem does: the event goes to the first object up the hierarchy that handles it.
    void Send<T>(GameObject target, Action<T> call) where T : class
    {
        // Walks up from the target. The first object with any active, enabled handler of T gets
        // the event on all of those handlers, and the walk stops there. Components that are not
        // Behaviours always count. If no object up to the root handles T, nothing is sent and
        // nothing is reported.
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            T[] handlers = t.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
            if (handlers.Length == 0) continue;
            // Each handler is wrapped on its own, so one throwing handler does not keep the others
            // from running.
            foreach (T h in handlers) Handle(() => call(h));
            return;
        }
    }

    void Handle(Action action)
    {
        // EventSystem.current is used without a null check. Run only reaches here after InputOpen
        // has found it. An exception is logged and printed as "error: ..." so the session goes on.
        EventSystem.current.Handle(() =>
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                output.WriteLine("error: " + e.Message);
            }
        });
    }

    // An active object by name (a copy's "(Clone)" may be left out), or by a path's last parts ("WaitingUI/playBtn").
    public static GameObject Find(string name)
    {
        foreach (GameObject go in Active())
        {
            // "(Clone)" is stripped from the whole path, so "WaitingUI/playBtn" matches
            // "WaitingUI(Clone)/playBtn". The leading "/" makes a suffix match start only at a
            // whole name: "UI/playBtn" does not match "/WaitingUI/playBtn".
            string path = "/" + Path(go).Replace("(Clone)", "");
            // The first match in Active's order wins, so with duplicate names the earliest in
            // depth-first order is returned.
            if (go.name == name || go.name == name + "(Clone)" || (name.Contains("/") && path.EndsWith("/" + name, StringComparison.Ordinal))) return go;
        }
        return null;
    }

    static IEnumerable<GameObject> Active()
    {
        // Roots are pushed in reverse and children last to first, so objects pop in scene order,
        // depth first, each parent before its children. An inactive object is skipped with its
        // whole subtree.
        Stack<Transform> todo = new Stack<Transform>(Engine.SceneRoots.Reverse().Select(r => r.transform));
        while (todo.Count > 0)
        {
            Transform t = todo.Pop();
            if (!t.gameObject.activeInHierarchy) continue;
            yield return t.gameObject;
            for (int i = t.childCount - 1; i >= 0; i--) todo.Push(t.GetChild(i));
        }
    }

    static string Path(GameObject go)
    {
        // Names from the root down, joined by "/", with no leading slash.
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    // The game state, the cars, and every active UI element: name, text, sprite, button on/off.
    public static string Screen()
    {
        StringBuilder s = new StringBuilder();
        GameManager game = GameManager.Instance;
        SaveManager save = SaveManager.Instance;
        // The header line reads GameManager.Instance and SaveManager.Instance directly, so both
        // must exist when Screen is called.
        s.AppendFormat("state: {0}  mode: {1}  rank level: {2}  coins: {3}  car: {4}  victory camera: {5}\n", game.gameState, game.gameMode,
            save.playerLevel, save.coinCount, save.playerCarID, game.victoryCm.activeSelf ? "on" : "off");
        foreach (GameObject go in Active())
        {
            Car car = go.GetComponent<Car>();
            if (car != null)
            {
                // The player shows as "player" and an AI car by its carInfoItem name. The position
                // is x and z to one decimal, and the heading is the y angle in whole degrees. A
                // child TextMesh, such as the kill tip, is appended when present.
                string who = car is PlayerCar ? "player" : car.carInfoItem.Name;
                TextMesh tip = go.GetComponentInChildren<TextMesh>();
                s.AppendFormat(CultureInfo.InvariantCulture, "car {0} at ({1:F1}, {2:F1}) heading {3:F0}{4}{5}\n", who, go.transform.position.x,
                    go.transform.position.z, go.transform.eulerAngles.y, car.GetWillDie() ? " falling" : "", tip != null ? " tip " + tip.text : "");
            }
            // Only UI elements, whose transform is a RectTransform, get a UI line. A car object
            // reaches this point but is skipped here.
            if (!(go.transform is RectTransform)) continue;
            List<string> parts = new List<string>();
            Button button = go.GetComponent<Button>();
            if (button != null) parts.Add(button.enabled ? "[button on]" : "[button off]");
            InputField field = go.GetComponent<InputField>();
            if (field != null) parts.Add("[input \"" + field.text + "\"]");
            Text text = go.GetComponent<Text>();
            if (text != null)
            {
                Color c = text.color;
                bool white = c.r == 1 && c.g == 1 && c.b == 1;
                // Newlines are escaped so each element stays on one line. Pure white is omitted,
                // and other colours print as rounded 0–255 values with alpha ignored: red (1,0,0)
                // gives "colour 255,0,0".
                parts.Add("\"" + text.text.Replace("\n", "\\n") + "\"" + (white ? "" : string.Format(" colour {0},{1},{2}", Mathf.Round(c.r * 255), Mathf.Round(c.g * 255), Mathf.Round(c.b * 255))));
            }
            Image image = go.GetComponent<Image>();
            if (image != null && image.sprite != null) parts.Add("sprite " + image.sprite.name);
            // An element with nothing to show is still listed when it is a root, so every page
            // root appears even if it is empty.
            if (parts.Count > 0 || go.transform.parent == null) s.AppendLine(Path(go) + (parts.Count > 0 ? ": " + string.Join(" ", parts) : ""));
        }
        return s.ToString();
    }
}
