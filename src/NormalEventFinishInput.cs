/*
 * A queued event that waits for any touch, then broadcasts guide-line message 1001 and returns
 * true to mark itself done.
 */
using UnityEngine;
using CollectLogic;
using System;


public class NormalEventFinishInput : NormalEventBase
{
	public NormalEventFinishInput()
	{

	}

	void FinishInput()
	{
		Single<MergeLogicManager>.m_Instance.BroadCastGuideLine(1001);
	}

	public override bool Run(float SecTime)
	{
		if (Input.touchCount > 0)
		{
			FinishInput();
			return true;
		} 
		else
		{
			return false; 
		}
		
	}
}
