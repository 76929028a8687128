using System;
using System.Collections.Generic;
using System.Linq;
using GameFrameWork;
using MergeLogic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The mine above the board (workers, chests and its camera).
    public class MineTests
    {
        [Fact]
        public void DraggingAMinerUpIntoTheMineStartsItsTeam() => New(nameof(DragUp));

        private static void DragUp()
        {
            Seed(Board("11*1"));
            Play.Start();
            Assert.Equal(0, Workers("worker1"));
            Assert.Equal("0 ", Output());
            EngineHost.Drag(Miner("RoleItem_1"), new Vector2(540, 1700));
            EngineHost.Run(1.5f);
            Assert.Equal("12*1", Tile(0, 1));
            Assert.Equal(3, Workers("worker1"));
            Assert.Equal("1 ", Output());
        }

        [Fact]
        public void TappingAWorkingTileRecallsItsTeam() => New(nameof(Recall));

        private static void Recall()
        {
            Seed(Board("12*1"));
            Play.Start(25);
            Assert.Equal(3, Workers("worker1"));
            Assert.Equal("1 ", Output());
            string coins = Coins();
            Assert.NotEqual("0 ", coins);
            EngineHost.Click(Miner("RoleItem_1"));
            Assert.Equal("11*1", Tile(0, 1));
            Assert.Equal(0, Workers("worker1"));
            Assert.Equal("0 ", Output());
            Assert.Equal(0, WorkerManager.m_Instance.GetTeamNum());
            EngineHost.Run(30);
            Assert.Equal(coins, Coins());
        }

        [Fact]
        public void WorkersOnFootWithAHandCartOrAPigCartDeliverCoins() => New(nameof(Deliver));

        private static void Deliver()
        {
            Seed(Board("12*1", "12*8", "12*14"));
            List<double> paid = new List<double>();
            Messenger.AddListener<double>("MSG_WORK_EARN_COINS", paid.Add);
            Play.Start(40);
            // One trip pays BasePro x 15 / 3 (Collect/worker): 1.2, 309 and 34500.
            foreach (double trip in new[] { 6d, 1545d, 172500d })
            {
                Assert.Contains(paid, p => Math.Abs(p - trip) < 0.01);
            }
            Assert.True(MergeGlobalData.GetInstance().GetPlayerCoins() > 172500f);
        }

        [Fact]
        public void WorkersDeliverTheSameWhereTheDecimalSeparatorIsAComma() => New(nameof(DeliverInGerman));

        private static void DeliverInGerman()
        {
            Play.InCulture("de-DE", Deliver);
        }

        [Fact]
        public void WorkingMinersGetTheirTeamsBackAfterARestart()
        {
            string dir = Isolated.NewDataDir();
            Isolated.Run(dir, typeof(MineTests), nameof(SendToWork));
            Isolated.Run(dir, typeof(MineTests), nameof(Restart));
        }

        private static void SendToWork()
        {
            Seed(Board("11*2"));
            Play.Start();
            EngineHost.Drag(Miner("RoleItem_2"), new Vector2(540, 1700));
            EngineHost.Run(1.5f);
        }

        private static void Restart()
        {
            Play.Start();
            Assert.Equal("12*2", Tile(0, 1));
            Assert.Equal(3, Workers("worker2"));
            Assert.NotEqual("0 ", Output());
        }

        [Fact]
        public void MineChestsAppearAndExpireAfterTheirTime() => New(nameof(ChestExpires));

        private static void ChestExpires()
        {
            // From level 7 the lake brings a diamond chest after 120 to 300 s; it stays 60 s.
            Seed(Teams, 7);
            Play.Start();
            GameObject lake = Chest(4);
            Assert.Equal("chest4", lake.transform.parent.name);
            EngineHost.Run(55);
            Assert.True(lake.activeInHierarchy);
            EngineHost.Run(7);
            Assert.False(lake.activeInHierarchy);
        }

        [Fact]
        public void TappingAChestAsksThenDealsRewardCards() => New(nameof(OpenChests));

        private static void OpenChests()
        {
            Seed(Teams, 7, 10, true);
            Play.Start();
            GameObject wooden = Tap(Chest(1));
            Assert.True(Play.Shown("AskChestOpenLayer"));
            Play.Click("AskChestOpenLayer", "okbt");
            Assert.Equal(10 + Claim(), Play.Int("id_10"));
            Assert.False(wooden.activeInHierarchy || Play.Shown("GameboxLayer"));
            int gems = Play.Int("id_10") - 10;
            Tap(Chest(3));
            Assert.Equal("10", Play.Text("AskChestOpenLayer", "num"));
            Assert.True(Play.Node("AskChestOpenLayer", "droot").activeInHierarchy);
            Play.Click("AskChestOpenLayer", "okbt");
            Assert.Equal(gems, Play.Int("id_10"));
            gems += Claim();
            Assert.Equal(gems, Play.Int("id_10"));
            Tap(Chest(2));
            Play.Click("AskChestOpenLayer", "okbt");
            Assert.Contains("showIncentivizedVideo", Play.Log.ToString());
            Assert.Equal(gems + Claim(), Play.Int("id_10"));
        }

        [Fact]
        public void ChestsWithoutGemsOrVideoStayShutAndDecliningRemovesThem() => New(nameof(Mistakes));

        private static void Mistakes()
        {
            Seed(Teams, 7, 9, true);
            Play.Start();
            GameObject gold = Tap(Chest(3));
            Play.Click("AskChestOpenLayer", "okbt");
            Assert.True(Play.Shown("NomoreGemsLayer"));
            Assert.Equal(9, Play.Int("id_10"));
            Play.Click("NomoreGemsLayer", "nobt");
            EngineHost.Run(1);
            Play.Click("AskChestOpenLayer", "cancelbt");
            EngineHost.Run(1);
            Assert.False(gold.activeInHierarchy || Play.Shown("NomoreGemsLayer") || Play.Shown("AskChestOpenLayer"));
            IxlaTorGame.Tools.IxlatorIAPSDK.SetRewardedVideo(false, false);
            Tap(Chest(2));
            Play.Click("AskChestOpenLayer", "okbt");
            Assert.Equal("No video available, try again later", Play.Form("GameBottomLayer").transform.Find("no_more_tip(Clone)/str").GetComponent<Text>().text);
            Assert.True(Play.Shown("AskChestOpenLayer"));
        }

        [Fact]
        public void TheFirstSilverGoldAndDiamondChestOpensFree() => New(nameof(FirstChests));

        private static void FirstChests()
        {
            Seed(Teams, 7);
            IxlaTorGame.Tools.IxlatorIAPSDK.SetRewardedVideo(false, false);
            Play.Start();
            foreach (int type in new[] { 2, 3, 4 })
            {
                Tap(Chest(type));
                Play.Click("AskChestOpenLayer", "okbt");
                Claim();
            }
            Assert.All(new[] { "id_16", "id_17", "id_18" }, key => Assert.True(UserFileData.GetInstance().GetBoolForKey(key)));
            Assert.Equal(12, Play.Int("id_29"));
            Assert.Equal(12, Play.Int("id_30"));
        }

        [Fact]
        public void TheMineCameraRotatesZoomsAndResets() => New(nameof(Turn));

        private static void Turn()
        {
            Seed(Teams);
            Play.Start();
            Transform cam = GameObject.Find("CollectRoot/3DCamera").transform;
            Vector3 start = cam.position;
            Play.Touches(TouchPhase.Began, new Vector2(540, 1500));
            for (int i = 1; i <= 10; i++)
            {
                EngineHost.SetAxis("Mouse X", 2);
                Play.Touches(TouchPhase.Moved, new Vector2(540 + 20 * i, 1500));
            }
            EngineHost.Run(1);
            Assert.True((cam.position - start).magnitude > 1 && Math.Abs(cam.position.magnitude - 30) < 0.01);
            for (int i = 0; i <= 10; i++)
            {
                Play.Touches(i == 0 ? TouchPhase.Began : TouchPhase.Moved, new Vector2(400 - 10 * i, 1500), new Vector2(680 + 10 * i, 1500));
            }
            EngineHost.Run(1);
            Assert.Equal(24, cam.position.magnitude, 2);
            Play.Click("Gamemainlayer", "fixscenebt");
            EngineHost.Run(1);
            Assert.True((cam.position - start).magnitude < 0.01);
        }

        private static readonly string Teams = Board("12*5", "12*5", "12*5");

        // A fresh install played once.
        private static void New(string body)
        {
            Isolated.Run(Isolated.NewDataDir(), typeof(MineTests), body);
        }

        // Three open tiles in the top row and two below; the rest is locked.
        private static string Board(string a, string b = "10*0", string c = "10*0")
        {
            return "0*0-" + a + "-" + b + "-0*0,0*0-" + c + "-10*0-0*0,0*0-10*0-10*0-0*0";
        }

        // Waits until a chest of the type stands in the mine, clickable (its timer bar shows). Types are rolled at
        // random, so some seeds take more than ten game minutes to bring a given type.
        private static GameObject Chest(int type)
        {
            for (int i = 0; i < 1800; i++)
            {
                EngineHost.Run(1);
                foreach (ChestBoxMono chest in GameObject.Find("CollectRoot/ground").GetComponentsInChildren<ChestBoxMono>())
                {
                    if (chest.name == "chest" + type + "(Clone)" && chest.transform.Find("finger/bar").gameObject.activeSelf)
                    {
                        return chest.gameObject;
                    }
                }
            }
            throw new Exception("no chest " + type);
        }

        // A one-finger tap on the 3D chest.
        private static GameObject Tap(GameObject chest)
        {
            Vector2 point = EngineHost.ScreenPoint(chest);
            Play.Touches(TouchPhase.Began, point);
            Play.Touches(TouchPhase.Ended, point);
            EngineHost.Run(0.5f);
            return chest;
        }

        // Lets the cards be dealt, claims them and returns the gems the cards showed.
        private static int Claim()
        {
            for (int i = 0; i < 20 && !(Play.Shown("GameboxLayer") && Play.Node("GameboxLayer", "getbt").activeSelf); i++)
            {
                EngineHost.Run(1);
            }
            int gems = Play.Form("GameboxLayer").GetComponentsInChildren<Transform>().Where(t => t.name == "gamebox_item_daimond(Clone)")
                .Sum(t => int.Parse(t.Find("num").GetComponent<Text>().text));
            Play.Click("GameboxLayer", "getbt");
            EngineHost.Run(1);
            return gems;
        }

        // The tutorial is over; the board (id_3_0) holds the given miners.
        private static void Seed(string board, int level = 1, int gems = 0, bool firstChestsOpened = false)
        {
            UserFileData data = UserFileData.GetInstance();
            foreach (string key in new[] { "id_16", "id_17", "id_18" })
            {
                data.SetBoolForKey(key, firstChestsOpened);
            }
            Play.PastTutorial();
            data.SetIntForKey("id_2_0", level);
            data.SetIntForKey("id_10", gems);
            data.SetStringForKey("id_3_0", board);
        }

        private static string Tile(int row, int col)
        {
            return UserFileData.GetInstance().GetStringForKey("id_3_0", "").Split(',')[row].Split('-')[col];
        }

        private static GameObject Miner(string name)
        {
            return Play.Form("mergeroot").transform.Find(name + "(Clone)").gameObject;
        }

        private static int Workers(string name)
        {
            Transform root = GameObject.Find("CollectRoot/worker").transform;
            return Enumerable.Range(0, root.childCount).Select(root.GetChild).Count(w => w.name == name + "(Clone)" && w.gameObject.activeSelf);
        }

        private static string Output()
        {
            return Play.Text("Gamemainlayer", "outputNum");
        }

        private static string Coins()
        {
            return MergeGlobalData.GetInstance().GetPlayerCoins().GetShowPrice();
        }
    }
}
