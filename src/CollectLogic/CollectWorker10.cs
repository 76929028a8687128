/*
 * Hand-cart worker built on CollectWorkerHandCart and bound to MergeItemType.LV_10.
 */
using UnityEngine;
using GameProject;

namespace CollectLogic
{
    public class CollectWorker10 : CollectWorkerHandCart
    {
        public CollectWorker10() : base(GameDef.MergeItemType.LV_10) { }
    }
}
