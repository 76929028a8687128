/*
 * Hand-cart worker built on CollectWorkerHandCart and bound to MergeItemType.LV_13.
 */
using UnityEngine;
using GameProject;

namespace CollectLogic
{
    public class CollectWorker13 : CollectWorkerHandCart
    {
        public CollectWorker13() : base(GameDef.MergeItemType.LV_13) { }
    }
}
