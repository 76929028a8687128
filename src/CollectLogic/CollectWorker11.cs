/*
 * Hand-cart worker built on CollectWorkerHandCart and bound to MergeItemType.LV_11.
 */
using UnityEngine;
using GameProject;

namespace CollectLogic
{
    public class CollectWorker11 : CollectWorkerHandCart
    {
        public CollectWorker11() : base(GameDef.MergeItemType.LV_11) { }
    }
}
