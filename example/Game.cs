/*
 * Drives the game from text in this process. Start resets the host, registers prefabs, hooks scene
 * loading and builds the first scene, then steps frames until IsReady sees a loaded building area
 * or house with a named player. Command splits a line into a verb and one argument and turns it
 * into a key press, an axis, a button click or a canvas change. It then steps frames through After
 * and answers with Status. Frames is the only clock, so nothing advances between commands, and
 * every action needs frames after it before its effect shows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UI.WindowContent;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameManager = Game.GameManager;

namespace Example
{
    /// <summary>
    /// Runs the game in this process: starts it against a server, runs frames and turns typed lines into input.
    /// </summary>
    public static class Game
    {
        /// <summary>
        /// Frames run after a key, slot, click, type or designer command; it is also the default
        /// length for walk and wait.
        /// </summary>
        private const int StepFrames = 8;

        /// <summary>
        /// Single-key commands mapped to key presses. A word found here is handled before the
        /// switch in Command, so a switch case with the same word would never be reached.
        /// </summary>
        private static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
        {
            { "e", KeyCode.E }, { "f", KeyCode.F }, { "r", KeyCode.R }, { "c", KeyCode.C }, { "q", KeyCode.Q },
            { "i", KeyCode.I }, { "esc", KeyCode.Escape }, { "p", KeyCode.P }
        };

        public const string Help = "w/a/s/d [frames]  walk (default 8 frames)\n"
            + "e  interact | f  use selected item | r  remove faced furniture | c  chat | q  equipment | i  inventory\n"
            + "esc  close all windows | p  remove own portal | slot N  select action bar slot\n"
            + "click NAME  press the active button of that name (window buttons are named after their label)\n"
            + "type TEXT  designer name field | designer  show the character designer\n"
            + "wait [N]  run N frames | screen [FILTER]  print the screen (lines containing FILTER) | help | quit";

        /// <summary>
        /// Resets the engine, builds the first scene and runs frames until the channel's scene is loaded and its
        /// answers (own character, lots or house) have arrived; throws TimeoutException if they don't.
        /// </summary>
        public static void Start(string host, int port, int characterId, int channelId)
        {
            // ResourcesPath is set before RegisterPrefabs loads sprites. The sceneLoaded handler
            // is attached before BuildFirstScene, so it sees every scene loaded from then on.
            Host.Reset();
            Host.ResourcesPath = FindResources();
            Scenes.RegisterPrefabs();
            SceneManager.sceneLoaded += Scenes.OnSceneLoaded;
            Scenes.BuildFirstScene(host, port, characterId, channelId);
            // Checks readiness after each single frame, for up to 500 frames, which is at least 5
            // seconds of sleep.
            for (int i = 0; i < 500 && !IsReady(); i++)
            {
                Frames(1);
            }
            if (!IsReady())
            {
                throw new TimeoutException($"channel {channelId} not ready after 500 frames (scene {SceneManager.GetActiveScene().buildIndex})");
            }
            // Once ready, ten more frames run before the caller prints the screen.
            Frames(10);
        }

        /// <summary>Runs n frames with a short sleep each, so UDP answers can arrive.</summary>
        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Host.Frame();
                // The sleep spreads frames over wall-clock time; without it, the 500 frames in
                // Start would pass almost at once.
                Thread.Sleep(10);
            }
        }

        /// <summary>Runs one typed line and returns what it prints.</summary>
        public static string Command(string line)
        {
            // Splits at the first space into at most two parts, so the argument keeps its inner
            // spaces: "type Ann Lee" gives the verb "type" and the argument "Ann Lee". A blank
            // line gives no parts.
            string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return string.Empty;
            }
            string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            KeyCode key;
            // Keys come first: "e" presses E, then After runs 8 frames and returns the status
            // line.
            if (keys.TryGetValue(parts[0], out key))
            {
                Input.Press(key);
                return After(string.Empty, StepFrames);
            }
            switch (parts[0])
            {
                // w and s drive the vertical axis, a and d the horizontal one. "w 20" walks up for
                // 20 frames; a missing or non-number argument falls back to 8.
                case "w": return Walk("Vertical", 1f, arg);
                case "a": return Walk("Horizontal", -1f, arg);
                case "s": return Walk("Vertical", -1f, arg);
                case "d": return Walk("Horizontal", 1f, arg);
                case "slot":
                    // Slot 1 is used when the argument is missing or not a number.
                    GameManager.CharacterActionManagement.SetSelectedItem(Number(arg, 1));
                    return After(string.Empty, StepFrames);
                case "click": return Click(arg);
                case "type":
                    // Sets the field text directly on the designer's name field, which
                    // DesignerCanvas creates.
                    Scenes.NameField.text = arg;
                    return After(string.Empty, StepFrames);
                case "designer":
                    // Hides the main menu and character-select canvases, shows the designer, then
                    // calls Init on the controller that Scenes built.
                    GameManager.CanvasManager.HideCanvas(global::Game.CanvasName.MainMenu);
                    GameManager.CanvasManager.HideCanvas(global::Game.CanvasName.CharacterSelect);
                    GameManager.CanvasManager.ShowCanvas(global::Game.CanvasName.CharacterDesigner);
                    Scenes.Designer.Init();
                    return After(string.Empty, StepFrames);
                case "wait": return After(string.Empty, Number(arg, StepFrames));
                case "screen":
                    // Keeps only the screen lines that contain the argument text; no status line
                    // is added for this command.
                    return string.Join("\n", Host.Screen().Split('\n').Where(l => l.Contains(arg)));
                case "help": return Help;
                // Program ends its loop on a bare "quit" before calling Command. A line such as
                // "quit now" lands here, prints an empty line and does not end the loop.
                case "quit": return string.Empty;
            }
            return $"unknown command '{parts[0]}', try help";
        }

        /// <summary>One line: player position and facing, selected item, open windows, sounds played.</summary>
        public static string Status()
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            string where = "no player";
            if (player != null)
            {
                Vector3 p = player.transform.position;
                // Child 0 is the Body layer built by Scenes.CharacterObject; its Movement
                // component gives the facing.
                Character.Movement movement = player.transform.GetChild(0).GetComponent<Character.Movement>();
                where = string.Format(CultureInfo.InvariantCulture, "player ({0:0.00}, {1:0.00}) facing {2}", p.x, p.y, movement.CurrentViewDirection);
            }
            Inventory.Item item = GameManager.CharacterActionManagement.SelectedItem;
            // An item with an Id of 0 or below counts as nothing selected.
            string selected = item.Id > 0 ? $"{item.Slug} x{item.Quantity}" : "nothing";
            // Checks each WindowContentType value against the window manager and lists the open
            // ones by name.
            string[] windows = Enum.GetValues<WindowContentType>().Where(t => GameManager.WindowManager.IsWindowOpen(t)).Select(t => t.ToString()).ToArray();
            string status = $"{where} | item {selected} | windows: {(windows.Length > 0 ? string.Join(",", windows) : "none")}";
            // Appends the first screen line that starts with "sounds:", if the screen has one.
            string sounds = Host.Screen().Split('\n').FirstOrDefault(l => l.TrimStart().StartsWith("sounds:"));
            return sounds == null ? status : $"{status} | {sounds.Trim()}";
        }

        private static string Walk(string axis, float value, string arg)
        {
            // The axis is held for the frames and then released, so movement stops before the two
            // frames that After runs.
            Input.SetAxis(axis, value);
            Frames(Number(arg, StepFrames));
            Input.SetAxis(axis, 0f);
            return After(string.Empty, 2);
        }

        private static string Click(string name)
        {
            GameObject target = GameObject.Find(name);
            Button button = target != null ? target.GetComponent<Button>() : null;
            if (button == null)
            {
                // GameObject.Find matches only active objects, so a button that is hidden or whose
                // canvas is inactive is reported as missing. No frames run in that case.
                return After($"no active button '{name}'\n", 0);
            }
            button.onClick.Invoke();
            return After(string.Empty, StepFrames);
        }

        private static string After(string message, int frames)
        {
            Frames(frames);
            return message + Status();
        }

        private static int Number(string arg, int fallback)
        {
            int n;
            // For wait and walk, a zero or negative count parses and then runs no frames.
            return int.TryParse(arg, out n) ? n : fallback;
        }

        private static bool IsReady()
        {
            // Ready needs build index 2 or 3 to be active and a Player-tagged object whose
            // Controller has a username. Scene 2 also needs the lot controller to hold at least
            // one lot; scene 3 needs the house controller's house to have a positive id.
            int scene = SceneManager.GetActiveScene().buildIndex;
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if ((scene != 2 && scene != 3) || player == null || string.IsNullOrEmpty(player.GetComponent<Character.Controller>().Username))
            {
                return false;
            }
            if (scene == 2)
            {
                BuildingArea.LotController lots = UnityEngine.Object.FindObjectOfType<BuildingArea.LotController>();
                return lots != null && lots.GetLots().Count > 0;
            }
            BuildingArea.HouseController house = UnityEngine.Object.FindObjectOfType<BuildingArea.HouseController>();
            return house != null && house.GetHouse().Id > 0;
        }

        /// <summary>The Resources folder copied beside the program, else BuildingArea/Resources above it.</summary>
        private static string FindResources()
        {
            // Looks first for Resources beside the program, then for BuildingArea/Resources in
            // that directory and each parent, nearest first. If neither exists, the path beside
            // the program is returned anyway.
            string beside = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (Directory.Exists(beside))
            {
                return beside;
            }
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "BuildingArea", "Resources");
                if (Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
            return beside;
        }
    }
}
