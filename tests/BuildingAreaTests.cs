/*
 * Drives the running game through typed commands, frames and screen lines to check the building
 * area: the lots, fences, signs, houses and fields built on entering, the current lot under the
 * player, the sign window's buy, build, remove and set-home flow, harvesting, and making, sowing
 * and watering fields. Server state is read from the server's private world through reflection.
 * Answers that travel over UDP are awaited with Until, which steps frames instead of sleeping. Lot
 * bounds, the field set manager and field sprites are also checked on their own, without a started
 * game.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BuildingArea;
using Character;
using UnityEngine;
using Xunit;
using static Example.Game;

namespace Tests
{
    public class BuildingAreaTests : GameTest
    {
        /// <summary>
        /// Reads the server's private instance field named world by reflection; if that field is
        /// renamed or removed, GetField returns null and the GetValue call throws a
        /// NullReferenceException.
        /// </summary>
        private GameServer.World World => (GameServer.World)typeof(GameServer.Server).GetField("world", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this.Server);

        /// <summary>
        /// Looked up anew on every use: the first LotController in hierarchy order among active
        /// scene objects, null when there is none, so callers would then throw.
        /// </summary>
        private static LotController Lots => UnityEngine.Object.FindObjectOfType<LotController>();

        private static void Run(params string[] commands)
        {
            // Commands run in the given order and their answers are dropped; tests that check an
            // answer call Command directly.
            Array.ForEach(commands, c => Command(c));
        }

        /// <summary>Runs frames until the condition holds (answers come over UDP), at most 200.</summary>
        private static bool Until(Func<bool> condition)
        {
            // The condition is checked before each frame, so a condition that already holds costs
            // no frame; otherwise up to 200 frames run and the final call decides, so one that
            // turns true on the 200th frame still passes.
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Frames(1);
            }
            return condition();
        }

        private static void Shown(params string[] parts)
        {
            // Exactly one matching line is required: two matches fail just as none do once the 200
            // frames are used up, and the failure message is the parts joined by spaces.
            Assert.True(Until(() => ScreenLines(parts).Length == 1), string.Join(" ", parts));
        }

        /// <summary>Starts as character 1 and waits for the fields and houses.</summary>
        private void Start()
        {
            StartGame();
            // Exactly two house lines must appear; Field runs inside the condition, so the field
            // controller has to be in the scene right after StartGame or the lookup throws instead
            // of waiting.
            Assert.True(Until(() => Field(3, 2, 4) != null && ScreenLines("House (").Length == 2));
        }

        private static GameObject Field(int lotId, int x, int y)
        {
            // The Try result is ignored; the tests read a null game object as no field at that lot
            // position.
            UnityEngine.Object.FindObjectOfType<FarmAreaFieldController>().TryGetFarmAreaFieldGameObject(lotId, x, y, out GameObject field);
            return field;
        }

        private static SignInteractable Sign(int lotId)
        {
            // The Try result is ignored here too, so an unknown lot id leaves area unusable and
            // the next line throws.
            Lots.TryGetLotArea(lotId, out GameObject area);
            return area.GetComponentInChildren<SignInteractable>();
        }

        [Fact]
        public void EnteringBuildsLotsWithFencesSignsHousesAndFields()
        {
            Start();

            // Prefixes with two leading spaces: 250 fence lines, and five sign lines that show the
            // sign sprite.
            Assert.Equal(250, ScreenLines("  Fence (").Length);
            Assert.Equal(5, ScreenLines("  Sign (", "sprite=sign").Length);
            // One fence position is pinned as present and its neighbour 0.64 further right as left
            // open.
            Assert.Single(ScreenLines("  Fence (7.04, -8.96)"));
            Assert.Empty(ScreenLines("  Fence (7.68, -8.96)"));
            Lots.TryGetLotArea(1, out GameObject lot);
            // The lot's BoxCollider2D size, compared to three decimals because it is a float.
            Assert.Equal(3.2, lot.GetComponent<BoxCollider2D>().size.x, 3);
            Assert.Equal(2.56, lot.GetComponent<BoxCollider2D>().size.y, 3);
            // Each line must match exactly once: lot and sign positions, both houses, and a sample
            // of field halves with the sprite each plant state shows.
            foreach (string line in new[] { "Lot (8.00, -7.68)", "Sign (6.72, -9.28)", "House (17.60, -7.04) sprite=house", "House (12.80, -11.84) sprite=house",
                "FieldBottom (6.72, -7.36) sprite=field", "FieldTop (7.04, -7.04) sprite=0_seeds_top", "FieldBottom (7.36, -7.36) sprite=1_water_bottom",
                "FieldTop (7.68, -7.04) sprite=0_carrot_top", "FieldBottom (16.32, -7.36) sprite=1_carrot_bottom" })
            {
                Assert.Single(ScreenLines(line));
            }
            // The blank field at x 6.72 has no top half at any y, unlike the planted fields listed
            // above.
            Assert.Empty(ScreenLines("FieldTop (6.72"));
            // Lot 1's field at (4, 4) carries no Crop, while lot 1's (5, 4) and lot 3's (2, 4) do.
            Assert.Null(Field(1, 4, 4).GetComponent<Crop>());
            Assert.NotNull(Field(1, 5, 4).GetComponent<Crop>());
            Assert.NotNull(Field(3, 2, 4).GetComponent<Crop>());
        }

        [Fact]
        public void StandingInALotMakesItTheCurrentLot()
        {
            Start();
            // After moving right by 160 the player stands in no lot; 64 more puts it inside lot 2.
            Command("d 160");
            Assert.Null(Lots.GetCurrentLot());
            Command("d 64");
            Assert.Equal(2, Lots.GetCurrentLot().Id);

            // The helper, fed the player's integer grid position, must agree with the controller
            // and place the player at x 2 within lot 2.
            Vector2Int p = MovementHelper.GetIntPosition(GameObject.Find("Player").GetComponentInChildren<Movement>());
            BuildingAreaHelper helper = new BuildingAreaHelper();
            Assert.True(helper.TryGetCurrentLot(p.x, p.y, out Lot lot));
            Assert.Equal(2, lot.Id);
            Assert.Equal(2, helper.GetCharacterCoordinatesInLot(p.x, p.y).x);
        }

        [Fact]
        public void SignBuysBuildsRemovesAndSetsHome()
        {
            Start();
            // Walks to lot 2's sign and interacts; the window shows the lot for sale at 1000.
            Run("d 224", "s 64", "e");
            Shown("Content", "for sale for 1000");

            // After buying and interacting again, the window shows the owned text and the server's
            // world records character 1 as owner.
            Run("click Buy lot", "e");
            Shown("Content", "This lot is yours.");
            Assert.Equal(1, World.Lot(2).CharacterId);
            // Build, remove, then build again; removal waits until no house line is left at that
            // spot, and each e reopens the sign to show which button now applies.
            Run("click Build house");
            Shown("House (12.80, -7.04)");
            Command("e");
            Shown("Remove house", "button");
            Run("click Remove house");
            Assert.True(Until(() => ScreenLines("House (12.80, -7.04)").Length == 0));
            Command("e");
            Shown("Build house", "button");
            Run("click Build house");
            Shown("House (12.80, -7.04)");
            Command("e");
            Shown("Remove house", "button");
            // Setting the home is checked only on the server, polled through Until.
            Command("click Set as home");
            Assert.True(Until(() => World.Character(1).HomeLotId == 2));
        }

        [Fact]
        public void HarvestTakesGrownCropsOfTheOwnLotOnly()
        {
            Start();
            // Lot 1 is handed to character 2 locally before interacting, so e must leave the field
            // at (5, 4) in place.
            Run("d 32", "w 1");
            Lots.UpdateLot(new Lot { Id = 1, CharacterId = 2 });
            Command("e");
            Assert.NotNull(Field(1, 5, 4));

            // Once lot 1 is the player's again, e reports loot and the field line at that position
            // is gone.
            Lots.UpdateLot(new Lot { Id = 1, CharacterId = 1 });
            Assert.Contains("Loot", Command("e"));
            Assert.Empty(ScreenLines("Field (7.68, -7.36)"));
            // A second harvest one step right removes (6, 4); the server is then polled until lot
            // 1 has no grown field.
            Run("d 16", "w 1", "e");
            Assert.Null(Field(1, 6, 4));
            Assert.True(Until(() => !World.Fields.Exists(f => f.LotId == 1 && f.PlantType == GameServer.PlantType.GROWN)));

            // With nothing left to interact with, e ends with no open windows.
            Command("d 16");
            Assert.EndsWith("windows: none", Command("e"));
        }

        [Fact]
        public void SelectedItemMakesSowsAndWatersFieldsOfTheOwnLot()
        {
            Start();
            // With the starting slot, the first f makes a field; after 30 waited frames the same
            // spot answers without FieldCreate, since a field now stands there.
            Run("w 1", "d 1");
            Assert.Contains("FieldCreate", Command("f"));
            Shown("FieldBottom (7.36, -7.68) sprite=field");
            Command("wait 30");
            Assert.DoesNotContain("FieldCreate", Command("f"));
            // Slot 2 sows and slot 3 waters the same field, and each change shows on both its
            // bottom and its top half.
            Command("slot 2");
            Assert.Contains("Sow", Command("f"));
            Shown("FieldBottom (7.36, -7.68) sprite=1_seeds_bottom");
            Shown("FieldTop (7.36, -7.36) sprite=0_seeds_top");
            Run("slot 3", "f");
            Shown("FieldBottom (7.36, -7.68) sprite=1_water_bottom");
            Shown("FieldTop (7.36, -7.36) sprite=0_water_top");
            Run("w 1", "f");
            Shown("FieldTop (7.04, -7.04) sprite=0_water_top");

            // The last f comes after lot 1 has passed to character 2; the server must still hold
            // six fields of lot 1 after 20 frames.
            Run("slot 6", "f", "slot 1", "a 1");
            Lots.UpdateLot(new Lot { Id = 1, CharacterId = 2 });
            Run("f", "wait 20");
            Assert.Equal(6, World.Fields.FindAll(f => f.LotId == 1).Count);
        }

        [Fact]
        public void FieldSetManagerKeepsOneEntryPerFieldAndType()
        {
            FarmAreaFieldSetManager manager = new FarmAreaFieldSetManager();
            // Adding the same field and type twice leaves a single entry, which one remove clears;
            // the check without a type sees the seeds entry, the water check does not, and swapped
            // coordinates (3, 2) count as a different field.
            manager.AddSetFarmField(1, 2, 3, FarmAreaFieldType.SEEDS);
            manager.AddSetFarmField(1, 2, 3, FarmAreaFieldType.SEEDS);
            Assert.True(manager.IsFarmFieldSet(1, 2, 3));
            Assert.False(manager.IsFarmFieldSet(1, 2, 3, FarmAreaFieldType.WATER));
            Assert.False(manager.IsFarmFieldSet(1, 3, 2));
            manager.RemoveSetFarmField(1, 2, 3, FarmAreaFieldType.SEEDS);
            Assert.False(manager.IsFarmFieldSet(1, 2, 3));

            // Removing without a type drops both types of lot 1's field at (2, 3) but keeps the
            // same coordinates in lot 2.
            manager.AddSetFarmField(1, 2, 3, FarmAreaFieldType.BLANK);
            manager.AddSetFarmField(1, 2, 3, FarmAreaFieldType.WATER);
            manager.AddSetFarmField(2, 2, 3, FarmAreaFieldType.WATER);
            manager.RemoveSetFarmField(1, 2, 3);
            Assert.False(manager.IsFarmFieldSet(1, 2, 3));
            Assert.True(manager.IsFarmFieldSet(2, 2, 3, FarmAreaFieldType.WATER));
        }

        /// <summary>
        /// The cases pin the mapping: inside a lot the coordinates are x − X + 1 and y − Y + 1, so
        /// (29, 27) in lot 1 at (20, 20) gives (10, 8); the edges x 20 and 30 and y 20 and 28 fall
        /// outside, and outside any lot the result is (0, 0).
        /// </summary>
        [Theory]
        [InlineData(21, 21, 1, 2, 2, true)]
        [InlineData(29, 27, 1, 10, 8, true)]
        [InlineData(36, 22, 2, 2, 3, false)]
        [InlineData(20, 24, 0, 0, 0, false)]
        [InlineData(30, 24, 0, 0, 0, false)]
        [InlineData(25, 20, 0, 0, 0, false)]
        [InlineData(25, 28, 0, 0, 0, false)]
        public void LotBoundsAndCoordinates(int x, int y, int lotId, int lotX, int lotY, bool own)
        {
            // No game is started here; the test builds its own controller object after Host.Reset.
            Host.Reset();
            GameObject area = new GameObject("BuildingAreaController");
            area.AddComponent<BuildingAreaController>();
            area.AddComponent<LotController>().SetLots(new List<Lot>
            {
                new Lot { Id = 1, CharacterId = 1, X = 20, Y = 20, Width = 10, Height = 8 },
                new Lot { Id = 2, CharacterId = 2, X = 35, Y = 20, Width = 10, Height = 8 }
            });
            // Makes lot 1, owned by character 1, the own lot and lot 2 someone else's.
            Game.GameManager.CurrentCharacterId = 1;
            BuildingAreaHelper helper = new BuildingAreaHelper();

            Assert.Equal(lotId > 0, helper.TryGetCurrentLot(x, y, out Lot lot));
            // lot is read only when a lot was expected.
            Assert.True(lotId == 0 || lot.Id == lotId);
            Vector2Int c = helper.GetCharacterCoordinatesInLot(x, y); Assert.Equal((lotX, lotY), (c.x, c.y));
            Assert.Equal(own, helper.IsInCharacterLot(x, y));
        }

        [Fact]
        public void SignWindowFollowsOwnershipSaleAndTheStoredLot()
        {
            Start();
            // Lots 1 and 5 are owned, 2 is for sale and 3 is not; the first pattern matches a
            // literal backslash and n in the shown line, and the quote after yours. requires the
            // text to end there.
            AssertSign(1, "yours.\\nA house costs 500", "Build house", "Set as home");
            AssertSign(5, "yours.\"", "Remove house", "Set as home");
            AssertSign(2, "for sale for 1000", "Buy lot");
            AssertSign(3, "not for sale");

            // With lot 5's window open, the lot is updated to the same owner, and one frame later
            // the window still shows a single Remove house button.
            Sign(5).Interact();
            Lots.UpdateLot(new Lot { Id = 5, CharacterId = 1 });
            Frames(1);
            Assert.Single(ScreenLines("Remove house", "button"));
        }

        private static void AssertSign(int lotId, string text, params string[] buttons)
        {
            // Opens the sign, checks the content, and checks that the buttons match in name and
            // order, each name being the trimmed line cut before its position; closing and one
            // frame clear the window before the next sign.
            Sign(lotId).Interact();
            Assert.Single(ScreenLines("Content", text));
            Assert.Equal(buttons, Array.ConvertAll(ScreenLines(" button"), l => l.Trim().Split(" (")[0]));
            Sign(lotId).CloseLotSignWindow();
            Frames(1);
        }

        [Theory]
        [InlineData(PlantType.BLANK, 0, "field")]
        [InlineData(PlantType.SEEDS, 10, "field_seeds")]
        [InlineData(PlantType.WATER, 10, "field_water")]
        [InlineData(PlantType.GROWN, 10, "field_carrot")]
        [InlineData(PlantType.GROWN, 99, "")]
        public void FieldSpriteFollowsPlantTypeAndGrownPlant(PlantType plantType, int plantId, string sprite)
        {
            // Writes into the shared static table, so the entry stays in place for later tests;
            // plant id 99 has no entry, and a grown field with it yields an empty sprite name.
            FarmAreaFieldSpriteFactory.PlantGrownSprites[10] = "carrot";
            Assert.Equal(sprite, FarmAreaFieldSpriteFactory.GetSprite(new FarmAreaField { PlantType = plantType, PlantId = plantId }));
        }
    }
}
