using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using EngineStandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// The Unity player's part: loads the first scene, turns typed commands into keys, mouse and
    /// frames, and prints what the screen shows.
    /// </summary>
    public sealed class GameHost
    {
        readonly TextWriter _out;
        readonly Dictionary<string, string> _screen = new Dictionary<string, string>();
        public Scenes Scenes { get; }

        public GameHost(TextWriter output, int? seed = null)
        {
            _out = output;
            Engine.Reset();
            Engine.Log = (level, message) => _out.WriteLine($"[{level}] {message}");
            if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
            Scenes = new Scenes();
            Engine.LoadFirstScene("MainMenu_UI_Scene");
            ShowChanges();
        }

        public bool Quit => Engine.QuitRequested;

        /// <summary>Runs one command; false once the game has quit.</summary>
        public bool Run(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return !Quit;
            float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
            try
            {
                switch (words[0])
                {
                    case "play":
                        var menu = UnityEngine.Object.FindObjectOfType<MainMenu_UI>();
                        if (menu == null) _out.WriteLine("there is no menu");
                        else { menu.PlayButtonPressed(); Frames(1); }
                        break;
                    case "press" when Key(words, out var key):
                        Input.SetKey(key, true); Frames(1);
                        Input.SetKey(key, false); Frames(1);
                        break;
                    case "hold" when Key(words, out var key):
                        Input.SetKey(key, true); Frames(1);
                        break;
                    case "release" when Key(words, out var key):
                        Input.SetKey(key, false); Frames(1);
                        break;
                    case "press": case "hold": case "release":
                        _out.WriteLine($"unknown key: {(words.Length > 1 ? words[1] : "")}");
                        break;
                    case "walk":
                        float right = Number(1), forward = Number(2), seconds = Number(3);
                        Input.SetAxis("Horizontal", right); Input.SetAxis("Vertical", forward);
                        Seconds(seconds);
                        Input.SetAxis("Horizontal", 0); Input.SetAxis("Vertical", 0);
                        Frames(1);
                        break;
                    case "look":
                        float dx = Number(1), dy = Number(2);
                        Input.SetAxis("Mouse X", dx); Input.SetAxis("Mouse Y", dy);
                        Frames(1);
                        Input.SetAxis("Mouse X", 0); Input.SetAxis("Mouse Y", 0);
                        break;
                    case "wait": Seconds(Number(1)); break;
                    case "where": _out.WriteLine(Where()); break;
                    case "map": _out.Write(Map(20)); break;
                    case "quit": Engine.QuitRequested = true; break;
                    default: _out.WriteLine($"unknown command: {words[0]}"); break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                _out.WriteLine($"bad command: {line.Trim()}");
            }
            ShowChanges();
            return !Quit;
        }

        static bool Key(string[] words, out KeyCode key)
        {
            key = default;
            return words.Length > 1 && Enum.TryParse(words[1], false, out key) && Enum.IsDefined(typeof(KeyCode), key);
        }

        void Seconds(float seconds) => Frames((int)Math.Round(seconds / Engine.Step));

        public void Frames(int count)
        {
            for (int i = 0; i < count && !Quit; i++) Engine.Frame();
        }

        public static GameObject Player => GameObject.FindGameObjectWithTag("Player");

        public static string Where()
        {
            var player = Player;
            if (player == null) return "no player";
            var p = player.transform.position;
            float pitch = player.transform.Find("CameraRig").GetChild(0).localEulerAngles.x;
            if (pitch > 180) pitch -= 360;
            var health = player.GetComponent<PlayerScr_HealthController>().Get("_currentHealth");
            return string.Format(CultureInfo.InvariantCulture, "player at ({0:F1}, {1:F1}, {2:F1}) facing {3:F0} degrees, pitch {4:F0}, health {5}",
                p.x, p.y, p.z, player.transform.eulerAngles.y, pitch, health);
        }

        /// <summary>Top view of the solid colliders around the player at body height, one character a unit.</summary>
        public static string Map(int radius)
        {
            var player = Player;
            if (player == null) return "no player\n";
            int px = (int)Math.Round(player.transform.position.x), pz = (int)Math.Round(player.transform.position.z);
            var sb = new StringBuilder();
            for (int z = pz + radius; z >= pz - radius; z--)
            {
                for (int x = px - radius; x <= px + radius; x++)
                {
                    var hit = Engine.SolidAt(new Vector3(x, 1, z), player) ?? Engine.SolidAt(new Vector3(x, 0.3f, z), player);
                    sb.Append(x == px && z == pz ? '@' : hit == null ? '.' : hit.GetComponent<IInteractable>() != null ? '+' : '#');
                }
                sb.Append('\n');
            }
            return sb.ToString();
        }

        /// <summary>Prints what changed on screen since the last command.</summary>
        void ShowChanges()
        {
            var coin = GameObject.FindGameObjectWithTag("CoinUI");
            var canvas = coin?.transform.parent?.GetComponent<Canvas>();
            Show("coins", canvas != null && canvas.enabled ? coin.GetComponent<TextMeshProUGUI>().text : null);
            var notify = GameObject.FindGameObjectWithTag("NotifyUI")?.GetComponent<TextMeshProUGUI>().text;
            Show("notifications", notify == null ? null : notify.Length == 0 ? "(none)" : notify.TrimEnd('\n').Replace("\n", " | "));
            Show("scenes", string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name)));
            var loading = Engine.LiveObjects().Any(g => g.activeInHierarchy && (g.name == "LoadingScreen" || g.name == "MenuLoadingScreen"));
            Show("loading screen", loading ? "shown" : "hidden");
            var outlined = Engine.Live<Outline>().Select(o => o.gameObject.name).Distinct().ToList();
            Show("outlined", outlined.Count == 0 ? "none" : string.Join(", ", outlined));
            Show("sky", RenderSettings.skybox == null ? null : Math.Round(RenderSettings.skybox.GetFloat("_Rotation")).ToString(CultureInfo.InvariantCulture));
            Show("fog", RenderSettings.fog ? RenderSettings.fogEndDistance.ToString("F1", CultureInfo.InvariantCulture) : null);
        }

        void Show(string what, string value)
        {
            if (value == null) return;
            if (_screen.TryGetValue(what, out var before) && before == value) return;
            _screen[what] = value;
            _out.WriteLine($"{what}: {value}");
        }
    }
}
