/*
 * Holds the loaded prefabs for the collect scene and hands out fresh instances of them. Init loads
 * workers 1 to 16 and pairs each prefab with its row from CollectGlobalData, so that manager must
 * be initialised first. It then loads the effect, tool, finger and four chest prefabs. Each Create
 * or Get method instantiates a new copy on every call, and the caller is responsible for that
 * object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CollectLogic
{
    /// <summary>
    /// Pairs a worker id with its table row and its prefab.
    /// </summary>
    public class WorkerPacket
    {
        public int mId;
        public WorkerInfoPacket mInfoPacket;
        public GameObject mPrefab;
    }

    public class CollectModelManager : BaseManager<CollectModelManager>
    {
        public Dictionary<int, WorkerPacket> workerMap;
        public Dictionary<string, GameObject> workerToolList;

        public List<GameObject> chestBoxList;

        public GameObject stoneCreateEffect;
        public GameObject addCoinText;
        public GameObject pigTool;
        public GameObject runEffect;
        public GameObject runEffect2;
        public GameObject bornEffect;
        public GameObject addCoinEffect;
        public GameObject cancelEffect;
        public GameObject buildeEffect;

        public GameObject finger;
        public GameObject workEffect;

        public CollectModelManager()
        {
        }
        
        public override bool Init(params object[] pParas)
        {
            
            workerMap = new Dictionary<int, WorkerPacket>();

            // Ids 1 to 16 are fixed, and GetWorkerInfo throws if the table lacks any of them. Each
            // prefab is loaded from collect_model/workerN with asset name workerN, so id 3 loads
            // worker3.
            for(int i = 1; i <= 16; ++i)
            {
                WorkerPacket packet = new WorkerPacket();
                packet.mId = i;
                packet.mInfoPacket = CollectGlobalData.m_Instance.GetWorkerInfo(i);
                string name = "worker" + i.ToString();
                packet.mPrefab = GameFrameWork.ResourcesMgr.GetInstance().LoadResource<GameObject>("collect_model/" + name, name);
                workerMap.Add(i, packet);
            }

			stoneCreateEffect = GameFrameWork.ResourcesMgr.GetInstance().LoadResource<GameObject>("collect_effect/stone_1", "stone_1");
            addCoinText = GameFrameWork.ResourcesMgr.GetInstance().LoadResource<GameObject>("collect_effect/addcoin", "addcoin");
            pigTool = GameFrameWork.ResourcesMgr.GetInstance().LoadResource<GameObject>("collect_model/pig", "pig");
            runEffect = GameFrameWork.ResourcesMgr.GetInstance().LoadResource<GameObject>("collect_effect/run", "run");
            runEffect2 = GameFrameWork.ResourcesMgr.GetInstance().LoadResource<GameObject>("collect_effect/run2", "run2");
            bornEffect = GameFrameWork.ResourcesMgr.GetInstance().LoadResource<GameObject>("collect_effect/born", "born");
            addCoinEffect = GameFrameWork.ResourcesMgr.GetInstance().LoadResource<GameObject>("collect_effect/addcoineffect", "addcoineffect");
            cancelEffect = GameFrameWork.ResourcesMgr.GetInstance().LoadResource<GameObject>("collect_effect/cancel", "cancel");
            buildeEffect = GameFrameWork.ResourcesMgr.GetInstance().LoadResource<GameObject>("collect_effect/houseup", "houseup");
            finger = GameFrameWork.ResourcesMgr.GetInstance().LoadResource<GameObject>("collect_model/finger", "finger");

            workEffect = GameFrameWork.ResourcesMgr.GetInstance().LoadResource<GameObject>("collect_effect/work", "work");

            // Index 0 holds chest1, so CreateChestBox maps levels 1 to 4 onto chest1 to chest4.
            chestBoxList = new List<GameObject>();
            for(int i = 1; i <= 4; ++i)
            {
                chestBoxList.Add(GameFrameWork.ResourcesMgr.GetInstance().LoadResource<GameObject>("collect_model/chest" + i.ToString(), "chest" + i.ToString()));
            }

            return base.Init(pParas);
        }
        
        /// <summary>
        /// Throws KeyNotFoundException for ids outside 1..16.
        /// </summary>
        public GameObject GetModel(int id)
        {
            return GameObject.Instantiate(workerMap[id].mPrefab);
        }

        /// <summary>
        /// Throws KeyNotFoundException when name is not a key of workerToolList.
        /// </summary>
        public GameObject GetTool(string name)
        {
            return GameObject.Instantiate(workerToolList[name]);
        }

        public GameObject CreateStoneEffect()
        {
            return GameObject.Instantiate(stoneCreateEffect);
        }

        public GameObject CreateAddCoinText()
        {
            return GameObject.Instantiate(addCoinText);
        }

        public GameObject CreateRunEffect()
        {
            return GameObject.Instantiate(runEffect);
        }

        public GameObject CreateRunEffect2()
        {
            return GameObject.Instantiate(runEffect2);
        }

        public GameObject CreateBornEffect()
        {
            return GameObject.Instantiate(bornEffect);
        }


        public GameObject CreateAddCoinEffect()
        {
            return GameObject.Instantiate(addCoinEffect);
        }

        public GameObject CreateCancelEffect()
        {
            return GameObject.Instantiate(cancelEffect);
        }

        public GameObject CreateBuildEffect()
        {
            return GameObject.Instantiate(buildeEffect);
        }

        public GameObject GetPigTool()
        {
            return GameObject.Instantiate(pigTool);
        }

        /// <summary>
        /// Level must be 1 to 4. A level of 0 or 5 falls outside the list and throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public GameObject CreateChestBox(int level)
        {
            return GameObject.Instantiate(chestBoxList[level - 1]);
        }

        public GameObject CreateChestFinger()
        {
            return GameObject.Instantiate(finger);
        }

        public GameObject CreateWorkEffect()
        {
            return GameObject.Instantiate(workEffect);
        }
    }
}
