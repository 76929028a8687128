/*
 * Shows floating collect texts. CollectTextManager takes a pooled CollectTextItem, or builds a new
 * text object under the scene's text root, and starts it with Begin. Each frame the manager's
 * Update steps every active item. An item moves vertically, fades and scales in, and fades out
 * near the end. It deactivates itself when its move finishes, and the manager then returns it to
 * the pool. Each CreateText call also plays a distance-limited coin sound at the text root. Init
 * must run before CreateText or Update, since it creates the list and the pool.
 */
using System.Collections.Generic;
using GameProject;
using UnityEngine;
namespace CollectLogic
{
    public class CollectTextItem
    {
        /// <summary>
        /// Root object of the text. The first TextMesh sits on it; the second text and the icon are
        /// its children named text2 and icon.
        /// </summary>
        public GameObject mGameObejct;
        public TextMesh mText1;
        public TextMesh mText2;
        public SpriteRenderer mIcon;
        /// <summary>
        /// Drives the local Y position over the whole duration. Its started flag marks the item as
        /// live for Update.
        /// </summary>
        public clTimerBetweenValue mLerp;
        public clTimerBetweenValue mAlphaEnter;
        public clTimerBetweenValue mAlphaExit;
        public clTimerBetweenValue mScaleLerp;
        /// <summary>
        /// Fraction of the move, compared with mLerp.getRate, at which the fade-out starts.
        /// </summary>
        public float exitTimeRate;
        public CollectTextItem()
        {
        }
        public CollectTextItem(GameObject obj)
        {
            mGameObejct = obj;
            mText1 = mGameObejct.GetComponent<TextMesh>();
            mText2 = mGameObejct.ExtFindChild("text2").GetComponent<TextMesh>();
            mIcon = mGameObejct.ExtFindChild("icon").GetComponent<SpriteRenderer>();
            mLerp = new clTimerBetweenValue(0.5f,0,1);
            mAlphaEnter = new clTimerBetweenValue(0.5f, 0, 1);
            mAlphaExit = new clTimerBetweenValue(0.5f, 1, 0);
            mScaleLerp = new clTimerBetweenValue(0.5f, 0, 1);
        }
        /// <summary>
        /// Restarts the item for reuse. It sets both texts and moves from textPosYBegin to
        /// textPosYEnd over duration. It fades and scales in over alphaEnterRate × duration, and
        /// fades out over the last (1 − alphaExitRate) × duration. With the defaults 0.2 and 0.8
        /// and a duration of 1, fade-in and scale run 0.2. Fade-out starts at rate 0.8 and also
        /// lasts 0.2, ending with the move.
        /// </summary>
        public void Begin(string content,
                          float textPosYBegin,
                          float textPosYEnd,
                          float duration,
                          float alphaEnterRate,
                          float alphaExitRate,
                          float scale)
        {
            mText1.text = content;
            mText2.GetComponent<TextMeshAdpter>().SetText(content);
            mLerp.resetFloat(textPosYBegin, textPosYEnd);
            mLerp.resetTime(duration);
            mLerp.mbIsStarted = true;
            SetPos(textPosYBegin);
            mGameObejct.SetActive(true);
            mAlphaEnter.resetTime(alphaEnterRate * duration);
            mScaleLerp.resetFloat(0,scale);
            mScaleLerp.resetTime(alphaEnterRate * duration);
                
            mAlphaEnter.reset();
            mAlphaEnter.mbIsStarted = true;
            // Starts invisible and at zero scale, so the object is not shown at full size before
            // the first Update.
            SetAlpha(0);
            SetScale(0);

            // The exit timer is reset here but not started; Update starts it once mLerp passes
            // exitTimeRate.
            mAlphaExit.resetTime((1 - alphaExitRate) * duration);
            mAlphaExit.reset();

            exitTimeRate = alphaExitRate;
        }
        public void Stop()
        {
            mGameObejct.SetActive(false);
        }
        public void SetPos(float posY)
        {
            mGameObejct.SetLocalPosY(posY);
        }
        public void SetAlpha(float alpha)
        {
            var color = mText1.color;
            color.a = alpha;
            mText1.color = color;

            var color2 = mText2.color;
            color2.a = alpha;
            mText2.color = color2; 
            
            var colorIcon = mIcon.color;
            colorIcon.a = alpha;
            mIcon.color = colorIcon;
        }
        public void SetScale(float scale)
        {
            mGameObejct.SetLocalScale(scale);
        }
        /// <summary>
        /// Advances one item by SecTime. It returns true once the move has finished, after hiding
        /// the object, so the caller can pool it. It returns false while idle or still moving.
        /// </summary>
        public bool Update(float SecTime)
        {
            if (mLerp.mbIsStarted)
            {
                if (!mAlphaExit.mbIsStarted &&
                    mLerp.getRate() >= exitTimeRate)
                {
                    mAlphaExit.mbIsStarted = true;
                }
                SetPos(mLerp.fRun(SecTime));
                if (mAlphaEnter.mbIsStarted)
                {
                    SetAlpha(mAlphaEnter.fRun(SecTime));
                    SetScale(mScaleLerp.fRun(SecTime));
                    if (mAlphaEnter.isFinished())
                    {
                        mAlphaEnter.mbIsStarted = false;
                    }
                }
                // Runs after the enter fade, so if both are active in the same frame the exit
                // alpha is the one that stays.
                if (mAlphaExit.mbIsStarted && !mAlphaExit.mbIsFinished)
                {
                    SetAlpha(mAlphaExit.fRun(SecTime));
                }
                if (mLerp.isFinished())
                {
                    Stop();
                    return true;
                }
                return false;
            }
            return false;
        }
    }

    /// <summary>
    /// Keeps every active item in mList and parks finished ones in mPool for reuse by CreateText.
    /// </summary>
    public class CollectTextManager : BaseManager<CollectTextManager>
    {
        NormalPool<CollectTextItem> mPool;
        List<CollectTextItem> mList;
        public CollectTextManager()
        {
        }
        public override bool Init(params object[] pParas)
        {
            mList = new List<CollectTextItem>();
            mPool = new NormalPool<CollectTextItem>();
            return base.Init(pParas);
        }
        public void CreateText(string content,
                               float textPosYBegin,
                               float textPosYEnd,
                               float duration,
                               float alphaEnterRate = 0.2f,
                               float alphaExitRate = 0.8f,
                               float scale = 1f)
        {
            // The pool yields null when it is empty. Only then is a new text object created,
            // parented under the scene's text root and given the scene camera for its billboard.
            var item = mPool.Get();
            if (null == item)
            {
                var go = Single<CollectModelManager>.m_Instance.CreateAddCoinText();
                go.transform.parent = Single<MergeLogicManager>.m_Instance.mScene.mTextRoot;
                go.transform.localPosition = Vector3.zero;
                go.GetComponent<BillBoard>().lookAtCamera = Single<MergeLogicManager>.m_Instance.mScene.mCamera.GetComponent<Camera>();
                item = new CollectTextItem(go);
            }
            item.Begin(content, textPosYBegin, textPosYEnd, duration, alphaEnterRate, alphaExitRate,scale);
            mList.Add(item);
            Single<ABAudioManagerDepend>.m_Instance.AddLimitDistanceSound(GameDef.Limit_Audio_Get_Coins, GameDef.Audio_Scene_Collecting_gold_coins_01,
                Single<MergeLogicManager>.m_Instance.mScene.mTextRoot.position, Single<MergeLogicManager>.m_Instance.mScene.mCamera.gameObject,30,45);
        }
        /// <summary>
        /// Steps each item and moves finished ones from the list to the pool. i is stepped back
        /// after RemoveAt so the item shifted into slot i is not skipped.
        /// </summary>
        public override void Update(float SecTime)
        {
            for (var i = 0; i < mList.Count; ++i)
            {
                if (mList[i].Update(SecTime))
                {
                    mPool.Add(mList[i]);
                    mList.RemoveAt(i);
                    i--;
                }
            }
        }
    }

}
