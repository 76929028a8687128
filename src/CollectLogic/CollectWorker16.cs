/*
 * Pig-cart worker for MergeItemType.LV_16, paired with the pig object returned by
 * CollectModelManager.GetPigTool.
 */
using UnityEngine;
using GameProject;
namespace CollectLogic
{
    public class CollectWorker16 : CollectWorkerPigCart
    {
        public CollectWorker16()
            : base(Single<CollectModelManager>.m_Instance.GetPigTool(), GameDef.MergeItemType.LV_16) { }
    }
}
