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
            // 11 -> 12: merge up to level 3; closing its level-up popup shows the swipe guide
            Grind(() => Play.Shown("GuideSwipeScene"), 600f);
            Assert.Equal(12, Play.Int("id_14"));
            Assert.Equal(3, Play.Int("id_2_0"));
            // 12: swipe the mine; the rotate guide follows at 14
            Touches(new Vector2(400, 1500), new Vector2(800, 1500));
            Assert.False(Play.Shown("GuideSwipeScene"));
            Assert.True(Play.Shown("GuideRotateScene"));
            Assert.Equal(14, Play.Int("id_14"));
            // 14: pinch; the hand goes to the camera reset button at 16
            Touches(new Vector2(500, 1500), new Vector2(300, 1500), new Vector2(600, 1500), new Vector2(900, 1500));
            Assert.False(Play.Shown("GuideRotateScene"));
            Assert.Equal(16, Play.Int("id_14"));
            Assert.True(Hand() && Play.Node("Gamemainlayer", "fixscenebt").activeInHierarchy);
            // 16: camera reset
            Play.Click("Gamemainlayer", "fixscenebt");
            EngineHost.Run(1f);
            Assert.Equal(17, Play.Int("id_14"));
            Assert.False(Play.Shown("CircleMask") || Hand());
            // 17 -> 18: level 4; the hand points at the shop
            Grind(() => Play.Int("id_14") == 18 && !Play.Shown("LevelUpLayer"), 900f);
            EngineHost.Run(1f);
            Assert.True(Play.Shown("CircleMask") && Hand() && Tip("guidetoshoptip"));
            // 18: open the shop (19) and buy the LV_2 it points at (20)
            Play.Click("GameBottomLayer", "shopbt");
            EngineHost.Run(1f);
            Assert.True(Play.Shown("ShopLayer") && Play.Shown("CircleMaskForShop") && Hand());
            Assert.False(Play.Shown("CircleMask") || Tip("guidetoshoptip"));
            EngineHost.Click(Play.Form("ShopLayer").FindTheChildNode("item_2").gameObject.FindTheChildNode("AddItem").gameObject);
            EngineHost.Run(1f);
            Assert.Equal(20, Play.Int("id_14"));
            Assert.False(Play.Shown("CircleMaskForShop") || Hand());
            Play.Click("ShopLayer", "closebt");
            EngineHost.Run(2f);
            Assert.False(Play.Shown("ShopLayer"));
            Assert.Contains(Miners(), m => m.BaseItemType == GameDef.MergeItemType.LV_2 && m.CurTile.ItemState == MergeDef.MergeItemState.BOX_IDLE_SHOP);
            // 20 -> 22: level 5; the hand points at the boost button
            Grind(() => Play.Int("id_14") == 22 && !Play.Shown("LevelUpLayer"), 900f);
            EngineHost.Run(1f);
            Assert.True(Play.Shown("CircleMask") && Hand() && Tip("guideclickbounstip"));
            // 22: press boost (23), then take the free boost it points at (24)
            Play.Click("Gamemainlayer", "videobonus");
            EngineHost.Run(2f);
            Assert.True(Play.Shown("BoostLayer") && Play.Shown("CircleMaskForShop") && Hand() && Tip("guidefreebonustip"));
            Assert.False(Play.Shown("CircleMask") || Tip("guideclickbounstip"));
            Play.Click("BoostLayer", "getbt");
            EngineHost.Run(2f);
            Assert.Equal(24, Play.Int("id_14"));
            Assert.False(Play.Shown("BoostLayer") || Play.Shown("CircleMaskForShop") || Hand() || Tip("guidefreebonustip"));
            Assert.True(MergeGlobalData.GetInstance().VideoBonusResTime > 0);
            // 24 -> 25: level 7 brings the first lake chest, level 8 the remove guide
            Grind(() => Play.Int("id_2_0") == 7 && !Play.Shown("LevelUpLayer"), 900f);
            EngineHost.Run(1f);
            Assert.NotNull(CollectLogic.MergeLogicManager.m_Instance.mScene.chestBoxList[3]);
            Assert.Equal(24, Play.Int("id_14"));
            Grind(() => Play.Int("id_14") == 25 && !Play.Shown("LevelUpLayer"), 900f);
            EngineHost.Run(1f);
            Assert.Equal(8, Play.Int("id_2_0"));
            Assert.True(Play.Shown("CircleMask") && Hand() && Tip("guideremovetip"));
            Assert.True(Play.Node("GameBottomLayer", "removebt").activeInHierarchy);
            // 25: drag the miner the hand points at onto the remove button; the confirm offers only Cancel
            MergeBaseItem guided = Miners().Single(m => m.CurTile.MapIndex_x == MergeGlobalData.GetInstance().GuideMustDragX && m.CurTile.MapIndex_y == MergeGlobalData.GetInstance().GuideMustDragY);
            EngineHost.Drag(guided.gameObject, EngineHost.ScreenPoint(Play.Node("GameBottomLayer", "removebt")));
            EngineHost.Run(1f);
            Assert.Equal(26, Play.Int("id_14"));
            Assert.False(MergeGlobalData.GetInstance().IfNewPlayerGuide);
            Assert.False(Play.Shown("CircleMask") || Tip("guideremovetip"));
            Assert.True(Play.Shown("RemoveItemTipLayer") && Hand());
            Play.Click("RemoveItemTipLayer", "okbt");
            EngineHost.Run(1f);
            Assert.True(Play.Shown("RemoveItemTipLayer"));
            Play.Click("RemoveItemTipLayer", "cancelbt");
            EngineHost.Run(1f);
            Assert.False(Play.Shown("RemoveItemTipLayer") || Hand());
            Assert.True(guided.gameObject.activeInHierarchy && guided.CurTile.Item == guided.gameObject);
            // 26: the guide is over, the free boxes drop again
            EngineHost.Run(30f);
            Assert.Contains(Miners(), m => m.CurTile.ItemState == MergeDef.MergeItemState.BOX_IDLE);
        }

        private static bool Tip(string name)
        {
            return GameObject.Find(name + "(Clone)") != null;
        }

        // One finger (two points) or two fingers (four points) move over the mine for 10 frames, then lift.
        private static void Touches(params Vector2[] p)
        {
            for (int f = 0; f <= 10; f++)
            {
                EngineHost.SetTouches(Enumerable.Range(0, p.Length / 2).Select(i => new Touch { position = p[2 * i] + (p[2 * i + 1] - p[2 * i]) * (f / 10f) }).ToArray());
                EngineHost.Step();
            }
            EngineHost.Run(1f);
        }

        // Plays as a player levelling up would: closes the popups, opens boxes, merges pairs and
        // quick-buys, until done.
        private static void Grind(System.Func<bool> done, float seconds)
        {
            for (float t = 0; t < seconds && !done(); t += 1f)
            {
                List<MergeBaseItem> idle = Miners().Where(m => m.CurTile.ItemState == MergeDef.MergeItemState.IDLE || m.CurTile.ItemState == MergeDef.MergeItemState.IDLE_SHOW).ToList();
                MergeBaseItem box = Miners().FirstOrDefault(m => m.CurTile.ItemState == MergeDef.MergeItemState.BOX_IDLE || m.CurTile.ItemState == MergeDef.MergeItemState.BOX_IDLE_SHOP);
                MergeBaseItem pair = idle.FirstOrDefault(m => idle.Any(o => o != m && o.BaseItemType == m.BaseItemType));
                if (Play.Shown("RoleDetialLayer") || Play.Shown("LevelUpLayer"))
                {
                    EngineHost.Run(2f);
                    Play.Click(Play.Shown("RoleDetialLayer") ? "RoleDetialLayer" : "LevelUpLayer", "okbt");
                }
                else if (box != null)
                {
                    EngineHost.Click(box.gameObject);
                }
                else if (pair != null)
                {
                    MergeBaseItem to = idle.First(o => o != pair && o.BaseItemType == pair.BaseItemType);
                    EngineHost.Drag(pair.gameObject, EngineHost.ScreenPoint(to.gameObject));
                }
                else
                {
                    Play.Click("GameBottomLayer", "quickbuy");
                }
                EngineHost.Run(0.5f);
            }
        }

        private static void Until(System.Func<bool> done, float seconds)
        {
            for (float t = 0; t < seconds && !done(); t += 0.5f)
            {
                EngineHost.Run(0.5f);
            }
        }

        private static bool Hand()
        {
            return GameObject.Find("helphand(Clone)") != null;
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
