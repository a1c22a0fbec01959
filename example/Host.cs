// The host's commands (see README): run frames, touch, keys, buttons, messages to behaviours,
// scrolling, and showing objects and saved values. No game logic lives here.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public class Host
    {
        public Host(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string prefsFile = "playerprefs.txt")
        {
            EngineHost.Start(Scene.Build, "Main", platform, prefsFile);
        }

        static void Say(string line) => EngineHost.Output?.Invoke(line);

        /// <summary>Runs one command line; false once the program should stop.</summary>
        public bool Do(string line)
        {
            // Everything from the first '#' on is a remark and is cut off before splitting.
            // "frames 10 # wait" runs 10 frames, and a line holding only a remark does nothing.
            int hash = line.IndexOf('#');
            if (hash >= 0) line = line.Substring(0, hash);
            // A null separator array splits on any white space, and empty entries are dropped, so
            // runs of spaces or tabs count as one gap.
            var w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return true;
            Say("> " + string.Join(" ", w));
            // A name may hold spaces: it is the longest run of words that names an object.
            int n = 1;
            // Tries the longest run of words after the command first, then shrinks it; one-word
            // runs are never looked up because n already defaults to 1. For "call Main Camera
            // Shake", "Main Camera Shake" is tried, then "Main Camera"; if EngineHost.Find returns
            // an object for that, n becomes 2.
            for (int k = w.Length - 1; k > 1; k--)
                if (EngineHost.Find(string.Join(" ", w.Skip(1).Take(k))) != null) { n = k; break; }
            // Rebuilds the words as command, joined name, then the rest. The example above becomes
            // ["call", "Main Camera", "Shake"], so the cases below can use w[1] as the whole name.
            if (w.Length > 1) w = new[] { w[0], string.Join(" ", w.Skip(1).Take(n)) }.Concat(w.Skip(1 + n)).ToArray();
            switch (w[0])
            {
                case "frames": EngineHost.Run(int.Parse(w[1])); break;
                // Seconds become whole frames at 60 per second, read with a dot as the decimal
                // mark whatever the machine's culture. "2.5" gives 150 frames, and "0.01" gives
                // 0.6, which rounds to 1.
                case "seconds": EngineHost.Run((int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) * 60)); break;
                case "hold": EngineHost.Hold(true); break;
                case "release": EngineHost.Hold(false); break;
                // Key names match KeyCode members regardless of case, so "space" and "Space" both
                // work.
                case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
                case "click": Click(w[1]); break;
                // Every word after the method name is rejoined into one argument, so a string
                // argument may hold spaces; with no such words the argument is null.
                case "call": Call(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); break;
                case "scroll": Scroll(w[1], float.Parse(w[2], CultureInfo.InvariantCulture)); break;
                case "show": Show(w[1]); break;
                case "prefs": foreach (var kv in PlayerPrefs.All) Say(kv.Key + " = " + Format(kv.Value)); break;
                case "quit": EngineHost.Quit(); return false;
                default: Say("Unknown command: " + w[0]); break;
            }
            return true;
        }

        /// <summary>
        /// Shared by the commands that act on a live object; the miss is reported here, so callers
        /// only add why the object is not usable.
        /// </summary>
        static GameObject Active(string name)
        {
            var go = GameObject.Find(name);
            if (go == null) Say("No active object named " + name + ".");
            return go;
        }

        public static void Click(string name)
        {
            var button = Active(name)?.GetComponent<Button>();
            if (button == null) { Say("No button on " + name + "."); return; }
            button.onClick.Invoke();
        }

        public static void Call(string name, string method, string arg = null)
        {
            var go = Active(name);
            if (go == null) return;
            int taken = 0;
            foreach (var mb in go.GetComponents<MonoBehaviour>())
            {
                // Every MonoBehaviour on the object is tried, so a method found on two behaviours
                // runs on both, in component order. The bool tells FindMethod whether an argument
                // was given.
                var m = EngineHost.FindMethod(mb.GetType(), method, arg != null);
                if (m == null) continue;
                taken++;
                var ps = m.GetParameters();
                // No parameters means no argument array. A missing argument takes the first
                // parameter's declared default, or null if it has none; a given argument is
                // converted to that parameter's type, so "5" for an int parameter passes 5.
                object[] args = ps.Length == 0 ? null : new[] { arg == null ? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) : Parse(arg, ps[0].ParameterType) };
                try
                {
                    // A method returning an IEnumerator is started as a coroutine on the same
                    // behaviour, so its later steps run in the frames that follow.
                    if (m.Invoke(mb, args) is IEnumerator routine) mb.StartCoroutine(routine);
                }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
            // taken counts the behaviours that had a matching method, so this message only appears
            // when none did.
            if (taken == 0) Say("No behaviour on " + name + " has a method " + method + ".");
        }

        /// <summary>
        /// Enum names parse regardless of case, and strings pass unchanged. Other types go through
        /// Convert.ChangeType with the invariant culture, so "1.5" means one and a half, and a
        /// failed conversion reaches Program's read loop as a reported error.
        /// </summary>
        static object Parse(string s, Type t)
        {
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t == typeof(string)) return s;
            return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }

        public static void Scroll(string name, float x)
        {
            var rect = Active(name)?.GetComponent<ScrollRect>();
            if (rect == null) { Say("No scroll view on " + name + "."); return; }
            // Only the horizontal position is set, and the value is not clamped here.
            rect.horizontalNormalizedPosition = x;
        }

        public static void Show(string name)
        {
            var go = EngineHost.Find(name);
            if (go == null) { Say("No object named " + name + "."); return; }
            var t = go.transform;
            Say(go.name + ": activeSelf=" + go.activeSelf + " activeInHierarchy=" + go.activeInHierarchy + " tag=" + go.tag
                + " parent=" + (t.parent == null ? "none" : t.parent.name) + " position=" + t.position
                + " euler=" + t.eulerAngles + " scale=" + t.localScale);
            foreach (var c in go.GetComponents<Component>())
            {
                if (c is Transform) continue;
                var type = c.GetType();
                Say("  " + type.Name + (c is Behaviour b ? " enabled=" + b.enabled : c is Renderer r ? " enabled=" + r.enabled : ""));
                // Walks from the component's own type up through its base classes and stops at the
                // engine's base types, so only members the game's own classes declare are listed.
                // DeclaredOnly keeps each level to its own members, so nothing is printed twice.
                for (var ty = type; ty != typeof(MonoBehaviour) && ty != typeof(Behaviour) && ty != typeof(Component); ty = ty.BaseType)
                {
                    // Constants are skipped; static fields are listed and marked, while properties
                    // below are read on the instance only.
                    foreach (var f in ty.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral) Say("    " + (f.IsStatic ? "static " : "") + f.Name + " = " + Format(f.GetValue(c)));
                    foreach (var p in ty.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    {
                        if (p.GetIndexParameters().Length > 0 || !p.CanRead || p.PropertyType == typeof(Matrix4x4) || p.Name == "material" || p.Name == "mesh") continue;
                        string v;
                        // A throwing getter does not stop the listing: the value shows as the
                        // exception's type name, taken from the inner exception when reflection
                        // wrapped it.
                        try { v = Format(p.GetValue(c)); }
                        catch (Exception e) { v = "(" + (e.InnerException ?? e).GetType().Name + ")"; }
                        Say("    " + p.Name + " = " + v);
                    }
                }
            }
        }

        static string Format(object v, int depth = 0)
        {
            switch (v)
            {
                case null: return "null";
                // Uses Unity's overloaded ==, so a destroyed engine object is caught here even
                // though the reference itself is not null.
                case UnityEngine.Object o: return o == null ? "null (destroyed)" : o.name;
                // Strings are matched before IEnumerable, so they print quoted rather than as a
                // list of characters.
                case string s: return "\"" + s + "\"";
                // At most three decimals with a dot: 1.23456 gives "1.235" and 2 gives "2".
                case float f: return f.ToString("0.###", CultureInfo.InvariantCulture);
                // Only the top level is expanded, up to 12 items: a list of 20 ints prints its
                // first 12, then ", … (20 items)". Items are formatted one level deeper, so a
                // nested collection falls to the next case and prints only its type name.
                case IEnumerable e when depth < 1:
                    var items = e.Cast<object>().ToList();
                    return "[" + string.Join(", ", items.Take(12).Select(x => Format(x, depth + 1))) + (items.Count > 12 ? ", … (" + items.Count + " items)" : "") + "]";
                case IEnumerable _: return v.GetType().Name;
            }
            var type = v.GetType();
            // A class marked Serializable prints as its public fields in braces, but only at the
            // top level; structs and nested classes fall through to Convert.ToString.
            if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && depth < 1)
                return "{" + string.Join(", ", type.GetFields().Select(f => f.Name + "=" + Format(f.GetValue(v), depth + 1))) + "}";
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }
}
