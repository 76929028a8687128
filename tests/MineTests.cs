using System;
using System.Collections.Generic;
using System.Linq;
using GameFrameWork;
using MergeLogic;
using UnityEngine;
using Xunit;

namespace Tests
{
    // J12-J17, J29, J35: the mine above the board (workers, chests and its camera).
    public class MineTests
    {
        [Fact]
        public void DraggingAMinerUpIntoTheMineStartsItsTeam()
        {
            Isolated.Run(Isolated.NewDataDir(), typeof(MineTests), nameof(DragUp));
        }

        private static void DragUp()
        {
            Seed("0*0-11*1-10*0-0*0,0*0-10*0-10*0-0*0,0*0-10*0-10*0-0*0");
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
        public void TappingAWorkingTileRecallsItsTeam()
        {
            Isolated.Run(Isolated.NewDataDir(), typeof(MineTests), nameof(Recall));
        }

        private static void Recall()
        {
            Seed("0*0-12*1-10*0-0*0,0*0-10*0-10*0-0*0,0*0-10*0-10*0-0*0");
            Play.Start(25);
            Assert.Equal(3, Workers("worker1"));
            Assert.Equal("1 ", Output());
            string coins = Coins();
            Assert.NotEqual("0 ", coins);
            EngineHost.Click(Miner("RoleItem_1"));
            Assert.Equal("11*1", Tile(0, 1));
            Assert.Equal(0, Workers("worker1"));
            Assert.Equal("0 ", Output());
            EngineHost.Run(30);
            Assert.Equal(coins, Coins());
        }

        [Fact]
        public void WorkersOnFootWithAHandCartOrAPigCartDeliverCoins()
        {
            Isolated.Run(Isolated.NewDataDir(), typeof(MineTests), nameof(Deliver));
        }

        private static void Deliver()
        {
            Seed("0*0-12*1-12*8-0*0,0*0-12*14-10*0-0*0,0*0-10*0-10*0-0*0");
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
        public void WorkingMinersGetTheirTeamsBackAfterARestart()
        {
            string dir = Isolated.NewDataDir();
            Isolated.Run(dir, typeof(MineTests), nameof(SendToWork));
            Isolated.Run(dir, typeof(MineTests), nameof(Restart));
        }

        private static void SendToWork()
        {
            Seed("0*0-11*2-10*0-0*0,0*0-10*0-10*0-0*0,0*0-10*0-10*0-0*0");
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

        // The tutorial is over; the board (id_3_0) holds the given miners.
        private static void Seed(string board, int level = 1, int gems = 0)
        {
            UserFileData data = UserFileData.GetInstance();
            data.SetBoolForKey("id_1", true);
            data.SetIntForKey("id_14", 26);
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
            return Play.Node("Gamemainlayer", "outputNum").GetComponent<UnityEngine.UI.Text>().text;
        }

        private static string Coins()
        {
            return MergeGlobalData.GetInstance().GetPlayerCoins().GetShowPrice();
        }
    }
}
