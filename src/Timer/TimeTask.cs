/*
 * Counts time fed in through Run and fires callbacks in one of three modes set by the constructor:
 * one delayed callback, a callback every cooldown that ends after a total time and reports whether
 * it was the last, or an endless repeat. Run returns true once done, and keeps returning true
 * without firing; the endless mode always returns false.
 */
using System;

namespace Timer
{
    /// <summary>
    /// 单一任务均为Manager提供需要定时定周期操作
    /// 或在某时刻执行任务
    /// </summary>
    public class TimeTask
    {
        public enum TimeTaskType
        {
            eAimTimer,
            eCoolTimer,
            eCoolCircle,
        }

        TimeTaskType mType;
        Action mCallback;
        Action<bool> mCoolDownCallBack;
        float mCurTime;
        float mAimTime;
        float mCoolDown;
        float mCountTime;
        bool mIsFinished;

        public TimeTask(float time, Action callback)
        {
            mType = TimeTaskType.eAimTimer;
            mCurTime = 0;
            mAimTime = time;
            mCallback = callback;
            mIsFinished = false;
        }

        public TimeTask(float time, float cooldown, Action<bool> callback)
        {
            mType = TimeTaskType.eCoolTimer;
            mCurTime = 0;
            mAimTime = time;
            mCoolDown = cooldown;
            mCoolDownCallBack = callback;
            mIsFinished = false;
        }

        /// <summary>
        /// mIsFinished stays false, so Run never short-circuits this mode.
        /// </summary>
        public TimeTask(Action callBack, float coolDown)
        {
            mType = TimeTaskType.eCoolCircle;
            mCoolDown = coolDown;
            mCountTime = 0f;
            mCallback = callBack;
        }

        public bool Run(float deltaTime)
        {
            if (mIsFinished)
                return true;
            switch (mType)
            {
                case TimeTaskType.eAimTimer:
                    return AimRun(deltaTime);

                case TimeTaskType.eCoolTimer:
                    return CoolDownRun(deltaTime);

                case TimeTaskType.eCoolCircle:
                    return CoolCircleRun(deltaTime);
            }
            return true;
        }

        bool AimRun(float deltaTime)
        {
            mCurTime += deltaTime;
            // Strictly greater: with time 1 and steps of 0.5, the callback fires on the third Run
            // (1.5), not the second.
            if (mCurTime > mAimTime)
            {
                mIsFinished = true;
                if (mCallback != null)
                {
                    mCallback();
                }
                return true;
            }

            return false;
        }

        bool CoolDownRun(float deltaTime)
        {
            mCurTime += deltaTime;
            mCountTime += deltaTime;
            if (mCurTime >= mAimTime)
            {
                // Set before the callback so the last firing receives true; if the total time ends
                // between firings, the task finishes with no final callback.
                mIsFinished = true;
            }
            if (mCountTime >= mCoolDown)
            {
                // Subtracting keeps the overshoot: cooldown 1 and steps of 0.3 fire at about 1.2
                // and carry about 0.2. At most one callback fires per Run.
                mCountTime -= mCoolDown;
                mCoolDownCallBack(mIsFinished);
            }
            return mIsFinished;
        }

        bool CoolCircleRun(float deltaTime)
        {
            mCountTime += deltaTime;
            if (mCountTime >= mCoolDown)
            {
                mCountTime -= mCoolDown;
                mCallback();
            }

            return false;
        }

        public void Reset()
        {
            mCurTime = 0f;
            mIsFinished = false;
            mCountTime = 0f;
        }

        public void SetCoolDownTime(float time)
        {
            mCoolDown = time;
            // A new period restarts every counter and clears the finished state.
            Reset();
        }
    }
}
