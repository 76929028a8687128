/*
 * Wraps one chest-box GameObject: its collider, its animator, a finger sprite holding a
 * fill-shader progress bar, and a tips child. A chest has a lifetime, LakeChestExistTime for type
 * 4 and NormalChestExistTime otherwise. Update counts this down and shows it as the bar's fill and
 * color. Update also cycles the animator between a timed "stand" wait and one play of "idle", and
 * returns true when the lifetime has run out during a stand wait. Reset reuses the same object for
 * a new type and position.
 */
using UnityEngine;

public class ChestBoxBase
{
    /// <summary>
    /// These are the bar color ends: Color1 at full fill, Color2 at a fill of 0.2 and below.
    /// </summary>
    private static Color progreesBarColor1 = Extension.CreateColorByInt(37, 233, 115);
    private static Color progreesBarColor2 = Extension.CreateColorByInt(249, 67, 69);

    public GameObject mGameObject;
    public int mPos;
    public int mType;

    private BoxCollider mCollider;

    private Animator mChestBoxAmt;

    public bool isCouldClick;

    private clTimerBetweenValue mLerpForShake;

    private float mExistTimer;

    public bool mIsSave;

    public SpriteRenderer mFingerSr;

    private GameObject mProgressBar;

    public Material mMaterial;

    private GameObject mTips;

    private bool mIsShowTips;

    public ChestBoxBase() { }

    /// <summary>
    /// The object needs a BoxCollider, an Animator and a "finger" child. The finger's first child
    /// is the bar, the bar's first child's SpriteRenderer holds the bar material, and a "tips"
    /// child sits under finger.
    /// </summary>
    public ChestBoxBase(int type, int pos, GameObject obj, bool isShowTips = false)
    {
        mType = type;
        mPos = pos;
        mGameObject = obj;

        mCollider = mGameObject.GetComponent<BoxCollider>();
        mChestBoxAmt = mGameObject.GetComponent<Animator>();
        mChestBoxAmt.Play("stand", 0, 0);

        mFingerSr = obj.ExtFindChild("finger").GetComponent<SpriteRenderer>();
        mProgressBar = mFingerSr.transform.GetChild(0).gameObject;
        // Reading .material gives this renderer its own material instance, so each chest's fill
        // and color are set independently.
        mMaterial = mFingerSr.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().material;

        isCouldClick = false;
        mIsSave = false;

        mIsShowTips = isShowTips;
        mTips = mFingerSr.gameObject.ExtFindChild("tips").gameObject;

        mLerpForShake = new clTimerBetweenValue(1, 0, 1, false);

        mChestBoxAmt.Play("stand", 0, 0);
        ResetLerpForShake();

        if(mType == 4)
        {
            mExistTimer = SceneConfig.LakeChestExistTime;
        }
        else
        {
            mExistTimer = SceneConfig.NormalChestExistTime;
        }

        SetProgreesBar(mExistTimer);

        HideProgressBar();
        HideTips();
    }

    void ShowTips()
    {
        mTips.SetActive(true);
    }

    void HideTips()
    {
        mTips.SetActive(false);
    }

    public void ShowProgressBar()
    {
        mProgressBar.SetActive(true);
        if (mIsShowTips)
        {
            ShowTips();
        }
    }

    public void HideProgressBar()
    {
        mProgressBar.SetActive(false);
    }

    /// <summary>
    /// Works from mExistTimer rather than the time argument. Fill is the remaining fraction of the
    /// lifetime. The color stays at Color2 until fill passes 0.2, then blends toward Color1, so a
    /// fill of 0.6 gives a blend of 0.5.
    /// </summary>
    public void SetProgreesBar(float time)
    {
        float percent = 0;
        if (mType == 4)
        {
            percent = mExistTimer / SceneConfig.LakeChestExistTime;
        }            
        else
        {
            percent = mExistTimer / SceneConfig.NormalChestExistTime;
        }

        mMaterial.SetFloat("_FillAmount", percent);

        percent = (percent - 0.2f) / (1.0f - 0.2f);
        mMaterial.SetColor("_Color", Color.Lerp(progreesBarColor2, progreesBarColor1, percent));
    }

    /// <summary>
    /// Reuses the object for a new chest. It clears the clickable and saved flags, restarts the
    /// animation cycle and refills the lifetime, leaving the bar and tips hidden until
    /// ShowProgressBar.
    /// </summary>
    public void Reset(int type, int pos, bool isShowTips = false)
    {
        mIsShowTips = isShowTips;

        mType = type;
        mPos = pos;

        isCouldClick = false;
        mChestBoxAmt.Play("stand", 0, 0);
        ResetLerpForShake();

        if (mType == 4)
        {
            mExistTimer = SceneConfig.LakeChestExistTime;
        }
        else
        {
            mExistTimer = SceneConfig.NormalChestExistTime;
        }

        SetProgreesBar(mExistTimer);
     
        HideProgressBar();
        HideTips();

        mIsSave = false;
    }

    /// <summary>
    /// Starts a stand wait of 4 to 6 seconds; Random.Range with int arguments excludes the upper
    /// bound.
    /// </summary>
    void ResetLerpForShake()
    {
        mLerpForShake.resetTime(Random.Range(4, 7));
        mLerpForShake.reset();
        mLerpForShake.mbIsStarted = true;
    }

    /// <summary>
    /// The countdown runs even when the chest is saved, so the bar keeps draining, but a saved
    /// chest never reports expiry. When the stand wait ends, "idle" plays once, and when its
    /// normalized time reaches 1 a new wait starts. Every other path returns false.
    /// </summary>
    public virtual bool Update(float secTime)
    {
        mExistTimer -= secTime;
        SetProgreesBar(mExistTimer);

        if (mIsSave)
        {
            return false;
        }

        if(mLerpForShake.mbIsStarted)
        {
            mLerpForShake.fRun(secTime);

            if(mLerpForShake.isFinished())
            {
                mLerpForShake.mbIsStarted = false;
                mChestBoxAmt.Play("idle", 0, 0);
            }

            if(mExistTimer <= 0)
            {
                return true;
            }
        }
        else if(mChestBoxAmt.GetCurrentAnimatorStateInfo(0).IsName("idle"))
        {
            if(mChestBoxAmt.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
            {
                ResetLerpForShake();
            }
        }

        return false;
    }

    public void Show()
    {
        mGameObject.SetActive(true);
    }

    public void Hide()
    {
        mGameObject.SetActive(false);
    }

    public void OpenCollider()
    {
        mCollider.enabled = true;
    }

    public void CloseCollider()
    {
        mCollider.enabled = false;
    }

    public void ShowFinger()
    {
        mFingerSr.gameObject.SetActive(true);
    }

    public void HideFinger()
    {
        mFingerSr.gameObject.SetActive(false);
    }
}
