/*
 * Worker built on CollectWorkerNormal and bound to MergeItemType.LV_4.
 */
using UnityEngine;
using GameProject;

namespace CollectLogic
{
    public class CollectWorker4 : CollectWorkerNormal
    {
        public CollectWorker4() : base(GameDef.MergeItemType.LV_4) { }
    }
}
