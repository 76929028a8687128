/*
 * Counts down, then asks the scene to create a chest box with arguments 4, 4 and finishes. A first
 * chest waits 0.5, later ones a random time between the configured minimum and maximum create
 * times.
 */
using UnityEngine;

public class NormalEventLakeChest : NormalEventBase
{

	public NormalEventLakeChest(CollectLogic.CollectScene scene,bool isFirst = false)
	{
		mScene = scene;
		if (isFirst)
		{
			mTimer = 0.5f;
		} 
		else
		{
			mTimer = UnityEngine.Random.Range(SceneConfig.LakeChestCreateMinTime, SceneConfig.LakeChestCreateMaxTime);
		}

	}


	CollectLogic.CollectScene mScene;
	float mTimer;

	public override bool Run(float SecTime)
	{
        mTimer -= SecTime;

		if(mTimer <= 0)
		{
			mScene.CreateChestBox(4,4);
			return true;
		}
		else
		{
			return false; 
		}
		
	}
}
