/*
 * Sets a finger sprite's alpha, starting at 0, from a timer each call. When the timer finishes,
 * the event marks the chest box clickable and shows its progress bar. It ends early, leaving the
 * sprite as it is, if the chest object is inactive or already clickable.
 */
using UnityEngine;

public class NormalEventShowFinger : NormalEventBase
{

	public NormalEventShowFinger(SpriteRenderer sr, ChestBoxBase chestBox)
	{
		mSr = sr;
		mChestBox = chestBox;
		mTimer = new clTimerBetweenValue(0.6f,0f,1f);
		mSr.SetAlpha(0f);
	}

	SpriteRenderer mSr;
	ChestBoxBase mChestBox;
	clTimerBetweenValue mTimer;

	public override bool Run(float SecTime)
	{
		if (!mChestBox.mGameObject.activeSelf)
			return true;
		if (mChestBox.isCouldClick)
			return true;

		mSr.SetAlpha(mTimer.fRun(SecTime));

		if (mTimer.isFinished())
		{
			mChestBox.isCouldClick = true;
			mChestBox.ShowProgressBar();
			return true;
		} 
		else
		{
			return false; 
		}
		
	}
}
