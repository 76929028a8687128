/*
 * Hand-cart collecting worker fixed to merge item level LV_9, value 9.
 */
using UnityEngine;
namespace CollectLogic
{
	public class CollectWorker9 : CollectWorkerHandCart
	{
		public CollectWorker9() : base(GameProject.GameDef.MergeItemType.LV_9)
		{
		}
	}
}
