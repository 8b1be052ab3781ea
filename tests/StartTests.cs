/*
 * Starts the game on two channels and checks which scene becomes active, where the player stands,
 * which controller exists and, for the building area, how many top-level fence pieces are on
 * screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void BuildingAreaChannelLoadsItsSceneWithThePlayerWhereTheServerHoldsIt()
        {
            // The house test passes 2 as the second argument and gets build index 3 instead of 2.
            StartGame(1, 1);

            Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal(new Vector3(7.04f, -7.68f, 0), GameObject.Find("Player").transform.position);
            // north and west are closed: two and five gate pieces
            Assert.Equal(7, ScreenLines("Fence (").Length - ScreenLines("  Fence (").Length);
        }

        [Fact]
        public void HouseChannelLoadsTheHouseScene()
        {
            StartGame(1, 2);

            Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
            Assert.NotNull(GameObject.Find("HouseController"));
        }
    }
}
