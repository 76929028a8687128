/*
 * Each call sets the scene's butterfly alpha from a timer built with values 2, 0 and 1. Once the
 * timer reports finished, the event runs the optional callback and returns true.
 */
using UnityEngine;
using System;

public class NormalEventShowButterFly : NormalEventBase
{
    Action mCallBack;

	public NormalEventShowButterFly(CollectLogic.CollectScene scene,Action cb = null)
	{
		mScene = scene;
		mLerp = new clTimerBetweenValue(2, 0, 1);
		mLerp.mbIsStarted = true;
        mCallBack = cb;
	}

	CollectLogic.CollectScene mScene;
	clTimerBetweenValue mLerp;

	public override bool Run(float SecTime)
	{
		if(mLerp.mbIsStarted)
		{
			mScene.SetButterFlyAlpha(mLerp.fRun(SecTime));

			if(mLerp.isFinished())
			{
	            if (mCallBack != null)
	                mCallBack();
				return true;
			}
		}

		return false; 
	}
}
