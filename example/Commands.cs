/*
 * Parses one typed line into a command word and its arguments, then either drives the engine
 * (frames, clicks, key presses) or prints what the last frame drew and which scene objects match,
 * to the given writer. Argument errors are caught and reported, so a bad line never ends the
 * session; only "quit" returns false. Every position printed or clicked is in GUI coordinates,
 * with the screen y flipped by GuiPoint.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The typed commands: each line runs frames or prints what the screen shows.
/// </summary>
public static class Commands
{
    /// <summary>Runs one command line; false when the program should stop.</summary>
    public static bool Execute(string line, TextWriter o)
    {
        line = line.Trim();
        if (line.Length == 0)
            return true;
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        // The rest keeps its inner spaces, so object names with spaces reach click-object and
        // objects whole, while args splits it into words: "click 10 20" gives command "click",
        // rest "10 20", args ["10","20"].
        string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
        string[] args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (command)
            {
                // The whole rest is read as one number, so "wait 1.5" passes 1.5 and "wait 1 2"
                // fails to parse.
                case "wait": Engine.Run(Number(rest)); break;
                // A missing coordinate makes args[1] throw IndexOutOfRangeException, which the
                // catch below reports; the last argument is 0 here and 1 for rclick.
                case "click": Engine.Click(Number(args[0]), Number(args[1]), 0); break;
                case "rclick": Engine.Click(Number(args[0]), Number(args[1]), 1); break;
                case "click-object": ClickObject(rest, o); break;
                // Key names are matched ignoring case; an unknown name throws ArgumentException,
                // caught below.
                case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
                case "gui": PrintGui(o); break;
                case "objects": PrintObjects(rest, o); break;
                case "quit": return false;
                default: o.WriteLine("error: unknown command '" + command + "'"); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            o.WriteLine("error: bad arguments for '" + command + "'");
        }
        return true;
    }

    static float Number(string s)
    {
        // The invariant culture makes "1.5" parse the same on every locale; "1,5" throws
        // FormatException.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    // Where a world point shows on screen, in GUI coordinates (origin top left); z < 0 is behind.
    static Vector3 GuiPoint(Vector3 world)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        // Screen y grows upward and GUI y downward: with a height of 768, screen y 700 becomes GUI
        // y 68.
        p.y = Screen.height - p.y;
        return p;
    }

    static void ClickObject(string name, TextWriter o)
    {
        foreach (GameObject go in Engine.SceneObjects())
        {
            // Only the first active object with exactly this name is clicked; later objects with
            // the same name are never reached.
            if (go.name != name || !go.activeInHierarchy)
                continue;
            Vector3 p = GuiPoint(go.transform.position);
            // z <= 0 means the point is behind the camera; the edges themselves still count as on
            // screen.
            if (p.z <= 0 || p.x < 0 || p.x > Screen.width || p.y < 0 || p.y > Screen.height)
            {
                o.WriteLine("error: '" + name + "' is off screen");
                return;
            }
            Engine.Click(p.x, p.y, 0);
            return;
        }
        o.WriteLine("error: no active object named '" + name + "'");
    }

    static void PrintGui(TextWriter o)
    {
        // Each recorded GUI call gives one line: its kind, its rounded rect, its text with
        // newlines escaped so the output stays one line per call, and its colour unless white.
        foreach (GUICall call in Engine.LastGUI)
        {
            Rect r = call.rect;
            o.WriteLine(call.kind + " " + Round(r.x) + "," + Round(r.y) + "," + Round(r.width) + "," + Round(r.height)
                + " \"" + (call.content ?? string.Empty).Replace("\n", "\\n") + "\"" + Colour(call.color));
        }
    }

    static void PrintObjects(string text, TextWriter o)
    {
        foreach (GameObject go in Engine.SceneObjects())
        {
            // An empty text is contained in every name, so a bare "objects" lists every active
            // object.
            if (!go.activeInHierarchy || !go.name.Contains(text))
                continue;
            Vector3 p = GuiPoint(go.transform.position);
            var line = new StringBuilder(go.name + " (" + Round(p.x) + "," + Round(p.y) + ")");
            foreach (Renderer r in go.GetComponentsInChildren<Renderer>())
            {
                if (!r.enabled || !r.gameObject.activeInHierarchy)
                    continue;
                // Each material shows its main texture's name, or the material's own name when it
                // has no texture, followed by its colour unless white.
                foreach (Material m in r.materials)
                    line.Append(" | " + (m.mainTexture != null ? m.mainTexture.name : m.name) + Colour(m.color));
            }
            foreach (AudioSource a in go.GetComponentsInChildren<AudioSource>())
            {
                if (a.isPlaying)
                    line.Append(" | playing " + a.clip.name);
            }
            o.WriteLine(line.ToString());
        }
    }

    static int Round(float f)
    {
        // Math.Round rounds halves to even: 2.5 gives 2 and 3.5 gives 4.
        return (int)Math.Round(f);
    }

    // " (r,g,b,a)" unless the colour is white.
    static string Colour(Color c)
    {
        // "0.##" drops trailing zeros and keeps two decimals, so (0.5,0.25,1,1) prints as "
        // (0.5,0.25,1,1)", and 0.999 prints as "1", which hides a near-white colour too.
        string s = string.Format(CultureInfo.InvariantCulture, " ({0:0.##},{1:0.##},{2:0.##},{3:0.##})", c.r, c.g, c.b, c.a);
        return s == " (1,1,1,1)" ? string.Empty : s;
    }
}
