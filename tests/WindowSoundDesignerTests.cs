/*
 * Drives the running game through text commands and direct component calls to check window
 * toggles, the audio manager's play, stop, volume and delayed queue, the character designer's
 * option cycling and name confirmation, and channel warps. Small helpers read the host's screen
 * text: open windows from a command's reply, playing sounds from a "sounds:" line, and warps from
 * "Warp (" lines. Outcomes that wait on the server are polled with Until, which advances frames.
 * The audio tests build their own AudioManager, and the toggle theory rebuilds GameManager state
 * by hand instead of starting the game.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Action;
using Audio;
using Example;
using UI.WindowContent;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using GameManager = Game.GameManager;

namespace Tests
{
    public class WindowSoundDesignerTests : GameTest
    {
        /// <summary>
        /// Takes the text after "windows: " up to the first space or bar, so a reply holding
        /// "windows: Equipment,Inventory | ..." gives "Equipment,Inventory"; with no match the
        /// group value is an empty string.
        /// </summary>
        private static string Windows(string command)
        {
            return Regex.Match(Example.Game.Command(command), "windows: ([^ |]*)").Groups[1].Value;
        }

        /// <summary>
        /// Returns the first screen line starting with "sounds:", trimmed, or null when none is
        /// shown, which the delayed-sound test checks for before the delay passes.
        /// </summary>
        private static string Sounds()
        {
            return Host.Screen().Split('\n').FirstOrDefault(l => l.StartsWith("sounds:"))?.Trim();
        }

        /// <summary>
        /// Reads the sprite sheet name of one preview part, which the designer tests compare with
        /// option numbers written as strings.
        /// </summary>
        private static string Skin(string part)
        {
            return Scenes.Designer.CharacterPreview.transform.Find(part).GetComponent<Character.ReSkinAnimation>().SpriteSheetName;
        }

        /// <summary>
        /// Checks the condition, advancing one frame between checks for at most 300 frames, then
        /// evaluates it once more, so a condition that turns true on the last frame still passes.
        /// </summary>
        private static bool Until(System.Func<bool> condition)
        {
            for (int i = 0; i < 300 && !condition(); i++)
            {
                Example.Game.Frames(1);
            }
            return condition();
        }

        /// <summary>
        /// Cuts each line after its first ')', so "Warp (8.00, -6.00) ..." becomes "Warp (8.00,
        /// -6.00)"; a line with no ')' gives IndexOf -1 and an empty string.
        /// </summary>
        private static string[] Warps()
        {
            return ScreenLines("Warp (").Select(l => l.Substring(0, l.IndexOf(')') + 1)).ToArray();
        }

        private static bool Visible(Game.CanvasName canvas)
        {
            return GameManager.CanvasManager.IsCanvasVisible(canvas);
        }

        [Fact]
        public void WindowKeysOpenAndCloseTheirWindowAndEscapeClosesAll()
        {
            StartGame();

            Assert.Equal("Chat", Windows("c"));
            Assert.Single(ScreenLines("Title", "\"Chat\""));
            Assert.Equal("none", Windows("c"));
            Assert.Equal("Equipment", Windows("q"));
            // Opening inventory while equipment is open keeps both, listed equipment first.
            Assert.Equal("Equipment,Inventory", Windows("i"));
            Assert.Equal("Inventory", Windows("q"));
            Assert.Equal("none", Windows("i"));
            // Reopen both windows so escape has more than one to close.
            Windows("q");
            Windows("i");
            Assert.Equal("none", Windows("esc"));
            Assert.Empty(ScreenLines("Title"));
        }

        /// <summary>The toggle for `type` runs with `open` already open, in `scene`, with or without the main menu.</summary>
        [Theory]
        [InlineData(WindowContentType.Chat, WindowContentType.Chat, 2, false, false)]
        [InlineData(WindowContentType.Chat, WindowContentType.Inventory, 2, false, false)]
        [InlineData(WindowContentType.Equipment, WindowContentType.Inventory, 2, false, true)]
        [InlineData(WindowContentType.Inventory, WindowContentType.Equipment, 2, false, true)]
        [InlineData(WindowContentType.Equipment, WindowContentType.Chat, 2, false, false)]
        [InlineData(WindowContentType.Inventory, WindowContentType.Chat, 2, false, false)]
        [InlineData(WindowContentType.Chat, null, 2, true, false)]
        [InlineData(WindowContentType.Equipment, null, 2, true, false)]
        [InlineData(WindowContentType.Inventory, null, 2, true, false)]
        [InlineData(WindowContentType.Chat, null, 0, false, false)]
        [InlineData(WindowContentType.Chat, null, 1, false, false)]
        [InlineData(WindowContentType.Equipment, null, 0, false, false)]
        [InlineData(WindowContentType.Equipment, null, 1, false, false)]
        [InlineData(WindowContentType.Inventory, null, 0, false, false)]
        [InlineData(WindowContentType.Inventory, null, 1, false, false)]
        public void TogglesAreIgnoredAsTheirClassSays(WindowContentType type, WindowContentType? open, int scene, bool mainMenu, bool openAfter)
        {
            // Sets up only the state the toggles use, so the scene index and main-menu state can
            // vary per row; the fresh WindowManager starts with nothing open.
            Host.Reset();
            SceneManager.LoadScene(scene);
            GameManager.WindowManager = new UI.WindowManager();
            GameManager.CurrentChatMessageDatabase = new Game.ChatMessageDatabase();
            GameManager.CurrentItemDatabase = new Game.ItemDatabase();
            GameManager.CanvasManager = new GameObject().AddComponent<Game.CanvasManager>();
            GameManager.CanvasManager.MainMenu = new GameObject("MainMenu");
            // With an active main menu, every toggle in scene 2 leaves its window closed.
            GameManager.CanvasManager.MainMenu.SetActive(mainMenu);
            if (open.HasValue)
            {
                // Per the rows, in scene 2 without the main menu, equipment and inventory open
                // beside each other, chat never opens beside another window, and in scenes 0 and 1
                // nothing opens.
                Toggle(open.Value).Execute(null, null);
            }

            Toggle(type).Execute(null, null);

            Assert.Equal(openAfter, GameManager.WindowManager.IsWindowOpen(type));
        }

        private static IAction Toggle(WindowContentType type)
        {
            // Any type other than chat or equipment yields the inventory toggle.
            return type == WindowContentType.Chat ? new ChatToggle() : type == WindowContentType.Equipment ? new EquipmentToggle() : new InventoryToggle();
        }

        [Fact]
        public void BuildingAHouseAtTheSignPlaysItsSoundNowAndAgainAfterItsDelay()
        {
            StartGame();
            // These commands bring the player to the sign and interact with it so the Build house
            // button is offered.
            Example.Game.Command("a 16");
            Example.Game.Command("s 64");
            Example.Game.Command("e");

            string now = Example.Game.Command("click Build house");
            string later = Example.Game.Command("wait 40");

            Assert.Contains("sounds: HouseBuild, WindowClose", now);
            // One HouseBuild appears in the click's reply and the other within the 40 waited
            // frames, giving two matches across both replies.
            Assert.Equal(2, Regex.Matches(now + later, "HouseBuild").Count);
        }

        private static AudioManager NewAudioManager()
        {
            Host.Reset();
            // Clears the static instance left by an earlier test before a new manager is made.
            AudioManager.audioManagerInstance = null;
            GameObject gameObject = new GameObject("AudioManager");
            // The object stays inactive while the component is added, so Sounds is set before
            // Unity runs the component's startup on activation.
            gameObject.SetActive(false);
            AudioManager audioManager = gameObject.AddComponent<AudioManager>();
            audioManager.Sounds = new[] { NewSound("a", SoundType.Sfx), NewSound("m", SoundType.Music) };
            gameObject.SetActive(true);
            return audioManager;
        }

        private static Sound NewSound(string name, SoundType type)
        {
            // Each clip is half a second of mono audio: 22050 samples at 44100 Hz.
            return new Sound { Name = name, Type = type, Clip = AudioClip.Create(name, 22050, 1, 44100, false) };
        }

        [Fact]
        public void PlayDoesNotRestartAPlayingSoundStopStopsItAndAMissingNameOnlyWarns()
        {
            AudioManager audioManager = NewAudioManager();

            audioManager.Play("a");
            audioManager.Play("a");
            // The second Play of a sound already playing still leaves a single "a" on the sounds
            // line.
            Assert.Equal("sounds: a", Sounds());
            audioManager.Stop("a");
            Assert.False(audioManager.Sounds[0].Source.isPlaying);
            audioManager.Play("a");
            Assert.Equal("sounds: a", Sounds());

            // A name not in Sounds must neither throw on Play, Stop or PlayDelayed nor leave a
            // queue entry.
            audioManager.Play("x");
            audioManager.Stop("x");
            audioManager.PlayDelayed("x", 0);
            Assert.Empty(audioManager.SoundQueue);
        }

        [Fact]
        public void SfxVolumeChangesOnlySfxSounds()
        {
            AudioManager audioManager = NewAudioManager();

            audioManager.SetSfxVolume(0.25f);

            // Index 0 is the sfx sound "a" and index 1 the music sound "m", so only the first
            // takes the new volume.
            Assert.Equal(0.25f, audioManager.Sounds[0].Source.volume);
            Assert.Equal(1f, audioManager.Sounds[1].Source.volume);
        }

        [Fact]
        public void ADelayedSoundPlaysOnTheFirstFrameAfterItsDelayOnce()
        {
            AudioManager audioManager = NewAudioManager();

            audioManager.PlayDelayed("a", 250);
            // The first frame comes before the 250 ms delay, so nothing plays yet; after sleeping
            // 300 ms the sound plays and leaves the queue.
            Host.Frame();
            Assert.Null(Sounds());
            Thread.Sleep(300);
            Host.Frame();
            Host.Frame();

            Assert.Equal("sounds: a", Sounds());
            Assert.Empty(audioManager.SoundQueue);
        }

        [Fact]
        public void DesignerStepsThePreviewCreatesOnTheServersAnswerAndCancelResets()
        {
            StartGame();
            Example.Game.Command("designer");
            Example.Game.Command("click BodyOptionNextButton");
            // One Next step from option 1 gives sheet "2".
            Assert.Equal("2", Skin("Body"));

            Example.Game.Command("type Bo");
            Example.Game.Command("click ConfirmButton");
            // "Bo" is refused as taken only once the server answers, so the error line is awaited
            // rather than read at once.
            Assert.True(Until(() => ScreenLines("ErrorMessageText", "This name is already taken.").Length == 1));

            Example.Game.Command("type Cy");
            Example.Game.Command("click ConfirmButton");
            // An accepted name closes the designer and shows character select once the answer
            // arrives.
            Assert.True(Until(() => Visible(Game.CanvasName.CharacterSelect)));
            Assert.False(Visible(Game.CanvasName.CharacterDesigner));

            Example.Game.Command("designer");
            Example.Game.Command("click HairOptionNextButton");
            Example.Game.Command("type Zed");
            Example.Game.Command("click CancelButton");
            // Cancel empties the name field and returns hair to option 1 despite the earlier Next
            // click and typed name.
            Assert.Equal(new[] { "", "1" }, new[] { Scenes.NameField.text, Skin("Hair") });
            Assert.True(Visible(Game.CanvasName.CharacterSelect));
            Assert.False(Visible(Game.CanvasName.CharacterDesigner));
        }

        [Fact]
        public void DesignerOptionsWrapAroundAndAnEmptyNameShowsTheErrorAndSendsNothing()
        {
            StartGame();
            Example.Game.Command("designer");
            // Each part wraps: Previous from 1 goes to its maximum (8 body, 68 hair, 10 eyes),
            // Next from the maximum returns to 1, and Next then Previous ends on 1.
            foreach ((string part, string max) in new[] { ("Body", "8"), ("Hair", "68"), ("Eyes", "10") })
            {
                Example.Game.Command($"click {part}OptionPreviousButton");
                Assert.Equal(max, Skin(part));
                Example.Game.Command($"click {part}OptionNextButton");
                Assert.Equal("1", Skin(part));
                Example.Game.Command($"click {part}OptionNextButton");
                Example.Game.Command($"click {part}OptionPreviousButton");
                Assert.Equal("1", Skin(part));
            }

            // Confirm with no typed name; the error text must appear exactly once after 30 frames.
            Example.Game.Command("click ConfirmButton");
            Example.Game.Command("wait 30");

            Assert.Single(ScreenLines("ErrorMessageText", "Please enter a name for your character."));
        }

        [Fact]
        public void ChannelWarpsAndPortalsAreBuiltAndTheOwnPortalGoesOnTheServersAnswer()
        {
            StartGame();
            // Three warps one unit apart on y -6 exist once the channel starts.
            Assert.Equal(new[] { "Warp (8.00, -6.00)", "Warp (9.00, -6.00)", "Warp (10.00, -6.00)" }, Warps());

            Example.Game.Command("p");

            // After the server answers the "p" command, the middle warp at x 9 is gone, so the
            // check waits until two remain.
            Assert.True(Until(() => Warps().Length == 2));
            Assert.Equal(new[] { "Warp (8.00, -6.00)", "Warp (10.00, -6.00)" }, Warps());
        }
    }
}
