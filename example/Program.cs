// The player's stand-in: loads scene 0, runs the clock, and reads one command a line from standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class Program {
    /// <summary>
    /// Printed by help and appended to every reported input error.
    /// </summary>
    const string Help = "commands: tap PATH | drag PATH PATH | key KEYCODE... | tilt X Y Z | wait SECONDS | screen | help | quit";

    static int Main(string[] args) {
        string prefs = "player.prefs";
        int editLevel = 0;
        for (int i = 0; i < args.Length; i++) {
            // A flag missing its value, an unparsable level or any other word falls to the usage
            // branch and exits with 2 before anything boots.
            if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
            else if (args[i] == "--debug") Config.Debug = true;
            else if (args[i] == "--edit-level" && i + 1 < args.Length && int.TryParse(args[i + 1], out editLevel)) i++;
            else { Console.Error.WriteLine("usage: example [--prefs FILE] [--debug] [--edit-level N]"); return 2; }
        }
        Host.Scenes.Boot(prefs, editLevel);
        // Game time runs three seconds, as "wait 3" would, before the first command is read.
        Player.Run(3);
        string line;
        while ((line = Console.ReadLine()) != null) {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped without an echo.
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            try {
                // Run returns false on quit or once the game has asked to quit, which ends the
                // loop and goes on to saving.
                if (!Run(words)) break;
            } catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
                Console.WriteLine("? " + e.Message + " (" + Help + ")");
            }
        }
        PlayerPrefs.Save(); // as the engine does when the application ends
        return 0;
    }

    static bool Run(string[] w) {
        switch (w[0]) {
            // One frame is run so the tap takes effect before the next command.
            case "tap": Player.Tap(Player.Find(w[1])); Player.Frame(); break;
            case "drag": Player.Drag(Player.ScreenPoint(Player.Find(w[1])), Player.ScreenPoint(Player.Find(w[2]))); break;
            case "key":
                // Key names match KeyCode case-insensitively; an unknown name throws
                // ArgumentException, which is reported.
                Input.Press(w.Skip(1).Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToArray());
                Player.Frame();
                break;
            // The new acceleration stays set for later frames; no frame is run here.
            case "tilt": Input.acceleration = new Vector3(Num(w[1]), Num(w[2]), Num(w[3])); break;
            case "wait": Player.Run(Num(w[1])); break;
            case "screen": Screen(); break;
            case "help": Console.WriteLine(Help); break;
            case "quit": return false;
            default: throw new ArgumentException("unknown command " + w[0]);
        }
        return !Player.QuitRequested;
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses on any locale and "0,5" throws FormatException.
    /// </summary>
    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>The active objects a player would see: path, text, and whether a tap at the centre reaches them.</summary>
    static void Screen() {
        foreach (var g in UnityEngine.Object.FindObjectsOfType<Graphic>().Where(Visible)) {
            var hit = Player.Raycast(Player.ScreenPoint(g.gameObject));
            // Reached when the ray at the object's centre hits it or one of its descendants; a
            // miss gives a null hit, which tests false.
            bool reached = hit && (hit == g.gameObject || hit.transform.IsChildOf(g.transform));
            var text = g is Text t ? " \"" + t.text + "\"" : "";
            Console.WriteLine((reached ? "  [tap] " : "        ") + Path(g.transform) + text);
        }
    }

    static bool Visible(Graphic g) {
        var p = Player.ScreenPoint(g.gameObject);
        // Hidden by zero alpha on the graphic or on any parent CanvasGroup, or by a centre outside
        // the screen, measured from the screen centre: with Width 800, |x| must be at most 400.
        return g.color.a > 0 && g.GetComponentsInParent<CanvasGroup>().All(c => c.alpha > 0)
            && Math.Abs(p.x) <= Host.Scenes.Width / 2 && Math.Abs(p.y) <= Host.Scenes.Height / 2;
    }

    /// <summary>
    /// Root name first, each level joined by a slash, as in Canvas/Panel/Button.
    /// </summary>
    static string Path(Transform t) => t.parent ? Path(t.parent) + "/" + t.name : t.name;
}
