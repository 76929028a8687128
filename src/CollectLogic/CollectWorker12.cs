/*
 * Hand-cart worker built on CollectWorkerHandCart and bound to MergeItemType.LV_12.
 */
using UnityEngine;
using GameProject;

namespace CollectLogic
{
    public class CollectWorker12 : CollectWorkerHandCart
    {
        public CollectWorker12() : base(GameDef.MergeItemType.LV_12) { }
    }
}
