/*
 * Adds workers one at a time, each after an aimTime interval. Each pick is a random remaining id
 * from the list, and its worker type comes from the map. Run returns true once the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using static GameProject.GameDef;
using CollectLogic;

public class NormalEventFirstLoadWorker : NormalEventBase
{

	public NormalEventFirstLoadWorker(Dictionary<int,MergeItemType> map,List<int> list)
	{
		mMap = map;
		mList = list;

		curTime = 0;
	}
	float curTime = 0;
	float aimTime = 0.5f; // 出现间隔

	Dictionary<int,MergeItemType> mMap = new Dictionary<int, MergeItemType>();
	List<int> mList = new List<int>();

	public override bool Run(float SecTime)
	{
		if(mList.Count == 0)
			return true;

		// curTime starts at 0, so the first worker is added on the first call.
		curTime += -SecTime;

		if(curTime <= 0)
		{
			curTime = aimTime;

			int index = UnityEngine.Random.Range(0, mList.Count);

			int breakerId = mList[index];
			if (!mMap.ContainsKey(breakerId))
			{
			    // An id with no map entry is dropped and the timer is left at zero, so the next
			    // call picks again without waiting.
			    curTime = 0;
				mList.RemoveAt(index);
				return false;
			}
			MergeItemType playerType = mMap[breakerId];

			Single<WorkerManager>.m_Instance.AddWorker((int)playerType, breakerId);

			mList.RemoveAt(index);

		}

		return false;
	}
}
