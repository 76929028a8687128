using UnityEngine;

/// <summary>
/// Lerps between two floats or two Vector3s over mfAllTime seconds of run time. fRun and vRun
/// always advance; mbIsStarted is the callers' own flag. With isLoop the value swings back and forth
/// without end.
/// </summary>
public class clTimerBetweenValue
{
    public bool mbIsStarted;
    public bool mbIsFinished;
    public float mfAllTime;
    public float mfCurTime;
    public float mfBeginValue;
    public float mfEndValue;
    public Vector3 mvBeginValue;
    public Vector3 mvEndValue;
    bool mbIsLoop;

    public clTimerBetweenValue(float time, float from, float to, bool isLoop = false)
    {
        mfAllTime = time;
        mfBeginValue = from;
        mfEndValue = to;
        mbIsLoop = isLoop;
    }

    public clTimerBetweenValue(float time, Vector3 from, Vector3 to, bool isLoop = false)
    {
        mfAllTime = time;
        mvBeginValue = from;
        mvEndValue = to;
        mbIsLoop = isLoop;
    }

    public float fRun(float dt)
    {
        return mfBeginValue + (mfEndValue - mfBeginValue) * Run(dt);
    }

    public Vector3 vRun(float dt)
    {
        return mvBeginValue + (mvEndValue - mvBeginValue) * Run(dt);
    }

    float Run(float dt)
    {
        mfCurTime += dt;
        mbIsFinished = !mbIsLoop && mfCurTime >= mfAllTime;
        return getRate();
    }

    public float getRate()
    {
        if (mfAllTime <= 0)
        {
            return 1;
        }
        float rate = mfCurTime / mfAllTime;
        if (mbIsLoop)
        {
            rate %= 2;
            return rate > 1 ? 2 - rate : rate;
        }
        return rate < 1 ? rate : 1;
    }

    public bool isFinished()
    {
        return mbIsFinished;
    }

    /// <summary>
    /// Restarts the clock and clears mbIsStarted.
    /// </summary>
    public void reset()
    {
        mfCurTime = 0;
        mbIsFinished = false;
        mbIsStarted = false;
    }

    public void resetTime(float time)
    {
        mfAllTime = time;
        mfCurTime = 0;
        mbIsFinished = false;
    }

    public void resetFloat(float from, float to)
    {
        mfBeginValue = from;
        mfEndValue = to;
        mfCurTime = 0;
        mbIsFinished = false;
    }

    public void resetVector(Vector3 from, Vector3 to)
    {
        mvBeginValue = from;
        mvEndValue = to;
        mfCurTime = 0;
        mbIsFinished = false;
    }
}
