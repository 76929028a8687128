/*
 * Drives the rotation and input components on CollectRoot/3DCamera. Init finds both and must run
 * before any pause or resume call, which would otherwise hit null fields. Pausing stops rotation
 * and input together. Resuming always restores rotation, but restores input only when the current
 * merge scene reports it needs it.
 */
using UnityEngine;
using GameProject;
using CollectLogic;

public class SceneProcessManager : BaseManager<SceneProcessManager>
{

	CameraRotate cameraRotate;
	CameraSceneInput cameraInput;

	public bool isUIPause;

	public override bool Init(params object[] pParas)
	{
		cameraRotate = GameObject.Find("CollectRoot/3DCamera").GetComponent<CameraRotate>();
		cameraInput = GameObject.Find("CollectRoot/3DCamera").GetComponent<CameraSceneInput>();

		GameRun.Init();

		return true;
	}

    public void PauseSceneCtrl(bool _isUIPause = true)
    {
        isUIPause = _isUIPause;
        cameraRotate.Pause();
        PauseSceneInput();
    }

    public void ResumeSceneCtrl()
    {
        isUIPause = false;
        cameraRotate.Resume();
        if (Single<MergeLogicManager>.m_Instance.mScene.CheckIsNeedSceneInput())
        {
            ResumeSceneInput();
        }
    }

	public void PauseSceneInput()
	{
		cameraInput.Pause();
	}

	public void ResumeSceneInput()
	{
		cameraInput.Resume();
	}

	public void ResumeCameraPos()
	{
		cameraRotate.ResumeCameraPos();
	}

	public void PauseSceneCtrlByTutorial()
	{
		cameraRotate.BeginTutorial();
	}

	public void ResumeSceneCtrlByTutorial()
	{
		cameraRotate.EndTutorial();
	}
}
