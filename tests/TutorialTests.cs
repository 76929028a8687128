using System;
using System.Collections.Generic;
using System.Linq;
using CollectLogic;
using GameFrameWork;
using GameProject;
using MergeLogic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The new-player tutorial from a fresh install, step by step (id_14 from 1 to 26).
    public class TutorialTests
    {
        [Fact]
        public void NewPlayerPlaysTheTutorialStepByStep()
        {
            string dir = Isolated.NewDataDir();
            Isolated.Run(dir, typeof(TutorialTests), nameof(Body));
            Isolated.Run(dir, typeof(TutorialTests), nameof(Restart));
        }

        // The next start has no guide and every button it hid.
        private static void Restart()
        {
            Play.Start();
            Assert.Equal(26, Play.Int("id_14"));
            Assert.False(MergeGlobalData.GetInstance().IfNewPlayerGuide || Play.Shown("CircleMask"));
            Assert.True(new[] { "shopbt", "storebt", "removebt" }.All(b => Play.Node("GameBottomLayer", b).activeInHierarchy));
            Assert.True(new[] { "setbt", "fixscenebt", "videobonus" }.All(b => Play.Node("Gamemainlayer", b).activeInHierarchy));
        }

        private static void Body()
        {
            Play.Start();
            // 1, 2: quick-buy twice; a third is refused at step 3
            At(1, true, "CircleMask");
            Click("GameBottomLayer", "quickbuy");
            At(2, true, "CircleMask");
            Click("GameBottomLayer", "quickbuy");
            At(3, true, "CircleMask");
            Click("GameBottomLayer", "quickbuy");
            List<MergeBaseItem> two = Miners();
            Assert.Equal(2, two.Count);
            // 3: merge the two LV_1; closing the new-miner popup puts the hand on the LV_2
            Drag(two[0], two[1].gameObject);
            At(4, false, "CircleMask", "RoleDetialLayer");
            Click("RoleDetialLayer", "okbt");
            At(4, true, "CircleMask");
            // 4: drag it up into the mine
            MergeBaseItem lv2 = Miners().Single();
            EngineHost.Drag(lv2.gameObject, new Vector2(540, 1800));
            EngineHost.Run(1f);
            At(5, false, "CircleMask", "GuidecoinTip");
            Assert.Equal(MergeDef.MergeItemState.WORK, lv2.CurTile.ItemState);
            // 5: the first delivery; 6: tap the working tile, an LV_2 box drops
            Grind(() => Play.Int("id_14") == 6, 60f, false);
            At(6, true, "CircleMask");
            Assert.False(Play.Shown("GuidecoinTip"));
            EngineHost.Click(lv2.gameObject);
            EngineHost.Run(2f);
            At(7, true, "CircleMask");
            MergeBaseItem box = Miners().Single(m => m != lv2);
            Assert.Equal(MergeDef.MergeItemState.BOX_IDLE, box.CurTile.ItemState);
            // 7: open the box; 8: merge the two LV_2, which ends the masked part (11)
            EngineHost.Click(box.gameObject);
            EngineHost.Run(2f);
            At(8, true, "CircleMask");
            Drag(box, lv2.gameObject);
            At(11, false, "RoleDetialLayer");
            Assert.False(Play.Shown("CircleMask"));
            // 11 -> 12: level 3; 12: swipe the mine (14); 14: pinch (16)
            Grind(() => Play.Shown("GuideSwipeScene"), 600f);
            At(12, false, "GuideSwipeScene");
            Assert.Equal(3, Play.Int("id_2_0"));
            Touches(new Vector2(400, 1500), new Vector2(800, 1500));
            At(14, false, "GuideRotateScene");
            Assert.False(Play.Shown("GuideSwipeScene"));
            Touches(new Vector2(500, 1500), new Vector2(300, 1500), new Vector2(600, 1500), new Vector2(900, 1500));
            At(16, true);
            Assert.False(Play.Shown("GuideRotateScene"));
            // 16: camera reset (17); 17 -> 18: level 4, the hand on the shop
            Click("Gamemainlayer", "fixscenebt");
            At(17, false);
            Grind(() => Play.Int("id_14") == 18 && !Play.Shown("LevelUpLayer"), 900f);
            At(18, true, "CircleMask", "guidetoshoptip");
            // 18: open the shop (19) and buy the LV_2 it points at (20)
            Click("GameBottomLayer", "shopbt");
            At(18, true, "ShopLayer", "CircleMaskForShop");
            Assert.False(Play.Shown("CircleMask") || Tip("guidetoshoptip"));
            EngineHost.Click(Play.Form("ShopLayer").FindTheChildNode("item_2").gameObject.FindTheChildNode("AddItem").gameObject);
            Click("ShopLayer", "closebt");
            At(20, false);
            Assert.False(Play.Shown("ShopLayer") || Play.Shown("CircleMaskForShop"));
            Assert.Contains(Miners(), m => m.BaseItemType == GameDef.MergeItemType.LV_2 && m.CurTile.ItemState == MergeDef.MergeItemState.BOX_IDLE_SHOP);
            // 20 -> 22: level 5, the hand on boost; 22: press it (23) and take the free boost (24)
            Grind(() => Play.Int("id_14") == 22 && !Play.Shown("LevelUpLayer"), 900f);
            At(22, true, "CircleMask", "guideclickbounstip");
            Assert.Equal("Tap the Boost button", TipText("guideclickbounstip"));
            Click("Gamemainlayer", "videobonus");
            At(22, true, "BoostLayer", "CircleMaskForShop", "guidefreebonustip");
            Assert.Equal("Take your first boost for free!", TipText("guidefreebonustip"));
            Assert.False(Play.Shown("CircleMask") || Tip("guideclickbounstip"));
            Click("BoostLayer", "getbt");
            At(24, false);
            Assert.False(Play.Shown("BoostLayer") || Play.Shown("CircleMaskForShop") || Tip("guidefreebonustip"));
            Assert.True(MergeGlobalData.GetInstance().VideoBonusResTime > 0);
            // 24: level 7 brings the first lake chest; 25: level 8, the hand drags a miner to remove
            Grind(() => Play.Int("id_2_0") == 7 && !Play.Shown("LevelUpLayer"), 900f);
            EngineHost.Run(1f);
            Assert.NotNull(MergeLogicManager.m_Instance.mScene.chestBoxList[3]);
            Grind(() => Play.Int("id_14") == 25 && !Play.Shown("LevelUpLayer"), 900f);
            At(25, true, "CircleMask", "guideremovetip");
            Assert.True(Play.Node("GameBottomLayer", "removebt").activeInHierarchy);
            MergeBaseItem guided = Miners().Single(m => m.CurTile.MapIndex_x == MergeGlobalData.GetInstance().GuideMustDragX && m.CurTile.MapIndex_y == MergeGlobalData.GetInstance().GuideMustDragY);
            Drag(guided, Play.Node("GameBottomLayer", "removebt"));
            // 26: the guide is over; its confirm popup takes only Cancel, and the miner stays
            At(26, true, "RemoveItemTipLayer");
            Assert.False(MergeGlobalData.GetInstance().IfNewPlayerGuide || Play.Shown("CircleMask") || Tip("guideremovetip"));
            Click("RemoveItemTipLayer", "okbt");
            Assert.True(Play.Shown("RemoveItemTipLayer"));
            Click("RemoveItemTipLayer", "cancelbt");
            At(26, false);
            Assert.False(Play.Shown("RemoveItemTipLayer"));
            Assert.True(guided.gameObject.activeInHierarchy && guided.CurTile.Item == guided.gameObject);
            EngineHost.Run(30f);
            Assert.Contains(Miners(), m => m.CurTile.ItemState == MergeDef.MergeItemState.BOX_IDLE);
        }

        // The step, whether a guide hand is up, and the forms or tips that must be shown.
        private static void At(int step, bool hand, params string[] shown)
        {
            Assert.Equal(step, Play.Int("id_14"));
            Assert.Equal(hand, GameObject.Find("helphand(Clone)") != null);
            foreach (string name in shown)
            {
                Assert.True(Play.Shown(name) || Tip(name), name);
            }
        }

        private static bool Tip(string name)
        {
            return GameObject.Find(name + "(Clone)") != null;
        }

        private static string TipText(string name)
        {
            return GameObject.Find(name + "(Clone)").FindTheChildNode("tip_str_1").GetComponent<Text>().text;
        }

        private static void Click(string form, string node)
        {
            EngineHost.Run(2f);
            Play.Click(form, node);
            EngineHost.Run(1f);
        }

        private static void Drag(MergeBaseItem item, GameObject to)
        {
            EngineHost.Drag(item.gameObject, EngineHost.ScreenPoint(to));
            EngineHost.Run(2f);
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

        // Plays as a player levelling up would (when play is on): closes the popups, opens boxes,
        // merges pairs and quick-buys, until done.
        private static void Grind(Func<bool> done, float seconds, bool play = true)
        {
            for (float t = 0; t < seconds && !done(); t += 1f)
            {
                List<MergeBaseItem> idle = Miners().Where(m => m.CurTile.ItemState == MergeDef.MergeItemState.IDLE || m.CurTile.ItemState == MergeDef.MergeItemState.IDLE_SHOW).ToList();
                MergeBaseItem box = Miners().FirstOrDefault(m => m.CurTile.ItemState == MergeDef.MergeItemState.BOX_IDLE || m.CurTile.ItemState == MergeDef.MergeItemState.BOX_IDLE_SHOP);
                MergeBaseItem pair = idle.FirstOrDefault(m => idle.Any(o => o != m && o.BaseItemType == m.BaseItemType));
                if (!play)
                {
                    EngineHost.Run(0.5f);
                }
                else if (Play.Shown("RoleDetialLayer") || Play.Shown("LevelUpLayer"))
                {
                    Click(Play.Shown("RoleDetialLayer") ? "RoleDetialLayer" : "LevelUpLayer", "okbt");
                }
                else if (box != null)
                {
                    EngineHost.Click(box.gameObject);
                }
                else if (pair != null)
                {
                    EngineHost.Drag(pair.gameObject, EngineHost.ScreenPoint(idle.First(o => o != pair && o.BaseItemType == pair.BaseItemType).gameObject));
                }
                else
                {
                    Play.Click("GameBottomLayer", "quickbuy");
                }
                EngineHost.Run(0.5f);
            }
            EngineHost.Run(1f);
            Assert.True(done());
        }

        private static List<MergeBaseItem> Miners()
        {
            return Play.Form("mergeroot").GetComponentsInChildren<MergeBaseItem>().ToList();
        }
    }
}
