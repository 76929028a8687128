/*
 * Moves a butterfly between the points of a ButterFlyPath. It spawns on a set or random point. It
 * then keeps picking a target one to floatRange points away in either direction, wrapping past the
 * ends, and moves there over a timer set to the distance divided by moveSpeed. A random animation
 * speed, redrawn whenever a cooldown runs out, sets both the Animator speed and how fast that
 * movement timer advances.
 */
using UnityEngine;

/// <summary>
/// 绑定蝴蝶物体
/// </summary>
public class ButterFlyLogic : MonoBehaviour {
    /// <summary>
    /// Zero or more fixes the spawn index in RandomBorn; negative values pick a random point.
    /// </summary>
    public int awardIndex = -1;//-1为不生成奖励
    private Transform mButterFlyObj;
    public ButterFlyPath mPath;
    public float moveSpeed;
    public int floatRange = 1;
    
    public float animationSpeed = 1f;
    public float animationSpeedRange = 0.5f;
    public float animationSpeedCoolTime = 1f;
    float curCoolTime;
    float curAnimationSpeed;
    float curAnimationSpeedRate;

    Animator mAmt;
    int curIndex;
    int aimIndex;
    int pathLength;
    clTimerBetweenValue lerp;
    void Awake()
    {
        mButterFlyObj = this.transform;
        mAmt = GetComponent<Animator>();
        mAmt.speed = animationSpeed;
        // Placeholder duration and endpoints; FindNextPoint resets both before it starts the
        // timer.
        lerp = new clTimerBetweenValue(0.5f, Vector3.zero, Vector3.one, false);
        if (floatRange <= 0)
        {
            floatRange = 1;
        }
        // Does nothing if no path is set in the inspector; SetPath spawns the butterfly later.
        RandomBorn();
    }

	void Start () 
	{
	    
	}

    /// <summary>
    /// 出生到一根绳子的首尾之间
    /// </summary>
    public void RandomBorn()
    {
        if (mPath == null) return;
        pathLength = mPath.GetPathLength();
        if (awardIndex >= 0)
        {
            curIndex = awardIndex;
        }
        else
        {
            // The integer overload excludes the upper bound, so this gives any index from 0 to
            // length - 1.
            curIndex = Random.Range(0, mPath.GetPathLength());
        }
        this.transform.position = mPath.GetPos(curIndex);
        FindNextPoint();
        ResetCoolTime();
    }

    /// <summary>
    /// 从当前点找到下一个需要前往的点
    /// </summary>
    void FindNextPoint()
    {
        // Each hop is a random 1 to floatRange points, forward or back.
        int count = Random.Range(1, floatRange + 1);
        float dir = Random.Range(0, 2) == 0 ? count : -count;
        int aimIndex = curIndex;
        if (dir > 0)
        {
            for (int i = 0; i < dir; i++)
            {
                aimIndex++;
                // Wraps at the ends: with 5 points, a forward hop of 2 from index 4 lands on index
                // 1.
                if (aimIndex > pathLength - 1)
                {
                    aimIndex = 0;
                }
            }
        }
        else
        {
            for (int i = 0; i < -dir; i++)
            {
                aimIndex--;
                if (aimIndex < 0)
                {
                    aimIndex = pathLength - 1;
                }
            }
        }
        this.aimIndex = aimIndex;
        lerp.resetVector(this.transform.position, mPath.GetPos(this.aimIndex));
        lerp.resetTime((this.transform.position - mPath.GetPos(this.aimIndex)).magnitude / moveSpeed);
        gameObject.TurnDirectionByDir(mPath.GetPos(this.aimIndex) - this.transform.position);
        lerp.mbIsStarted = true;
    }
	
	// Update is called once per frame
	void Update () 
	{
        if (mPath == null)
        {
            return;
        }
	    if (lerp.mbIsStarted)
        {
            // Elapsed time is scaled by the current animation rate, so faster flapping also
            // advances the hop faster.
            mButterFlyObj.position = lerp.vRun(Time.deltaTime * curAnimationSpeedRate);
            if (lerp.isFinished())
            {
                curIndex = aimIndex;
                FindNextPoint();
            }
        }
        CoolTimeUpdate();
	}

    void CoolTimeUpdate()
    {
        curCoolTime -= Time.deltaTime;
        if (curCoolTime <= 0)
        {
            ResetCoolTime();
        }
    }

    void ResetCoolTime()
    {
        // The cooldown is drawn within 2 seconds either side of animationSpeedCoolTime and floored
        // at 0.1. With the default of 1 the draw falls between -1 and 3, and anything under 0.1
        // becomes 0.1.
        curCoolTime = Random.Range(animationSpeedCoolTime - 2, animationSpeedCoolTime + 2);
        if (curCoolTime < 0.1f)
        {
            curCoolTime = 0.1f;
        }
        curAnimationSpeed = Random.Range(animationSpeed - animationSpeedRange, animationSpeed + animationSpeedRange);
        curAnimationSpeedRate = curAnimationSpeed / 1f;
        mAmt.speed = curAnimationSpeed;
    }

    public void SetPath(ButterFlyPath path)
    {
        mPath = path;
        RandomBorn();
    }

    public void ClearPath()
    {
        // Without a path Update returns early, so the butterfly stops where it is.
        mPath = null;
    }
}
