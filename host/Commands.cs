// The player's input: reads one command a line (wait, press, drag, release, tap, click, type, key, dialog, show, prefs) and drives the frame loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Turns one text command at a time into simulated pointer, key and dialog input plus engine steps;
/// Start must run before Execute, and Stop ends the time server that Start created.
/// </summary>
public class Commands
{
    /// <summary>
    /// One frame at 60 frames a second. Press, drag, release, tap and key each step the engine by
    /// it, so the game reacts before the next command is read.
    /// </summary>
    const float Frame = 1f / 60f;
    Ntp.NtpResponder timeServer;

    /// <summary>Resets the engine, reads the save file, starts the time server, registers the scenes and loads the first.</summary>
    public void Start(string scene, string prefsFile)
    {
        Engine.Reset();
        UICamera.isOverUI = false;
        PlayerPrefs.FilePath = prefsFile;
        timeServer = new Ntp.NtpResponder();
        // Start(0) returns the port the responder listens on. GPManager is then pointed at that
        // port on the loopback address, so the game's time queries reach the responder.
        GPManager.NtpPort = timeServer.Start(0);
        GPManager.NtpServer = "127.0.0.1";
        Scenes.Register();
        // With a null scene the scenes are registered but none is loaded.
        if (scene != null) SceneManager.LoadNow(scene);
    }

    /// <summary>
    /// Calling this before Start does nothing, because timeServer is still null.
    /// </summary>
    public void Stop() => timeServer?.Stop();

    /// <summary>
    /// Invariant culture, so "0.5" parses the same on any locale; a malformed number throws.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>The object the scene builder named so, active ones first; NAME#N is the Nth active one of that name, counting from 1.</summary>
    public static GameObject Find(string name)
    {
        // An index is used only when the '#' comes after the first character and a whole number
        // follows it. "Btn#2" is the second active "Btn" and "Btn#0" is null, while "A#b" or "#3"
        // match that exact name.
        int hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int n))
            return n < 1 ? null : Engine.All().Where(g => g.name == name.Substring(0, hash) && g.activeInHierarchy).ElementAtOrDefault(n - 1);
        var all = Engine.All().Where(g => g.name == name).ToList();
        // Without an index an active match wins. An inactive one is returned only when no active
        // object has the name, and null when none has it.
        return all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault();
    }

    static Vector3 ScreenPos(GameObject go)
    {
        var cam = Camera.main;
        return cam != null ? cam.WorldToScreenPoint(go.transform.position) : go.transform.position;
    }

    static void Send(GameObject go, string message)
    {
        // Only active objects with an enabled Collider2D get the message, and DontRequireReceiver
        // keeps a missing handler from raising an error.
        if (go.activeInHierarchy && go.GetComponent<Collider2D>() is Collider2D c && c.enabled)
            go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Runs one command line and returns what it prints.</summary>
    public string Execute(string line)
    {
        // Empty entries are dropped, so repeated spaces make no empty words; a blank line or one
        // starting with # prints nothing.
        var a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#")) return "";
        int logged = Debug.History.Count;
        string result = "";
        // The second word is looked up for every command, even where it is a number or an answer,
        // as in wait, tap and dialog.
        GameObject go = a.Length > 1 ? Find(a[1]) : null;
        switch (a[0])
        {
            case "wait":
                Engine.Run(F(a[1]));
                break;
            case "press":
                if (go == null) return "no object " + a[1];
                // An explicit x y sets the pointer; otherwise it goes to the object's screen
                // position before button 0 is pressed and OnMouseDown is sent.
                Input.mousePosition = a.Length > 3 ? new Vector3(F(a[2]), F(a[3])) : ScreenPos(go);
                Input.Press(0);
                Send(go, "OnMouseDown");
                Engine.Step(Frame);
                break;
            case "drag":
            {
                if (go == null) return "no object " + a[1];
                Vector3 from = Input.mousePosition, to = new Vector3(F(a[2]), F(a[3]));
                // The pointer moves from where it is to x y over the given seconds, one frame per
                // sixtieth. For example, 0.5 s gives 30 frames, no duration gives 1, and anything
                // that rounds to 0 still gives 1.
                int frames = Math.Max(1, (int)Math.Round((a.Length > 4 ? F(a[4]) : Frame) * 60));
                for (int i = 1; i <= frames; i++)
                {
                    // i starts at 1, so the first frame already moves off the start point and the
                    // last lands exactly on x y.
                    Input.mousePosition = Vector3.Lerp(from, to, (float)i / frames);
                    Send(go, "OnMouseDrag");
                    Engine.Step(Frame);
                }
                break;
            }
            case "release":
                if (go == null) return "no object " + a[1];
                // Sends OnMouseUp at the current pointer position without moving the pointer.
                Send(go, "OnMouseUp");
                Engine.Step(Frame);
                break;
            case "tap":
                // No object gets a message here, so a tap reaches only code that reads Input.
                if (a.Length > 2) Input.mousePosition = new Vector3(F(a[1]), F(a[2]));
                Input.Press(0);
                Engine.Step(Frame);
                break;
            case "click":
                result = Click(a);
                break;
            case "type":
            {
                if (go == null) return "no object " + a[1];
                // The words after the name are rejoined with single spaces, so "type Name  Rex
                // Jr" sets "Rex Jr".
                string text = string.Join(" ", a.Skip(2));
                var input = go.GetComponent<UIInput>();
                if (input != null) input.value = text;
                // Without a UIInput, or when its label is null, the first UILabel on the object or
                // its children gets the text.
                var label = input?.label ?? go.GetComponentInChildren<UILabel>();
                if (label != null) label.text = text;
                break;
            }
            case "key":
                // Only escape is recognised; any other key just steps one frame.
                if (a.Length > 1 && a[1] == "escape") Input.PressKey(KeyCode.Escape);
                Engine.Step(Frame);
                break;
            case "dialog":
                if (AndroidDialog.Current == null) return "no dialog open";
                // Any answer other than "yes" counts as NO.
                AndroidDialog.Current.Answer(a[1] == "yes" ? AndroidDialogResult.YES : AndroidDialogResult.NO);
                break;
            case "show":
                result = go == null ? "no object " + a[1] : Show(go);
                break;
            case "prefs":
                result = string.Join("\n", a.Skip(1).Select(k => k + " = " +
                    (PlayerPrefs.HasKey(k) ? (PlayerPrefs.GetString(k, null) is string s && s != null ? "\"" + s + "\"" : PlayerPrefs.GetInt(k, 0).ToString()) : "(none)")));
                break;
            default:
                // Unknown commands and the no-object messages return early instead of setting
                // result.
                return "unknown command " + a[0];
        }
        return result;
    }

    /// <summary>What a UI button's On Click does: calls METHOD on a component of OBJ, or a static METHOD of the class OBJ.</summary>
    static string Click(string[] a)
    {
        // Needs at least OBJ and METHOD; otherwise the usage line is returned.
        if (a.Length < 3) return "click OBJ METHOD [ARG...]";
        var words = a.Skip(3).ToArray();
        var go = Find(a[1]);
        object target = null;
        MethodInfo m = null;
        object[] values = null;
        const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        // Only components on the object itself are searched: children are filtered out, inactive
        // components kept. They are tried in component order, and the first with a fitting
        // overload wins.
        if (go != null)
            foreach (var c in go.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.gameObject == go))
            {
                (m, values) = Pick(c.GetType().GetMethods(all), a[2], words);
                if (m != null) { target = m.IsStatic ? null : c; break; }
            }
        if (m == null)
        {
            // Otherwise OBJ is tried as a type name in the game's assembly, which needs the full
            // name including any namespace.
            var type = typeof(GPManager).Assembly.GetType(a[1]);
            // OBJ is reported missing only when it is neither an object nor a type; an object
            // without a fitting method falls through to "no method".
            if (type == null && go == null) return "no object " + a[1];
            if (type != null) (m, values) = Pick(type.GetMethods(all), a[2], words);
            if (m == null) return "no method " + a[2] + (words.Length > 0 ? " that takes " + string.Join(" ", words) : "");
            // An instance method reached through a type runs on the value of its static Instance
            // property, or else on the first loaded object of that type.
            if (!m.IsStatic) target = type.GetProperty("Instance")?.GetValue(null) ?? UnityEngine.Object.FindObjectOfType(type);
        }
        object ret;
        // An exception thrown inside the called method is reported by its message instead of
        // ending the run.
        try { ret = m.Invoke(target, values); }
        catch (TargetInvocationException e) { return "Exception: " + e.InnerException.Message; }
        // Void methods print nothing; others print, for example, "M returned 5", with a null
        // result shown as null.
        return m.ReturnType == typeof(void) ? "" : a[2] + " returned " + (ret ?? "null");
    }

    static readonly Dictionary<(Type, string), Delegate> Callbacks = new Dictionary<(Type, string), Delegate>();

    /// <summary>
    /// A callback argument: logs "METHOD callback: ARGS" when it is called. Each click of METHOD passes
    /// the same one, as a button passes the same handler, so the game's -= before += keeps it once.
    /// </summary>
    static Delegate Callback(Type t, string method)
    {
        // A cached delegate is returned as is, so repeated clicks hand the game the identical
        // instance.
        if (Callbacks.TryGetValue((t, method), out var known)) return known;
        // Builds a lambda with the delegate's own Invoke parameters, boxes each into an object
        // array and passes it to Called with the method name; it is compiled once and stored.
        var ps = t.GetMethod("Invoke").GetParameters().Select(p => System.Linq.Expressions.Expression.Parameter(p.ParameterType)).ToArray();
        var args = System.Linq.Expressions.Expression.NewArrayInit(typeof(object), ps.Select(p => System.Linq.Expressions.Expression.Convert(p, typeof(object))));
        var log = typeof(Commands).GetMethod(nameof(Called), BindingFlags.NonPublic | BindingFlags.Static);
        return Callbacks[(t, method)] = System.Linq.Expressions.Expression.Lambda(t, System.Linq.Expressions.Expression.Call(log, System.Linq.Expressions.Expression.Constant(method), args), ps).Compile();
    }

    /// <summary>
    /// A permissions result is spelled out as key=value pairs; other arguments use ToString, and
    /// null prints null.
    /// </summary>
    static void Called(string method, object[] args) =>
        Debug.Log(method + " callback: " + string.Join(", ", args.Select(a => a is AN_GrantPermissionsResult r
            ? string.Join(" ", r.Granted.Select(g => g.Key + "=" + g.Value)) : a?.ToString() ?? "null")));

    /// <summary>
    /// Any delegate-typed parameter counts as a callback and consumes no word.
    /// </summary>
    static bool IsCallback(ParameterInfo p) => typeof(Delegate).IsAssignableFrom(p.ParameterType);

    /// <summary>
    /// The overload of name whose parameters, callbacks aside, take the words in order, with its
    /// arguments; the fewest missing words first, then typed parameters before strings. (null, null) if none fits.
    /// </summary>
    static (MethodInfo, object[]) Pick(IEnumerable<MethodInfo> ms, string name, string[] words) =>
        ms.Where(m => m.Name == name)
          .Select(m => (m, values: Arguments(m, name, words), ps: m.GetParameters().Where(p => !IsCallback(p)).ToArray()))
          .Where(c => c.values != null)
          .OrderBy(c => c.ps.Count(p => !p.HasDefaultValue) > words.Length ? 1 : 0)
          .ThenBy(c => c.ps.Length - words.Length)
          .ThenBy(c => c.ps.Take(words.Length).Any(p => p.ParameterType == typeof(string)) ? 1 : 0)
          .Select(c => (c.m, c.values))
          .FirstOrDefault();

    /// <summary>The words, in order, to the parameters that are not callbacks; defaults for the rest. Null if a word doesn't fit or is left over.</summary>
    static object[] Arguments(MethodInfo m, string method, string[] words)
    {
        var ps = m.GetParameters();
        var values = new object[ps.Length];
        int w = 0;
        // Once the words run out, parameters get their declared default, else a zeroed value type,
        // else null. So Foo(int a, int b) with the single word "3" still fits, as (3, 0).
        for (int i = 0; i < ps.Length; i++)
        {
            var t = ps[i].ParameterType;
            // A word that fails to convert rejects this overload at once.
            if (IsCallback(ps[i])) values[i] = Callback(t, method);
            else if (w < words.Length) { if ((values[i] = Convert(words[w++], t)) == null) return null; }
            else values[i] = ps[i].HasDefaultValue ? ps[i].DefaultValue : t.IsValueType ? Activator.CreateInstance(t) : null;
        }
        // Words left over mean too few parameters, so the overload is rejected.
        return w == words.Length ? values : null;
    }

    /// <summary>The word as a value of type t, or null if it doesn't fit.</summary>
    static object Convert(string s, Type t)
    {
        // A string parameter takes any word, so it never rejects.
        if (t == typeof(string)) return s;
        if (t.IsEnum) return Enum.TryParse(t, s, true, out var e) ? e : null;
        // bool takes true or false in any case, or 1 and 0.
        if (t == typeof(bool)) return bool.TryParse(s, out bool b) ? b : s == "1" ? true : s == "0" ? false : null;
        // int, long and short use the integer style, so "2.5" does not fit an int; float and
        // double accept decimals and exponents.
        bool whole = t == typeof(int) || t == typeof(long) || t == typeof(short);
        if (whole || t == typeof(float) || t == typeof(double))
        {
            if (!double.TryParse(s, whole ? NumberStyles.Integer : NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return null;
            // The parsed double is converted to the parameter's type; a value outside its range,
            // such as 40000 for a short, does not fit.
            try { return System.Convert.ChangeType(d, t, CultureInfo.InvariantCulture); }
            catch (OverflowException) { return null; }
        }
        // A Unity object parameter takes an object name and becomes the GameObject itself or its
        // component of that type. No such object or component means the word does not fit.
        if (typeof(UnityEngine.Object).IsAssignableFrom(t)) { var g = Find(s); return t == typeof(GameObject) ? g : g?.GetComponent(t); }
        return null;
    }

    /// <summary>Active state, position, and what the object shows: label text, sprite name, clip, bar.</summary>
    public static string Show(GameObject go)
    {
        var sb = new StringBuilder();
        // One line: name, active state and world position, then a field for each component
        // present, with numbers to two decimals in invariant culture.
        sb.Append(go.name).Append(go.activeInHierarchy ? " active" : " inactive").Append(" at ").Append(go.transform.position);
        if (go.GetComponent<UILabel>() is UILabel l) sb.Append(" label=\"").Append(l.text).Append('"');
        if (go.GetComponent<UISprite>() is UISprite s) sb.Append(" sprite=").Append(s.spriteName).Append(" alpha=").Append(s.alpha.ToString("F2", CultureInfo.InvariantCulture));
        // The clip appears only while the animator has a current clip.
        if (go.GetComponent<tk2dSpriteAnimator>() is tk2dSpriteAnimator an && an.CurrentClip != null) sb.Append(" clip=").Append(an.CurrentClip.name);
        if (go.GetComponent<UIScrollBar>() is UIScrollBar b) sb.Append(" bar=").Append(b.barSize.ToString("F2", CultureInfo.InvariantCulture));
        if (go.GetComponent<UISlider>() is UISlider sl) sb.Append(" slider=").Append(sl.value.ToString("F2", CultureInfo.InvariantCulture));
        if (go.GetComponent<GUIText>() is GUIText gt) sb.Append(" text=\"").Append(gt.text).Append('"');
        return sb.ToString();
    }
}
