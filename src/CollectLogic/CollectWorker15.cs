/*
 * Pig-cart worker for MergeItemType.LV_15, paired with the pig object returned by
 * CollectModelManager.GetPigTool.
 */
using UnityEngine;
using GameProject;

namespace CollectLogic
{
    public class CollectWorker15 : CollectWorkerPigCart
    {
        public CollectWorker15()
            : base(Single<CollectModelManager>.m_Instance.GetPigTool(), GameDef.MergeItemType.LV_15) { }
    }
}
