/*
 * Loads the worker table once and serves its rows by worker id. Init builds an empty map and fills
 * it from the "worker" CSV under Collect/, one WorkerInfoPacket per row, before the base Init
 * runs. GetWorkerInfo and GetWorkerCount read only that map, so Init must run first.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace CollectLogic
{
    /// <summary>
    /// Holds one parsed row of the worker table; each field comes from one column of that row.
    /// </summary>
    public class WorkerInfoPacket
    {
        public int mId;
        public int mLevel;
        public float mMoveTime;
        public float mProductTime;
        public float mTransport;
        public float mValue;
        public float mEffectivness;
        public float mBasePro;
    }

    public class CollectGlobalData : BaseManager<CollectGlobalData>
    {
        private Dictionary<int, WorkerInfoPacket> mWorkerInfoMap;
      
        public CollectGlobalData()
        {
        }

        public override bool Init(params object[] pParas)
        {
            mWorkerInfoMap = new Dictionary<int, WorkerInfoPacket>();

            LoadTextFromRes();
			
            return base.Init (pParas);
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for an id that has no row.
        /// </summary>
        public WorkerInfoPacket GetWorkerInfo(int workId)
        {
            return mWorkerInfoMap[workId];
        }

        public int GetWorkerCount()
        {
            return mWorkerInfoMap.Count;
        }
		
		void LoadTextFromRes()
		{
            // The row key is the worker id. int.Parse and float.Parse throw on empty or malformed
            // cells; floats are read with the table's dot, whatever the device's culture.
            GameFrameWork.CSVTable table = GameFrameWork.CSVDataManager.GetInstance().LoadFromRes("Collect/", "worker");       
            Dictionary<string, GameFrameWork.CSVDataObject> itemMap = table.DataObjDic;
            foreach (KeyValuePair<string, GameFrameWork.CSVDataObject> pair in itemMap)
            {                             
                
				string id;
                GameFrameWork.CSVDataObject csvObj;
				id = pair.Key;
                csvObj = pair.Value;
                    
                WorkerInfoPacket packet = new WorkerInfoPacket();
                packet.mId = int.Parse(id);
                packet.mLevel = int.Parse(csvObj["Level"]);
                packet.mMoveTime = float.Parse(csvObj["Move"], CultureInfo.InvariantCulture);
                packet.mProductTime = float.Parse(csvObj["Production"], CultureInfo.InvariantCulture);
                packet.mTransport = float.Parse(csvObj["Transport"], CultureInfo.InvariantCulture);
                packet.mValue = float.Parse(csvObj["Value"], CultureInfo.InvariantCulture);
                packet.mEffectivness = float.Parse(csvObj["Effectiveness"], CultureInfo.InvariantCulture);
                packet.mBasePro  = float.Parse(csvObj["BasePro"], CultureInfo.InvariantCulture);
                // Add throws if two row keys parse to the same id, such as "1" and "01".
                mWorkerInfoMap.Add(packet.mId, packet);
            }
		}
    }
}
