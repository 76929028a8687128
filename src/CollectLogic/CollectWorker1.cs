/*
 * Worker built on CollectWorkerNormal and bound to MergeItemType.LV_1.
 */
using UnityEngine;
using GameProject;

namespace CollectLogic
{
    public class CollectWorker1 : CollectWorkerNormal
    {
        public CollectWorker1() : base(GameDef.MergeItemType.LV_1) { }
    }
}
