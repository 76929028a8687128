/*
 * Worker built on CollectWorkerNormal and bound to MergeItemType.LV_5.
 */
using UnityEngine;
using GameProject;

namespace CollectLogic
{
    public class CollectWorker5 : CollectWorkerNormal
    {
        public CollectWorker5() : base(GameDef.MergeItemType.LV_5) { }
    }
}
