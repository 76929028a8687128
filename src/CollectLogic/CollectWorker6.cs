/*
 * Worker built on CollectWorkerNormal and bound to MergeItemType.LV_6.
 */
using UnityEngine;
using GameProject;

namespace CollectLogic
{
    public class CollectWorker6 : CollectWorkerNormal
    {
        public CollectWorker6() : base(GameDef.MergeItemType.LV_6) { }
    }
}
