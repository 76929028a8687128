/*
 * Pig-cart worker for MergeItemType.LV_14, paired with the pig object returned by
 * CollectModelManager.GetPigTool.
 */
using UnityEngine;
using GameProject;
namespace CollectLogic
{
    public class CollectWorker14 : CollectWorkerPigCart
    {
        public CollectWorker14()
            : base(Single<CollectModelManager>.m_Instance.GetPigTool(), GameDef.MergeItemType.LV_14) { }
    }
}
