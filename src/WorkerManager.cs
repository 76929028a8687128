/*
 * Manages collecting workers by slot. Each of 20 slots holds a WorkerTeam that, once started,
 * spawns workers of one id on random scene paths until the team is full, with a cooldown between
 * spawns. Workers come from per-id pools or are newly built, and cancelling a slot returns its
 * workers to the pools. SetScene must come before any worker is added, since paths come from the
 * stored scene.
 */
using System;
using System.Collections.Generic;
using CollectLogic;
using GameProject;
using UnityEngine;
public class WorkerManager : BaseManager<WorkerManager>
{
	/// <summary>
	/// A team does nothing in Update until BeginTeam, and again after CancelWorker.
	/// </summary>
	public class WorkerTeam
	{
		private List<CollectWorkerBase> mWorkerList;

		public bool mIsWorking;

		private bool mIsCreating;

		private float mCreateCoolTime;

		private int mWorkerId;

		public WorkerTeam()
		{
			mWorkerList = new List<CollectWorkerBase>();
		}

		public void Update(float SecTime)
		{
			if (mIsWorking)
			{
				for (int i = 0; i < mWorkerList.Count; i++)
				{
					mWorkerList[i].Update(SecTime);
				}
				if (mIsCreating)
				{
					CreateUpdate(SecTime);
				}
			}
		}

		private void CreateUpdate(float SecTime)
		{
			mCreateCoolTime -= SecTime;
			if (mCreateCoolTime <= 0f)
			{
				AddWorker();
			}
		}

		public void BeginTeam(int workerId)
		{
			mIsWorking = true;
			mWorkerId = workerId;
			AddWorker();
		}

		/// <summary>
		/// Example: with WorkerTeamNum 3, the first worker spawns at once and two more follow, one
		/// per WorkerTeamCoolTime, after which creation stops.
		/// </summary>
		private void AddWorker()
		{
			CollectWorkerBase worker = Single<WorkerManager>.m_Instance.GetWorker(mWorkerId);
			worker.SetPath(Single<WorkerManager>.m_Instance.RandomPath());
			worker.Born();
			worker.SetScene(Single<WorkerManager>.m_Instance.GetScene());
			mWorkerList.Add(worker);
			if (mWorkerList.Count == SceneConfig.WorkerTeamNum)
			{
				mIsCreating = false;
			}
			else
			{
				mIsCreating = true;
				mCreateCoolTime = SceneConfig.WorkerTeamCoolTime;
			}
		}

		/// <summary>
		/// Returns the live list, not a copy; the manager clears it after pooling the workers,
		/// which leaves the team empty for its next BeginTeam.
		/// </summary>
		public List<CollectWorkerBase> CancelWorker()
		{
			mIsWorking = false;
			mIsCreating = false;
			return mWorkerList;
		}

		public void ChangeRunEffect(int level)
		{
			for (int i = 0; i < mWorkerList.Count; i++)
			{
				mWorkerList[i].ChangeRunEffect(level);
			}
		}
	}

	public static readonly int maxMinerNumber = 20;

	public Dictionary<int, WorkerTeam> mWorkMap;

	public Dictionary<int, NormalPool<CollectWorkerBase>> mWorkPool;

	public NormalEventContainer normalEventContainer;

	public Dictionary<int, GameDef.MergeItemType> firstLoadMap = new Dictionary<int, GameDef.MergeItemType>();

	public List<int> firstLoadList = new List<int>();

	private int mCurWorker;

	private CollectScene mScene;

	public override bool Init(params object[] pParas)
	{
		mWorkMap = new Dictionary<int, WorkerTeam>();
		// Only slots 0 to 19 exist; any other pos makes the dictionary indexer throw in AddWorker
		// and CancelWorker.
		for (int i = 0; i < maxMinerNumber; i++)
		{
			mWorkMap.Add(i, new WorkerTeam());
		}
		mWorkPool = new Dictionary<int, NormalPool<CollectWorkerBase>>();
		normalEventContainer = new NormalEventContainer();
		return base.Init(pParas);
	}

	public int GetTeamNum()
	{
		return mCurWorker;
	}

	public void SetScene(CollectScene scene)
	{
		mScene = scene;
	}

	public CollectScene GetScene()
	{
		return mScene;
	}

	public CollectPath RandomPath()
	{
		return mScene.RandomPath();
	}

	public void AddWorker(int workerId, int pos)
	{
		if (mWorkMap[pos].mIsWorking)
		{
			return;
		}
		mWorkMap[pos].BeginTeam(workerId);
		mCurWorker++;
	}

	private CollectWorkerBase GetWorker(int workerId)
	{
		CollectWorkerBase result;
		// A pool is made the first time an id is seen. A null Get means the pool is empty, so a
		// new worker is built, and a reused worker is Reset first.
		if (mWorkPool.ContainsKey(workerId))
		{
			result = mWorkPool[workerId].Get();
			if (result == null)
			{
				result = CreateWoreker(workerId);
			}
			else
			{
				result.Reset();
			}
		}
		else
		{
			mWorkPool.Add(workerId, new NormalPool<CollectWorkerBase>());
			result = CreateWoreker(workerId);
		}
		return result;
	}

	private CollectWorkerBase CreateWoreker(int workerId)
	{
		CollectWorkerBase result = null;
		// Ids 1 to 16 map to CollectWorker1 to CollectWorker16; any other id leaves the result
		// null.
		switch (workerId)
		{
		case 1:
			result = new CollectWorker1();
			break;
		case 2:
			result = new CollectWorker2();
			break;
		case 3:
			result = new CollectWorker3();
			break;
		case 4:
			result = new CollectWorker4();
			break;
		case 5:
			result = new CollectWorker5();
			break;
		case 6:
			result = new CollectWorker6();
			break;
		case 7:
			result = new CollectWorker7();
			break;
		case 8:
			result = new CollectWorker8();
			break;
		case 9:
			result = new CollectWorker9();
			break;
		case 10:
			result = new CollectWorker10();
			break;
		case 11:
			result = new CollectWorker11();
			break;
		case 12:
			result = new CollectWorker12();
			break;
		case 13:
			result = new CollectWorker13();
			break;
		case 14:
			result = new CollectWorker14();
			break;
		case 15:
			result = new CollectWorker15();
			break;
		case 16:
			result = new CollectWorker16();
			break;
		}
		return result;
	}

	public void CancelWorker(int pos)
	{
		// This runs before the working check, so a pending first-load entry for the slot is
		// dropped even when no team is running there.
		if (firstLoadMap.ContainsKey(pos))
		{
			firstLoadMap.Remove(pos);
		}
		if (!mWorkMap[pos].mIsWorking)
		{
			return;
		}
		List<CollectWorkerBase> workers = mWorkMap[pos].CancelWorker();
		for (int i = 0; i < workers.Count; i++)
		{
			CollectWorkerBase worker = workers[i];
			worker.Cancel();
			// Workers are pooled under mType as an int, while GetWorker looks pools up by worker
			// id, so the two must match for reuse.
			mWorkPool[(int)worker.mType].Add(worker);
		}
		workers.Clear();
		mCurWorker--;
	}

	public void ChangeRunEffect(int level)
	{
		foreach (KeyValuePair<int, WorkerTeam> current in mWorkMap)
		{
			if (current.Value != null)
			{
				current.Value.ChangeRunEffect(level);
			}
		}
	}

	public void AddFirstLoadWorkerEvent(List<GameDef.MergeItemType> typeList, List<int> indexList)
	{
		// typeList needs at least as many entries as indexList, and an index already in
		// firstLoadMap makes Add throw. The event gets the shared map and list, not copies.
		for (int i = 0; i < indexList.Count; i++)
		{
			firstLoadList.Add(indexList[i]);
			firstLoadMap.Add(indexList[i], typeList[i]);
		}
		normalEventContainer.Add(new NormalEventFirstLoadWorker(firstLoadMap, firstLoadList));
	}

	public override void Update(float SecTime)
	{
		// Queued events run before any team is updated in the same call.
		normalEventContainer.Run(SecTime);
		foreach (KeyValuePair<int, WorkerTeam> current in mWorkMap)
		{
			current.Value.Update(SecTime);
		}
	}
}
