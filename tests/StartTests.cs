using System.Linq;
using GameFrameWork;
using MergeLogic;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The first start installs the save and shows the main screen; the next start loads that save.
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
            // framework calls with no button of their own: a saved text holding "#", a bundle loaded and released
            // once more, a stopped timer
            UserFileData.GetInstance().SetStringForKey("id_15", "#1#2");
            ABManagerDepend.GetInstance().LoadAssetBundle("merge_ui_1", true);
            ABManagerDepend.GetInstance().Realease("merge_ui_1", true);
            Assert.NotNull(ABManagerDepend.GetInstance().GetResource<Sprite>("merge_ui_tex", "set_sound", true));
            int ticks = 0;
            TimeTaskManager.m_Instance.Stop(TimeTaskManager.m_Instance.AddCoolCircleTimeTask(0.1f, () => ticks++));
            EngineHost.Run(1);
            Assert.Equal(0, ticks);
        }

        private static void NextStart()
        {
            Play.Start();
            Assert.True(Play.Shown("Gamemainlayer") && Play.Shown("mergeroot") && Play.Shown("GameBottomLayer"));
            Assert.Equal("750 ", MergeGlobalData.GetInstance().GetPlayerCoins().GetShowPrice());
            Assert.Equal(12, Tiles());
            Assert.Equal("#1#2", UserFileData.GetInstance().GetStringForKey("id_15"));
        }

        private static int Tiles()
        {
            Transform board = Play.Form("mergeroot").transform;
            return Enumerable.Range(0, board.childCount).Count(i => board.GetChild(i).name == "Stage(Clone)");
        }
    }
}
