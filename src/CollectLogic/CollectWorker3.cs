/*
 * Worker built on CollectWorkerNormal and bound to MergeItemType.LV_3.
 */
using UnityEngine;
using GameProject;

namespace CollectLogic
{
    public class CollectWorker3 : CollectWorkerNormal
    {
        public CollectWorker3() : base(GameDef.MergeItemType.LV_3) { }
    }
}
