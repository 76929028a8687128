using System.Linq;
using GameFrameWork;
using MergeLogic;
using UnityEngine;
using Xunit;

namespace Tests
{
    // J1: the first start installs the save and shows the main screen; the next start loads that save.
    public class StartTests
    {
        [Fact]
        public void FirstStartShowsTheMainScreenAndTheNextStartLoadsTheSave()
        {
            string dir = Isolated.NewDataDir();
            Isolated.Run(dir, typeof(StartTests), nameof(FirstStart));
            Isolated.Run(dir, typeof(StartTests), nameof(NextStart));
        }

        private static void FirstStart()
        {
            Play.Start();
            Assert.True(Play.Shown("Gamemainlayer") && Play.Shown("mergeroot") && Play.Shown("GameBottomLayer"));
            Assert.Null(GameObject.Find("GameLoading(Clone)"));
            Assert.True(MergeGlobalData.GetInstance().IfInGame);
            Assert.True(UserFileData.GetInstance().GetBoolForKey("id_1"));
            Assert.Equal("750 ", MergeGlobalData.GetInstance().GetPlayerCoins().GetShowPrice());
            Assert.Equal(1, Play.Int("id_2_0"));
            Assert.Equal(1, Play.Int("id_14"));
            Assert.Equal(12, Tiles());
            Assert.Contains("[IxlatorSDK] setTGAEventPublicProperties", Play.Log.ToString());
        }

        private static void NextStart()
        {
            Play.Start();
            Assert.True(Play.Shown("Gamemainlayer") && Play.Shown("mergeroot") && Play.Shown("GameBottomLayer"));
            Assert.Equal("750 ", MergeGlobalData.GetInstance().GetPlayerCoins().GetShowPrice());
            Assert.Equal(12, Tiles());
        }

        private static int Tiles()
        {
            Transform board = Play.Form("mergeroot").transform;
            return Enumerable.Range(0, board.childCount).Count(i => board.GetChild(i).name == "Stage(Clone)");
        }
    }
}
