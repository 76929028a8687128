using System.Collections.Generic;
using System.Linq;
using GameFrameWork;
using GameProject;
using MergeLogic;
using UnityEngine;
using Xunit;

namespace Tests
{
    // J34: the new-player tutorial from a fresh install, step by step (id_14 from 1 to 26).
    public class TutorialTests
    {
        [Fact]
        public void NewPlayerPlaysTheTutorialStepByStep()
        {
            Isolated.Run(Isolated.NewDataDir(), typeof(TutorialTests), nameof(Body));
        }

        private static void Body()
        {
            Play.Start();
            Assert.Equal(1, Play.Int("id_14"));
            Assert.True(Play.Shown("CircleMask"));
            Play.Click("GameBottomLayer", "quickbuy");
            EngineHost.Run(1f);
            Assert.Equal(2, Play.Int("id_14"));
            Play.Click("GameBottomLayer", "quickbuy");
            EngineHost.Run(1f);
            Assert.Equal(3, Play.Int("id_14"));
            Assert.Equal(2, Miners().Count);
            // 3: merge the two LV_1 miners; the new-miner popup's okbt puts the hand on the LV_2
            List<MergeBaseItem> two = Miners();
            EngineHost.Drag(two[0].gameObject, EngineHost.ScreenPoint(two[1].gameObject));
            EngineHost.Run(2f);
            Assert.Equal(4, Play.Int("id_14"));
            Assert.True(Play.Shown("RoleDetialLayer"));
            Play.Click("RoleDetialLayer", "okbt");
            EngineHost.Run(1f);
            Assert.False(Play.Shown("RoleDetialLayer"));
            Assert.True(Hand());
            // 4: drag the LV_2 up into the mine
            MergeBaseItem lv2 = Miners().Single();
            EngineHost.Drag(lv2.gameObject, new Vector2(540, 1800));
            EngineHost.Run(1f);
            Assert.Equal(5, Play.Int("id_14"));
            Assert.True(Play.Shown("GuidecoinTip") && !Hand());
            Assert.Equal(MergeDef.MergeItemState.WORK, lv2.CurTile.ItemState);
            // 5: the first delivery from the mine
            Until(() => Play.Int("id_14") == 6, 60f);
            Assert.False(Play.Shown("GuidecoinTip"));
            Assert.True(Hand());
            // 6: tap the working tile to call the miner back; an LV_2 box drops
            EngineHost.Click(lv2.gameObject);
            EngineHost.Run(2f);
            Assert.Equal(7, Play.Int("id_14"));
            Assert.Equal(MergeDef.MergeItemState.IDLE, lv2.CurTile.ItemState);
            MergeBaseItem box = Miners().Single(m => m != lv2);
            Assert.Equal(MergeDef.MergeItemState.BOX_IDLE, box.CurTile.ItemState);
            Assert.True(Hand());
            // 7: open the box
            EngineHost.Click(box.gameObject);
            EngineHost.Run(2f);
            Assert.Equal(8, Play.Int("id_14"));
            Assert.True(Hand());
            // 8: merge the two LV_2: the mask closes, the step is 11
            EngineHost.Drag(box.gameObject, EngineHost.ScreenPoint(lv2.gameObject));
            EngineHost.Run(2f);
            Assert.Equal(11, Play.Int("id_14"));
            Assert.False(Play.Shown("CircleMask") || Hand());
            Assert.Equal(GameDef.MergeItemType.LV_3, Miners().Single().BaseItemType);
        }

        private static void Until(System.Func<bool> done, float seconds)
        {
            for (float t = 0; t < seconds && !done(); t += 0.5f)
            {
                EngineHost.Run(0.5f);
            }
            Assert.True(done());
        }

        private static bool Hand()
        {
            return GameObject.Find("helphand(Clone)") != null;
        }

        private static void Note(string s)
        {
            System.IO.File.AppendAllText("/tmp/j13.log", s + "\n");
        }

        private static List<MergeBaseItem> Miners()
        {
            return Play.Form("mergeroot").GetComponentsInChildren<MergeBaseItem>().ToList();
        }

        private static string Screen()
        {
            Transform canvas = GameObject.Find("Canvas").transform;
            return string.Join(" ", Enumerable.Range(0, canvas.childCount).Select(i => canvas.GetChild(i)).Where(t => t.gameObject.activeInHierarchy).Select(t => t.name));
        }
    }
}
