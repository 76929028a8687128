/*
 * Hand-cart worker built on CollectWorkerHandCart and bound to MergeItemType.LV_8.
 */
using UnityEngine;
using GameProject;

namespace CollectLogic
{
    public class CollectWorker8 : CollectWorkerHandCart
    {
        public CollectWorker8() : base(GameDef.MergeItemType.LV_8) { }
    }
}
