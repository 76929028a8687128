//成长容器
//装配大量需要播放成长游戏脚本的集合
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scales a group of transforms together from one uniform scale to another. Each axis follows its
/// own curve and starts at its own fraction of the total time. Begin prepares a run, and Update
/// advances it one tick and returns true once all three axes are done. A callback set beforehand
/// fires once at that moment.
/// </summary>
public class GrowUpContainer 
{
    List<Transform> mGrowList;
    float mBeginScale;
    float mEndScale;
    CurveMono mCurveX;
    CurveMono mCurveY;
    CurveMono mCurveZ;
    clTimerBetweenValue mLerpX;
    clTimerBetweenValue mLerpY;
    clTimerBetweenValue mLerpZ;
    float mBeginTimeX;
    float mBeginTimeY;
    float mBeginTimeZ;
    float mCurProcessTime;
    float mTotalProceesTime;
    bool mIsRunning;
    bool mIsPassX;
    bool mIsPassY;
    bool mIsPassZ;
    float mDelayTime;
    bool mIsDelay;
    System.Action mCallBack;
    bool mIsForward;
    /// <summary>
    /// Leaves all three curves null; set them with ChangeCurveX, ChangeCurveY and ChangeCurveZ
    /// before Update animates any axis, since the curve is read on every started tick.
    /// </summary>
    public GrowUpContainer() : this(null, null, null)
    {
    }

    public GrowUpContainer(CurveMono curveX,CurveMono curveY,CurveMono curveZ,bool isForward = true)
    {
        mGrowList = new List<Transform>();
        this.mCurveX = curveX;
        this.mCurveY = curveY;
        this.mCurveZ = curveZ;
        // The 0.5 duration is a placeholder; Begin resets each axis time before a run.
        mLerpX = new clTimerBetweenValue(0.5f, 0, 1, false);
        mLerpY = new clTimerBetweenValue(0.5f, 0, 1, false);
        mLerpZ = new clTimerBetweenValue(0.5f, 0, 1, false);
        mIsRunning = false;
        mIsForward = isForward;
    }

    public void SetPlayOreder(bool isForward)
    {
        mIsForward = isForward;
    }

    public void SetCallBack(System.Action cb)
    {
        this.mCallBack = cb;
    }

    public void AddGrowObj(Transform tf)
    {
        mGrowList.Add(tf);
    }

    public void ChangeCurveX(CurveMono curve)
    {
        mCurveX = curve;
    }

    public void ChangeCurveY(CurveMono curve)
    {
        mCurveY = curve;
    }

    public void ChangeCurveZ(CurveMono curve)
    {
        mCurveZ = curve;
    }

    /// <summary>
    /// Each axis timer covers only the time after its start fraction, so every axis ends with the
    /// whole duration. With duration 2 and yBeginNormalize 0.25, Y waits 0.5 seconds and then
    /// animates for 1.5.
    /// </summary>
    public void Begin(float beginScale,float endScale,float dutation,float xBeignNormalize = 0,float yBeginNormalize = 0,float zBeginNormalize = 0)
    {
        mIsRunning = true;
        mBeginScale = beginScale;
        mEndScale = endScale;
        mBeginTimeX = xBeignNormalize;
        mBeginTimeY = yBeginNormalize;
        mBeginTimeZ = zBeginNormalize;
        mCurProcessTime = 0;
        mTotalProceesTime = dutation;
        mLerpX.resetTime((1 - xBeignNormalize) * dutation);
        mLerpY.resetTime((1 - yBeginNormalize) * dutation);
        mLerpZ.resetTime((1 - zBeginNormalize) * dutation);
        mLerpX.reset();
        mLerpY.reset();
        mLerpZ.reset();
        mIsPassX = false;
        mIsPassY = false;
        mIsPassZ = false;
        mIsDelay = false;
        // Forward runs start from beginScale and reverse runs from endScale, applied at once.
        if (mIsForward)
        {
            SetScale(new Vector3(beginScale, beginScale, beginScale));
        }
        else
        {
            SetScale(new Vector3(endScale, endScale, endScale));
        }
    }

    /// <summary>
    /// Call after Begin, since Begin clears the delay. While the delay counts down, Update returns
    /// false and changes nothing, and the tick that ends it is used up too.
    /// </summary>
    public void DelayRun(float time)
    {
        mDelayTime = time;
        mIsDelay = true;
    }

    void CheckPass()
    {
        // Elapsed time as a fraction of the duration; each axis timer is started once, on the
        // first tick where that fraction reaches the axis's start value.
        float nomarizeTime = mCurProcessTime / mTotalProceesTime;
        if (!mIsPassX && nomarizeTime >= mBeginTimeX)
        {
            mIsPassX = true;
            mLerpX.mbIsStarted = true;
        }

        if (!mIsPassY && nomarizeTime >= mBeginTimeY)
        {
            mIsPassY = true;
            mLerpY.mbIsStarted = true;
        }

        if (!mIsPassZ && nomarizeTime >= mBeginTimeZ)
        {
            mIsPassZ = true;
            mLerpZ.mbIsStarted = true;
        }
    }

    public bool Update(float SecTime)
    {
        if (mIsDelay)
        {
            mDelayTime -= SecTime;
            if (mDelayTime <= 0)
            {
                mIsDelay = false;
            }
            return false;
        }
        // Before any Begin, after a finished run or after Pause, Update reports true and leaves
        // the scales alone.
        if (!mIsRunning) return true;
        mCurProcessTime += SecTime;
        CheckPass();

        // An axis that waits or has finished holds its start or end scale.
        //x轴计算缩放
        float valueX = mIsForward == mLerpX.isFinished() ? mEndScale : mBeginScale;
        //y轴计算缩放
        float valueY = mIsForward == mLerpY.isFinished() ? mEndScale : mBeginScale;
        //z轴计算缩放
        float valueZ = mIsForward == mLerpZ.isFinished() ? mEndScale : mBeginScale;
        if (mLerpX.mbIsStarted)
        {
            mLerpX.fRun(SecTime);
            float processRate = mLerpX.getRate();
            // In reverse the curve is read from its end. With a curve rising from 0 to 1, a timer
            // rate of 0.2 samples 0.8, so the scale starts near endScale and moves toward
            // beginScale.
            float curveValue = mCurveX.GetCurveValueByNormalizeTime(mIsForward ? processRate : (1 - processRate));//curve
            valueX = Mathf.Lerp(mBeginScale, mEndScale, curveValue);
            if (mLerpX.isFinished())
            {
                mLerpX.mbIsStarted = false;
            }
        }
        if (mLerpY.mbIsStarted)
        {
            mLerpY.fRun(SecTime);
            float processRate = mLerpY.getRate();
            float curveValue = mCurveY.GetCurveValueByNormalizeTime(mIsForward ? processRate : (1 - processRate));//curve
            valueY = Mathf.Lerp(mBeginScale, mEndScale, curveValue);
            if (mLerpY.isFinished())
            {
                mLerpY.mbIsStarted = false;
            }
        }
        if (mLerpZ.mbIsStarted)
        {
            mLerpZ.fRun(SecTime);
            float processRate = mLerpZ.getRate();
            float curveValue = mCurveZ.GetCurveValueByNormalizeTime(mIsForward ? processRate : (1 - processRate));//curve
            valueZ = Mathf.Lerp(mBeginScale, mEndScale, curveValue);
            if (mLerpZ.isFinished())
            {
                mLerpZ.mbIsStarted = false;
            }
        }


        Vector3 scaleVec = new Vector3(valueX, valueY, valueZ);
        SetScale(scaleVec);
        // The callback is cleared after it runs, so it fires once per SetCallBack even if Begin is
        // called again.
        if (mLerpX.isFinished() && mLerpY.isFinished() && mLerpZ.isFinished())
        {
            if (mCallBack != null)
            {
                mCallBack();
                mCallBack = null;
            }
            mIsRunning = false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Every registered transform receives the same scale.
    /// </summary>
    public void SetScale(Vector3 scale)
    {
        foreach (Transform tf in mGrowList)
        {
            tf.transform.localScale = scale;
        }
    }

    public void Pause()
    {
        mIsRunning = false;
    }

    public void Resume()
    {
        mIsRunning = true;
    }

    /// <summary>
    /// Only empties the transform list; curves, timers and the callback stay as they are.
    /// </summary>
    public void Clear()
    {
        mGrowList.Clear();
    }
}
