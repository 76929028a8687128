/*
 * Runs timed callbacks grouped by integer track. Each Add method wraps the callback in a
 * Timer.TimeTask, appends it to its track list and turns running on. Update then advances every
 * task on every track each tick and removes tasks whose Run returns true. NormalPlay pauses or
 * resumes all tracks at once, and Stop and Clear remove tasks by reference or by track. Init must
 * run first, since it creates the collections.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;


public class TimeTaskManager : BaseManager<TimeTaskManager>
{
	Dictionary<int, List<Timer.TimeTask>> mTrackList;
	List<Timer.TimeTask> mNormalTimeTask;
	/// <summary>
	/// Global pause flag. Any Add call sets it true again, even after NormalPlay(false).
	/// </summary>
	bool mIsNormalRun;
	int mIndexId;

	public override bool Init(params object[] pParas)
	{
		mTrackList = new Dictionary<int, List<Timer.TimeTask>>();
		mNormalTimeTask = new List<Timer.TimeTask>();
		mIsNormalRun = false;
		return true;
	}

	private void addTask(Timer.TimeTask task,int track)
	{
		// Creates the track list on first use. Tasks keep insertion order, which is the order
		// Update runs them in.
		if (!mTrackList.ContainsKey(track))
		{
			mTrackList.Add(track, new List<Timer.TimeTask>());
		}
		mTrackList[track].Add(task);
	}

	/// <summary>
	/// 计算一次执行的回调
	/// </summary>
	public Timer.TimeTask AddAimTimeTask(float time, Action callback,int track = 0)
	{
		Timer.TimeTask tk = new Timer.TimeTask(time, callback);
		addTask(tk, track);
		mIsNormalRun = true;
		return tk;
	}

	/// <summary>
	/// 一段时间内执行的回调
	/// </summary>
	public Timer.TimeTask AddCoolTimeTask(float time, float cool, Action<bool> callback,int track = 0)
	{
		Timer.TimeTask tk = new Timer.TimeTask(time, cool, callback);
		addTask(tk, track);
		mIsNormalRun = true;
		return tk;
	}

	/// <summary>
	/// 时间循环执行的回调
	/// </summary>
	public Timer.TimeTask AddCoolCircleTimeTask( float coolTime, Action callback,int track = 0)
	{
		Timer.TimeTask tk = new Timer.TimeTask(callback, coolTime);
		addTask(tk, track);
		mIsNormalRun = true;
		return tk;
	}

	public void Stop(Timer.TimeTask tk)
	{
		// The add methods keep their tasks in the track lists.
		foreach (KeyValuePair<int, List<Timer.TimeTask>> item in mTrackList)
		{
			item.Value.Remove(tk);
		}
	}

	public void NormalPlay(bool isRun)
	{
		mIsNormalRun = isRun;
	}

	public bool CheckIsRunning()
	{
		return mIsNormalRun;
	}

	public void Clear(int track)
	{
		// Empties the track but keeps its key in the dictionary.
		if (mTrackList.ContainsKey(track))
		{
			mTrackList[track].Clear();
		}
	}

	public void Clear()
	{
		foreach (KeyValuePair<int, List<Timer.TimeTask>> item in mTrackList)
		{
			Clear(item.Key);
		}
	}

	public override void Update(float SecTime)
	{
		if (!mIsNormalRun)
		{
			return;
		}
		// Keys are copied so that a callback adding a task on a new track does not invalidate the
		// loop over the dictionary.
		List<int> keys = new List<int>( mTrackList.Keys);
		for (int index = 0; index < keys.Count; index++)
		{
			// Count is re-read on each pass, so tasks appended by a callback run in the same tick.
			for (int k = 0; k < mTrackList[keys[index]].Count; k++)
			{
				// A finished task is removed and k is stepped back so the next task is not
				// skipped. With [a, b, c], when a finishes at k 0 it is removed, and b is checked
				// at k 0.
				if (mTrackList[keys[index]][k].Run(SecTime))
				{
					// If a callback emptied this track, nothing is left to remove.
					if (mTrackList[keys[index]].Count == 0)
					{
						break;
					}
					mTrackList[keys[index]].RemoveAt(k);
					k--;
				}
			}
		}
	}
}
