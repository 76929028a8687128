/*
 * Worker built on CollectWorkerNormal and bound to MergeItemType.LV_2.
 */
using UnityEngine;
using GameProject;

namespace CollectLogic
{
    public class CollectWorker2 : CollectWorkerNormal
    {
        public CollectWorker2() : base(GameDef.MergeItemType.LV_2) { }
    }
}
