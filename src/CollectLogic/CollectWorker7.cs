/*
 * Worker built on CollectWorkerNormal and bound to MergeItemType.LV_7.
 */
using UnityEngine;
using GameProject;

namespace CollectLogic
{
    public class CollectWorker7 : CollectWorkerNormal
    {
        public CollectWorker7() : base(GameDef.MergeItemType.LV_7) { }
    }
}
