// The engine's part for one run of the game: loads the scene, runs frames and turns the player's
// typed commands into taps, drags and keys; `show` prints the screen.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace Example
{
    public class Options
    {
        public int? Seed;
        public string Prefs = "playerprefs.txt";
        public bool Canarias, UnityAds;

        public static Options Parse(string[] args)
        {
            var options = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--seed": options.Seed = int.Parse(args[++i]); break;
                    case "--prefs": options.Prefs = args[++i]; break;
                    case "--canarias": options.Canarias = true; break;
                    case "--unity-ads": options.UnityAds = true; break;
                    default: throw new ArgumentException("unknown option " + args[i]);
                }
            }
            return options;
        }
    }

    public class Session
    {
        const string Usage = "commands: click PATH | drag X1 Y1 X2 Y2 [X Y ...] | key NAME | wait SECONDS | call PATH METHOD [ARG] | "
            + "remote KEY VALUE | adresult finished|skipped|failed | pause | show";

        readonly TextWriter output;

        public Session(Options options, TextWriter output)
        {
            this.output = output;
            Engine.Reset();
            AdsManager.instance = null;
            PlayerPrefs.Open(options.Prefs);
            if (options.Seed.HasValue) UnityEngine.Random.InitState(options.Seed.Value);
            Engine.LoadScene(() => Scene.Build(options));
            Engine.Frame();
        }

        /// <summary>Carries out one typed command.</summary>
        public void Run(string line)
        {
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            output.WriteLine("> " + line);
            try
            {
                Run(words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                output.WriteLine(Usage);
            }
        }

        void Run(string[] words)
        {
            switch (words[0])
            {
                case "click":
                    var target = Find(words[1]);
                    var button = target == null ? null : target.GetComponent<Button>();
                    if (button == null) output.WriteLine("no button " + words[1]);
                    else if (!target.activeInHierarchy || !button.interactable || !button.enabled) output.WriteLine(words[1] + " can't be tapped now");
                    else button.onClick.Invoke();
                    Engine.Frame();
                    break;
                case "drag":
                    Drag(words.Skip(1).Select(int.Parse).ToArray());
                    break;
                case "key":
                    Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    Engine.Frame();
                    break;
                case "wait":
                    Engine.Run(double.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "call":
                    var found = Find(words[1]);
                    var args = words.Length > 3 ? new object[] { words[3] } : new object[0];
                    if (found == null || !found.GetComponents().OfType<MonoBehaviour>().Any(script => Engine.Send(script, words[2], args)))
                        output.WriteLine("no method " + words[2] + " on " + words[1]);
                    Engine.Frame();
                    break;
                case "remote":
                    RemoteSettings.Receive(words[1], words[2]);
                    Engine.Frame();
                    break;
                case "adresult":
                    Advertisement.NextResult = words[1] == "skipped" ? ShowResult.Skipped : words[1] == "failed" ? ShowResult.Failed
                        : words[1] == "finished" ? ShowResult.Finished : throw new FormatException();
                    break;
                case "pause":
                    Engine.SendToAll("OnApplicationPause", true);
                    Engine.SendToAll("OnApplicationPause", false);
                    Engine.Frame();
                    break;
                case "show":
                    Show();
                    break;
                default:
                    output.WriteLine(Usage);
                    break;
            }
        }

        /// <summary>The app is closed.</summary>
        public void Quit()
        {
            Engine.SendToAll("OnApplicationQuit");
        }

        /// <summary>An object by name, or by names joined by '/'; an active one first.</summary>
        public static GameObject Find(string path)
        {
            var names = path.Split('/');
            var found = Engine.Objects.Where(o => Matches(o, names)).ToList();
            return found.FirstOrDefault(o => o.activeInHierarchy) ?? found.FirstOrDefault();
        }

        static bool Matches(GameObject gameObject, string[] names)
        {
            for (int i = names.Length - 1; i >= 0; i--)
            {
                if (gameObject == null || gameObject.name != names[i]) return false;
                gameObject = gameObject.transform.parent == null ? null : gameObject.transform.parent.gameObject;
            }
            return true;
        }

        /// <summary>The active grid of letters, or null.</summary>
        public static GameObject ShownGrid()
        {
            return Engine.Objects.FirstOrDefault(o => o.activeInHierarchy && o.GetComponent<Crossword>() != null);
        }

        /// <summary>The pointer goes down on the first cell, enters each cell after it and goes up: the cells' pointer events.</summary>
        void Drag(int[] cells)
        {
            var grid = ShownGrid();
            if (grid == null || cells.Length < 2)
            {
                output.WriteLine("no grid is shown");
                return;
            }
            var gameManager = Engine.Objects.Select(o => o.GetComponent<GameManager>()).First(m => m != null);
            var letters = Engine.Objects.Where(o => o.transform.parent != null && o.transform.parent.parent == grid.transform)
                .Select(o => o.GetComponent<Letter>()).ToList();
            for (int i = 0; i + 1 < cells.Length; i += 2)
            {
                var letter = letters.FirstOrDefault(l => l.GetXPos() == cells[i] && l.GetYPos() == cells[i + 1]);
                if (letter == null)
                {
                    output.WriteLine("no cell " + cells[i] + " " + cells[i + 1]);
                    break;
                }
                Pointer(() => { if (i == 0) gameManager.BeginDraw(letter); else gameManager.DetectLastPoint(letter); });
            }
            Pointer(gameManager.EndDraw);
        }

        static void Pointer(Action handler)
        {
            try { handler(); }
            catch (Exception e) { Engine.LogException(e); }
            Engine.Frame();
        }

        /// <summary>The screen: the banner, then the active objects as a tree.</summary>
        void Show()
        {
            foreach (var banner in BannerView.Shown)
                output.WriteLine("[banner " + banner.Size.Width + "x" + banner.Size.Height + " at " + banner.Position + "]");
            foreach (var root in Engine.Objects.Where(o => o.transform.parent == null).ToList()) Show(root, "");
        }

        void Show(GameObject gameObject, string indent)
        {
            if (!gameObject.activeInHierarchy) return;
            var line = new StringBuilder(indent + gameObject.name);
            foreach (var component in gameObject.GetComponents()) line.Append(Describe(component));
            output.WriteLine(line);
            var children = Enumerable.Range(0, gameObject.transform.childCount).Select(i => gameObject.transform.GetChild(i).gameObject).ToList();
            if (gameObject.GetComponent<Crossword>() == null)
            {
                foreach (var child in children) Show(child, indent + "  ");
                return;
            }
            output.WriteLine(indent + "    " + string.Concat(children.Select((row, x) => x.ToString().PadLeft(3))));
            foreach (var row in children.Select((row, y) => (row, y)))
                output.WriteLine(indent + row.y.ToString().PadLeft(4) + string.Concat(Enumerable.Range(0, row.row.transform.childCount)
                    .Select(x => row.row.transform.GetChild(x).GetComponent<Text>().text.PadLeft(3))));
        }

        static string Describe(Component component)
        {
            switch (component)
            {
                case Text text: return "  \"" + text.text + "\" " + text.color;
                case Image image: return "  image " + (image.sprite == null ? "" : image.sprite.name + " ") + image.color + (image.enabled ? "" : " hidden");
                case Button button: return button.interactable && button.enabled ? "" : "  (can't tap)";
                case AudioSource sound: return "  sound " + (!sound.enabled ? "off" : sound.isPlaying ? "playing" : "stopped");
                case LineRenderer line: return "  line " + Cell(line.GetPosition(0)) + "-" + Cell(line.GetPosition(1)) + " " + line.startColor;
                default: return "";
            }
        }

        static string Cell(Vector3 position)
        {
            return "(" + position.x + "," + position.y + ")";
        }
    }
}
