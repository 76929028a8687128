using System;
using CollectLogic;
using GameFrameWork;
using IxlaTorGame.Tools;
using MergeLogic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // Reminders, store, starter and advanced packs, prices, settings, miner list, exit, debug keys.
    public class StoreTests
    {
        [Fact] public void BuyingAGemPackGrantsGemsOnlyOncePaid() { Run(nameof(BuyGems)); }
        [Fact] public void StarterPackIsBoughtWithinItsDayOrExpires() { Run(nameof(BuyStarterPack)); Run(nameof(StarterPackExpires)); }
        [Fact] public void StorePricesFromTheSdkReplaceTheBuyLabels() { Run(nameof(StorePrices)); }
        [Fact] public void AdvancedPackShowsItsPriceAndIsGrantedOncePaid() { Run(nameof(BuyAdvancedPack)); }
        [Fact] public void SoundAndMusicTogglesAreSavedAndAppliedAtTheNextStart() { Run(nameof(ToggleSound), nameof(SoundStaysOff)); }
        [Fact] public void SettingsRateFacebookAndEmailCallTheSdk() { Run(nameof(RateFacebookEmail)); }
        [Fact] public void MinerListShowsDiscoveredMinersAndLocksTheRest() { Run(nameof(MinerList)); }
        [Fact] public void BackKeyAsksBeforeQuitting() { Run(nameof(ExitDialog)); }
        [Fact] public void StartSchedulesTheReminders() { Run(nameof(Reminders)); }
        [Fact] public void DebugKeysActOnTheMine() { Run(nameof(DebugKeys)); }

        private static void BuyGems()
        {
            Start();
            Play.Click("GameBottomLayer", "storebt");
            Play.Click("StoreLayer", "AddItem");
            EngineHost.Run(1);
            Assert.Equal(0, Play.Int("id_10"));
            IxlatorIAPSDK.SetNextPurchaseResult(true);
            Play.Click("StoreLayer", "AddItem");
            EngineHost.Run(3);
            Assert.Equal(250, Play.Int("id_10"));
            Assert.Equal("250", Text(Play.Form("StoreLayer"), "diamondNum"));
            // the gem flights and the count stopped on their way stay where they are
            IxlatorIAPSDK.SetNextPurchaseResult(true);
            Play.Click("StoreLayer", "AddItem");
            EngineHost.Run(0.2f);
            GetCoinAnddDaimondAnim anim = Play.Form("StoreLayer").GetComponent<GetCoinAnddDaimondAnim>();
            anim.StopDaimond();
            anim.StopDaimNumAnim();
            string shown = Text(Play.Form("StoreLayer"), "diamondNum");
            EngineHost.Run(3);
            Assert.Equal(shown, Text(Play.Form("StoreLayer"), "diamondNum"));
            Assert.NotEqual("500", shown);
            Assert.Equal(20, Play.Node("StoreLayer", "mid").transform.childCount);
            Play.Click("StoreLayer", "closebt");
            Assert.False(Play.Shown("StoreLayer"));
            Assert.Equal(GameUIDef.UILAYERINDEX.MAIN, MergeGlobalData.GetInstance().CurLayerIndex);
            Done();
        }

        private static void BuyStarterPack()
        {
            UserFileData.GetInstance().SetIntForKey("id_2_0", 9);
            UserFileData.GetInstance().SetFloatForKey("id_4_0", 129f);
            UserFileData.GetInstance().SetStringForKey("id_3_0", "11*1-11*1-10*0-10*0,10*0-10*0-10*0-10*0,10*0-10*0-0*0-0*0");
            Start();
            MergeBaseItem[] miners = Play.Form("mergeroot").GetComponentsInChildren<MergeBaseItem>();
            EngineHost.Drag(miners[0].gameObject, EngineHost.ScreenPoint(miners[1].gameObject));
            EngineHost.Run(1);
            Play.Click("LevelUpLayer", "okbt");
            EngineHost.Run(1);
            Assert.True(Play.Shown("StarterPackLayer"));
            Assert.Equal(1, Play.Int("id_21"));
            Play.Click("StarterPackLayer", "nobt");
            Play.Click("Gamemainlayer", "pack1bt");
            Assert.StartsWith("23:59:", Text(Play.Form("StarterPackLayer"), "timeStr"));
            Play.Click("StarterPackLayer", "yesbt");
            EngineHost.Run(1);
            Assert.Equal(1, Play.Int("id_21"));
            IxlatorIAPSDK.SetNextPurchaseResult(true);
            Play.Click("StarterPackLayer", "yesbt");
            EngineHost.Run(3);
            Assert.False(Play.Shown("StarterPackLayer"));
            Assert.Equal(1900, Play.Int("id_10"));
            Assert.Equal(2, Play.Int("id_21"));
            Assert.False(Play.Node("Gamemainlayer", "pack1bt").activeSelf);
            Assert.Contains("\"Purchase\":4.99,", Play.Log.ToString());
            Assert.True(CameraTurns());
            Done();
        }

        // The advanced pack's buy button shows its own price, and its grant gives the scene back.
        private static void BuyAdvancedPack()
        {
            UserFileData.GetInstance().SetIntForKey("id_2_0", 20);
            UserFileData.GetInstance().SetIntForKey("id_22", 1);
            UserFileData.GetInstance().SetIntForKey("id_24", MergeGlobalData.GetInstance().GetCurSec());
            Start();
            FetchPrices();
            // Nothing shows the level-20 offer's button; it is pressed here as if shown.
            Play.Node("Gamemainlayer", "pack2bt").SetActive(true);
            Play.Click("Gamemainlayer", "pack2bt");
            Assert.Equal("$2.99", Text(Play.Form("AdvancePackLayer"), "yesStr"));
            IxlatorIAPSDK.SetNextPurchaseResult(true);
            Play.Click("AdvancePackLayer", "yesbt");
            EngineHost.Run(3);
            Assert.False(Play.Shown("AdvancePackLayer"));
            Assert.Equal(1500, Play.Int("id_10"));
            Assert.Equal(2, Play.Int("id_22"));
            Assert.True(CameraTurns());
            Done();
        }

        // Whether scene control is on: a finger moved across the mine turns its camera.
        private static bool CameraTurns()
        {
            Transform cam = GameObject.Find("CollectRoot/3DCamera").transform;
            Vector3 start = cam.position;
            for (int i = 0; i <= 10; i++)
            {
                EngineHost.SetAxis("Mouse X", 2);
                Play.Touches(i == 0 ? TouchPhase.Began : TouchPhase.Moved, new Vector2(540 + 20 * i, 1500));
            }
            EngineHost.Run(1);
            return (cam.position - start).magnitude > 1;
        }

        private static void StarterPackExpires()
        {
            Start(24 * 3600 - 8);
            Assert.True(Play.Node("Gamemainlayer", "pack1bt").activeSelf);
            EngineHost.Run(10);
            Assert.Equal(2, Play.Int("id_21"));
            Assert.False(Play.Node("Gamemainlayer", "pack1bt").activeSelf);
            Assert.Equal(0, Play.Int("id_10"));
            Done();
        }

        private static void StorePrices()
        {
            Start(0);
            FetchPrices();
            Play.Click("GameBottomLayer", "storebt");
            Assert.Equal("$1.99", Text(Play.Node("StoreLayer", "item_0"), "price"));
            Assert.Equal("$9.99", Text(Play.Node("StoreLayer", "item_5"), "price"));
            Play.Click("StoreLayer", "AddItem");
            Assert.Equal("$1.99", Text(Play.Form("StarterPackLayer"), "yesStr"));
            Assert.Equal("$14.99", Text(Play.Form("StarterPackLayer"), "price"));
            IxlatorIAPSDK.SetNextPurchaseResult(true);
            Play.Click("StarterPackLayer", "yesbt");
            EngineHost.Run(2);
            Assert.False(Play.Shown("StarterPackLayer"));
            Assert.Equal(1900, Play.Int("id_10"));
            Assert.False(Play.Node("StoreLayer", "item_0").FindTheChildNode("price").gameObject.activeSelf);
            Play.Click("StoreLayer", "AddItem");
            Assert.False(Play.Shown("StarterPackLayer"));
            Done();
        }

        // As the native SDK answers the price request ("id:currency:price:ok") on the object that registered for it:
        // each product costs its enum number plus .99 dollars.
        private static void FetchPrices()
        {
            MySdkTool sdk = GameObject.Find("MySdkTool").GetComponent<MySdkTool>();
            sdk.GetPriceCallBack("bad:reply");
            foreach (var product in MergeDef.GetInstance().IapPurchaseId)
            {
                sdk.GetPriceCallBack(product.Value + ":USD:$" + (int)product.Key + ".99:1");
            }
        }

        private static void ToggleSound()
        {
            Start();
            ABAudioManagerDepend audio = ABAudioManagerDepend.m_Instance;
            // the boost's music fades in while the music is closed
            Play.Click("Gamemainlayer", "videobonus");
            EngineHost.Run(0.5f);
            Play.Click("BoostLayer", "videobt");
            EngineHost.Run(0.6f);
            Play.Click("Gamemainlayer", "setbt");
            // a button effect paused for a frame plays on when resumed
            AudioSource button = audio.mSounds[audio.mSounds.Count - 1];
            audio.PauseAudio();
            EngineHost.Step();
            audio.ResumeAudio();
            Assert.True(button != null && button.isPlaying);
            Play.Click("SetLayer", "soundbt");
            Play.Click("SetLayer", "musicbt");
            Assert.False(UserFileData.GetInstance().GetBoolForKey("id_11") || UserFileData.GetInstance().GetBoolForKey("id_33"));
            Assert.Equal(0f, ABAudioManagerDepend.m_Instance.mSoundValue + ABAudioManagerDepend.m_Instance.mMusicValue);
            Assert.Equal("set_soundno", Play.Node("SetLayer", "soundbt").GetComponent<Image>().sprite.name);
            Play.Click("SetLayer", "closebt");
            EngineHost.Run(1);
            Assert.Equal(0f, audio.mMusic.volume);
            Assert.False(Play.Shown("SetLayer"));
            Assert.Equal(GameUIDef.UILAYERINDEX.MAIN, MergeGlobalData.GetInstance().CurLayerIndex);
            Done();
        }

        private static void SoundStaysOff()
        {
            Play.Start();
            Assert.Equal(0f, ABAudioManagerDepend.m_Instance.mSoundValue + ABAudioManagerDepend.m_Instance.mMusicValue);
            Play.Click("Gamemainlayer", "setbt");
            Play.Click("SetLayer", "musicbt");
            Assert.True(UserFileData.GetInstance().GetBoolForKey("id_33"));
            Assert.Equal(0.7f, ABAudioManagerDepend.m_Instance.mMusicValue);
            Done();
        }

        private static void RateFacebookEmail()
        {
            Start();
            Play.Click("Gamemainlayer", "setbt");
            foreach (string button in new[] { "ratebt", "fbbt", "emailbt" }) Play.Click("SetLayer", button);
            Assert.Matches("showRateApp(.|\n)*faceBook(.|\n)*emailTo", Play.Log.ToString());
            EngineHost.Click(Play.Form("SetLayer"));
            EngineHost.Run(1);
            Assert.False(Play.Shown("SetLayer"));
            Done();
        }

        private static void MinerList()
        {
            UserFileData.GetInstance().SetIntForKey("id_8_0", 3);
            Start();
            Play.Click("Gamemainlayer", "setbt");
            Play.Click("SetLayer", "listbt");
            Assert.Equal("Miner 3", Text(Play.Node("MinerListLayer", "item_3"), "name"));
            Assert.True(Play.Node("MinerListLayer", "item_3").FindTheChildNode("cur1").gameObject.activeSelf);
            Assert.Equal("???", Text(Play.Node("MinerListLayer", "item_4"), "name"));
            Assert.False(Play.Node("MinerListLayer", "item_4").FindTheChildNode("cur1").gameObject.activeSelf);
            // swipes up, each from a card near the list's bottom, reach the last card; the last is a quick flick
            // that jumps two lines straight onto the end
            foreach (string card in new[] { "item_5", "item_8", "item_11" })
            {
                GameObject from = Play.Node("MinerListLayer", card);
                EngineHost.Drag(from, EngineHost.ScreenPoint(from) + new Vector2(0, card == "item_11" ? 800 : 1300));
            }
            GameObject flick = Play.Node("MinerListLayer", "item_14");
            EngineHost.Drag(flick, EngineHost.ScreenPoint(flick) + new Vector2(0, 1300), 2);
            GameObject last = Play.Node("MinerListLayer", "item_16");
            Assert.True(last.activeInHierarchy);
            Assert.InRange(EngineHost.ScreenPoint(last).y, 40f, 1710f);
            Assert.Equal("???", Text(last, "name"));
            // filled again twice from its fourth card (a direct call: no screen fills a list twice), it shows that
            // window's six rows, no stale ones
            ScrollContent list = Play.Node("MinerListLayer", "minerscroll").GetComponent<ScrollContent>();
            list.InitContent(16, 3);
            list.InitContent(16, 3);
            Assert.Equal(6, Array.FindAll(list.gameObject.GetComponentsInChildren<ScrollItem>(), row => row.Index >= 0).Length);
            Play.Click("MinerListLayer", "closebt");
            Assert.False(Play.Shown("MinerListLayer"));
            Done();
        }

        private static void ExitDialog()
        {
            Start();
            foreach (string answer in new[] { "nobt", "back", "yesbt" })
            {
                Key(KeyCode.Escape);
                Assert.True(Play.Shown("ExitLayer"));
                if (answer == "back") Key(KeyCode.Escape); else Play.Click("ExitLayer", answer);
                EngineHost.Run(1);
                Assert.Equal(answer == "yesbt", EngineHost.HasQuit);
                Assert.True(EngineHost.HasQuit || !Play.Shown("ExitLayer"));
            }
            Done();
        }

        private static void Reminders()
        {
            DateTime before = DateTime.Now;
            Start();
            string log = Play.Log.ToString();
            Assert.True(Due(log, before) || Due(log, DateTime.Now));
            Assert.Equal(4, log.Split(LauguageMgr.GetInstance().ShowText("push_notifytion_2")).Length - 1);
            Done();
        }

        private static void DebugKeys()
        {
            Start();
            Key(KeyCode.S);
            Assert.Equal(1, GameObject.Find("chest3").transform.childCount);
            WorkerManager workers = WorkerManager.m_Instance;
            Assert.False(workers.mWorkMap[16].mIsWorking || workers.mWorkPool.ContainsKey(15));
            Key(KeyCode.N);
            Assert.True(workers.mWorkMap[16].mIsWorking && workers.mWorkPool.ContainsKey(15));
            Assert.Equal(0f, ABAudioManagerDepend.m_Instance.mSoundValue);
            Key(KeyCode.M);
            Assert.Equal(1f, ABAudioManagerDepend.m_Instance.mSoundValue);
            EngineHost.PressKey(KeyCode.Q);
            Key(KeyCode.G);
            Assert.Contains("grow Up Index:0", Play.Log.ToString());
            Key(KeyCode.A);
            Assert.Equal(0, ABManagerDepend.GetInstance().AssetBundleNum());
            Done();
        }

        // Plays each body in turn on one new save, as restarts of the app.
        private static void Run(params string[] bodies)
        {
            string dir = Isolated.NewDataDir();
            foreach (string body in bodies) Isolated.Run(dir, typeof(StoreTests), body);
        }

        // A save past the tutorial (first start's install done, sound and music on); with an offer age, a level-10
        // player whose starter pack was offered that many seconds ago.
        private static void Start(int offerAge = -1)
        {
            UserFileData data = UserFileData.GetInstance();
            Play.PastTutorial();
            data.SetBoolForKey("id_11", true);
            data.SetBoolForKey("id_33", true);
            if (offerAge >= 0)
            {
                data.SetIntForKey("id_2_0", 10);
                data.SetIntForKey("id_21", 1);
                data.SetIntForKey("id_23", MergeGlobalData.GetInstance().GetCurSec() - offerAge);
            }
            Play.Start();
        }

        private static void Done()
        {
            Assert.DoesNotContain("Exception", Play.Log.ToString());
        }

        private static void Key(KeyCode key)
        {
            EngineHost.PressKey(key);
            EngineHost.Run(1);
        }

        private static string Text(GameObject root, string node) { return root.FindTheChildNode(node).GetComponent<Text>().text; }

        // Whether the noon reminder's delay ("at h:m" from now) falls on 12:01.
        private static bool Due(string log, DateTime now)
        {
            string[] hm = log.Split("startNotification 1001 type 0 at ")[1].Split(' ')[0].Split(':');
            DateTime due = now.AddHours(int.Parse(hm[0])).AddMinutes(int.Parse(hm[1]));
            return due.Hour == 12 && due.Minute == 1;
        }
    }
}
