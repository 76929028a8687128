/*
 * Watches for a stretch with no touch during the tutorial. The timer is built with the configured
 * idle time, and any touch restarts it. When the timer finishes at guide step 11 or 17, the event
 * broadcasts guide-line message 1000 and queues a NormalEventFinishInput on the camera to wait for
 * the next touch.
 */
using UnityEngine;
using CollectLogic;
using MergeLogic;

public class NormalEventObInputForGuide : NormalEventBase
{
	public clTimerBetweenValue timer;
	CameraRotate cameraRoate;
	public NormalEventObInputForGuide(CameraRotate _cameraRoate)
	{
		cameraRoate = _cameraRoate;
		timer = new clTimerBetweenValue(SceneConfig.Tutorial_Input_Idle_Time, 0, 1);
		timer.mbIsStarted = true;
	}

	public override bool Run(float SecTime)
	{
		if(timer.mbIsStarted && !timer.mbIsFinished)
		{
            timer.fRun(SecTime); 
			if(timer.mbIsFinished)
			{
				int guideStep = MergeGlobalData.GetInstance().GetNewPlayerGuide();
                if (guideStep == 11 || guideStep == 17)
                {
                    Debug.Log("no input and sendMsg for guide");
                    // 无输入，发消息触发加速引导
                    Single<MergeLogicManager>.m_Instance.BroadCastGuideLine(1000);
                    cameraRoate.AddNormalEvent(new NormalEventFinishInput());
                    // At step 17 this event ends. At step 11 it stays queued, and its finished
                    // timer is skipped until a touch triggers reset.
                    if (guideStep == 17)
                    {
                        return true;
                    }
                    else
                    {
                        return false; // 解决17,的引导问题
                    }
                }
				Debug.Log("no input");
			}
		}

		if(Input.touchCount > 0)
		{
			timer.reset();
			timer.mbIsStarted = true;
		}

		return false;
	}
}
