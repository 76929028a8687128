/*
 * Plays reward feedback for coins and diamonds. GetCoinsAnim and GetDaimondAnim spawn prefab
 * copies around a start point, fly each one along a curve to a target, and pulse the target and
 * number roots when each copy arrives. GetCoinsNumAnim and GetDaimNumAnim count a text up in timed
 * steps using coroutines whose handles are kept so the Stop…NumAnim methods can halt them. The
 * spawned copies are tracked in lists so StopCoin and StopDaimond can kill their tweens.
 */
using UnityEngine;
using System.Collections;
using GameProject;
using DG.Tweening;
using GameFrameWork;
using System.Collections.Generic;

public class GetCoinAnddDaimondAnim : MonoBehaviour
{


    /// <summary>
    /// Set to true by GetCoinsNumAnim and back to false when the coin count-up ends or
    /// StopCoinsNumAnim runs.
    /// </summary>
    public bool IfShowNumAnim = false;

    /// <summary>
    /// Entries are added on spawn and removed only by the Stop methods. Copies destroyed on arrival
    /// stay in the list, which is why the Stop methods skip null entries.
    /// </summary>
    private List<GameObject> daimondList=new List<GameObject>();
    private List<GameObject> coinList=new List<GameObject>();
    private Coroutine coinsNumAnim;
    private Coroutine daimNumAnim;
    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {

    }



    //获得钱
    public void GetCoinsAnim(Vector3 startpos,int showNum,GameObject coinRoot,GameObject targetRoot,GameObject numRoot)
    {
        // Converts the world-space start point into coinRoot's local space, so the offsets and all
        // path points share that space.
        startpos = coinRoot.transform.InverseTransformPoint(startpos);
        GameObject coinPrefab = ResourcesMgr.GetInstance().LoadResource<GameObject>(GameUIDef.UILAYER_PATH_HOME, "coin_preb", false, true, false);

        float TweenMINTime = 0.5f;
        float depthStart = -1000;
        
        // Spawns one coin per unit of showNum; zero or a negative value spawns nothing.
        for (int i = 0; i < showNum; i++)
        {
            GameObject tmpCoin = GameObject.Instantiate(coinPrefab);
            coinList.Add(tmpCoin);
            tmpCoin.transform.SetParent(coinRoot.transform);
            tmpCoin.transform.localScale=new Vector3(1.0f,1.0f,1.0f);
            float xdis=UnityEngine.Random.Range(-30f,30f);
            float ydis=UnityEngine.Random.Range(-30f,30f);
            tmpCoin.transform.localPosition=new Vector3(startpos.x+xdis,startpos.y+ydis,depthStart);
            // Flight time grows with the vertical offset. Example: a ydis of 20 gives 0.2 + 0.2 =
            // 0.4, so the path takes 1.0 s and the spin 0.8 s. With offsets within ±30 the value
            // stays between 0.2 and 0.5, so the TweenMINTime fallback applies only if those ranges
            // are widened.
            float tweenTime = 0.2f + Mathf.Abs(tmpCoin.transform.localPosition.y - startpos.y) * 0.01f;
            if (tweenTime < 0 || tweenTime > 1)
            {
                tweenTime = TweenMINTime;
            }
            int plusorMinus=1;
            // Range(0,10) returns integers 0 to 9, and values 0 to 4 flip the control point to the
            // left, which gives an even split of sides.
            if (UnityEngine.Random.Range(0,10)<5)
            {
                plusorMinus=-1;
            }
            float p1x=0;
            float p1y=0;
            p1x=UnityEngine.Random.Range(100f,300f);
            p1y=UnityEngine.Random.Range(50f,200f);
            
            Vector3[] path = new Vector3[3] { new Vector3(),new Vector3(),new Vector3()};
            path[0] = tmpCoin.transform.localPosition;
            // The middle control point sits 100 to 300 units to one side and 50 to 200 units above
            // the coin's start.
            path[1] = new Vector3(tmpCoin.transform.localPosition.x + plusorMinus * p1x, tmpCoin.transform.localPosition.y + p1y, depthStart);
            path[2] = coinRoot.transform.InverseTransformPoint(targetRoot.transform.position);
            //二阶贝塞尔曲线
            MyBezier m_bezier = new MyBezier(path[0], path[1], path[2], 10f);
            // The end point is appended so the path built from MyBezier's vertices finishes
            // exactly on the target.
            m_bezier.vertexs.Add(path[2]);
            // The coin follows a CatmullRom path through the vertices for 2.5 × tweenTime with a
            // cubic ease-in. On arrival it plays a sound, destroys the copy, and pulses both roots
            // to 1.2 scale and back over 0.2 s.
            tmpCoin.transform.DOLocalPath(m_bezier.vertexs.ToArray(), tweenTime * 2.5f, PathType.CatmullRom, PathMode.TopDown2D).SetEase(Ease.InCubic).Play().OnComplete(delegate ()
            {
                ABAudioManagerDepend.m_Instance.AddSound(GameDef.Audio_UI_Collecting_gold_coins_01, 1.0f);
                GameObject.Destroy(tmpCoin);
                // Each arriving coin starts its own pulse sequence, so coins arriving close
                // together restart the scale tweens on the same roots.
                DOTween.Sequence().AppendCallback(() =>
                {
                    numRoot.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.1f);
                    targetRoot.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.1f);
                }).AppendInterval(0.1f).AppendCallback(() =>
                {
                    numRoot.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.1f);
                    targetRoot.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.1f);
                }).Play();
            });
            // FastBeyond360 makes a z angle of 360 a full turn; without it the target would equal
            // the start angle and the coin would not spin.
            tmpCoin.transform.DOLocalRotate(new Vector3(0, 0, 360), tweenTime * 2.0f, RotateMode.FastBeyond360);
        }

    }

    //获得钻石
    public void GetDaimondAnim(Vector3 startpos, float showNum, GameObject daimondRoot, GameObject targetRoot, GameObject numRoot)
    {
        // Works like GetCoinsAnim, but with a ±50 spread, depth -500 and no spin.
        startpos = daimondRoot.transform.InverseTransformPoint(startpos);
        GameObject daimondPrefab = ResourcesMgr.GetInstance().LoadResource<GameObject>(GameUIDef.UILAYER_PATH_HOME, "daimond_store_preb", false, true, false);

        float TweenMINTime = 0.5f;
        float depthStart = -500;

        // showNum is a float, so fractions round up: 2.5 spawns three diamonds (i = 0, 1, 2).
        for (int i = 0; i < showNum; i++)
        {
            GameObject tmpDaimond = GameObject.Instantiate(daimondPrefab);
            daimondList.Add(tmpDaimond);
            tmpDaimond.transform.SetParent(daimondRoot.transform);
            tmpDaimond.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            float xdis = UnityEngine.Random.Range(-50f, 50f);
            float ydis = UnityEngine.Random.Range(-50f, 50f);
            tmpDaimond.transform.localPosition = new Vector3(startpos.x + xdis, startpos.y + ydis, depthStart);

            // With offsets within ±50 the time stays between 0.2 and 0.7.
            float tweenTime = 0.2f + Mathf.Abs(tmpDaimond.transform.localPosition.y - startpos.y) * 0.01f;
            if (tweenTime < 0 || tweenTime > 1)
            {
                tweenTime = TweenMINTime;
            }
            int plusorMinus = 1;
            if (UnityEngine.Random.Range(0, 10) < 5)
            {
                plusorMinus = -1;
            }
            float p1x = 0;
            float p1y = 0;
            p1x = UnityEngine.Random.Range(100f, 300f);
            p1y = UnityEngine.Random.Range(50f, 200f);

            Vector3[] path = new Vector3[3] { new Vector3(), new Vector3(), new Vector3() };
            path[0] = tmpDaimond.transform.localPosition;
            path[1] = new Vector3(tmpDaimond.transform.localPosition.x + plusorMinus * p1x, tmpDaimond.transform.localPosition.y + p1y, depthStart);
            path[2] = daimondRoot.transform.InverseTransformPoint(targetRoot.transform.position);
            //二阶贝塞尔曲线
            MyBezier m_bezier = new MyBezier(path[0], path[1], path[2], 10f);
            m_bezier.vertexs.Add(path[2]);
            // This tween follows the three points in path directly for 2 × tweenTime.
            tmpDaimond.transform.DOLocalPath(path, tweenTime * 2.0f, PathType.CatmullRom, PathMode.TopDown2D).SetEase(Ease.InCubic).Play().OnComplete(delegate ()
            {
                ABAudioManagerDepend.m_Instance.AddSound(GameDef.Audio_UI_Collecting_diamonds_01, 1.0f);
                GameObject.Destroy(tmpDaimond);
                DOTween.Sequence().AppendCallback(() =>
                {
                    numRoot.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.1f);
                    targetRoot.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.1f);
                }).AppendInterval(0.1f).AppendCallback(() =>
                {
                    numRoot.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.1f);
                    targetRoot.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.1f);
                }).Play();
            });
        }
    }

    //改变金币数量
    public void GetCoinsNumAnim(GameObject numRoot,MergeCoin startNum, MergeCoin addNum, int animCount)
    {
            // The flag stays true until the coroutine finishes its last step or is stopped.
            IfShowNumAnim = true;
            // The flag stays true until the coroutine finishes its last step or is stopped.
            coinsNumAnim = StartCoroutine(StartCoinsNumAnim( numRoot,startNum, addNum, animCount));
    }

    /// <summary>
    /// Splits addNum into animCount equal parts and shows each one after a random 0.1 to 0.18 s
    /// wait. The last step shows the player's current total from MergeGlobalData instead of the
    /// accumulated value, so the text ends on the saved amount. With animCount of 0 the loop is
    /// skipped and only the flag is cleared.
    /// </summary>
    IEnumerator StartCoinsNumAnim(GameObject numRoot,MergeCoin startNum,MergeCoin addNum,int animCount)
    {
        MergeCoin shownNum=startNum;
        for (int i = 1; i <= animCount; i++)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f,0.18f));
            shownNum += addNum * (1.0f / animCount);
            if (animCount != i)
            {
                numRoot.GetComponent<UnityEngine.UI.Text>().text = shownNum.GetShowPrice();
            }
            else
            {
                numRoot.GetComponent<UnityEngine.UI.Text>().text = MergeLogic.MergeGlobalData.GetInstance().GetPlayerCoins().GetShowPrice();
            }
        }
        IfShowNumAnim = false;
        yield return null;
    }

    //改变钻石数量
    public void GetDaimNumAnim(GameObject numRoot, int startNum, int addNum, int animCount)
    {
        daimNumAnim = StartCoroutine(StartDaimNumAnim(numRoot,startNum, addNum, animCount));
    }

    /// <summary>
    /// Uses integer division and puts the remainder on the last step. Example: start 100, add 10,
    /// count 3 gives steps of 3, showing 103 and 106, then 110 (startNum + addNum) on the final
    /// step.
    /// </summary>
    IEnumerator StartDaimNumAnim(GameObject numRoot, int startNum, int addNum, int animCount)
    {
        int shownNum = startNum;
        for (int i = 1; i <= animCount; i++)
        {
            
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.12f, 0.18f));
            shownNum += addNum / animCount;
            if (animCount != i)
            {
                numRoot.GetComponent<UnityEngine.UI.Text>().text = shownNum.ToString();
            }
            else
            {
                // The null check is made only before the final write; the earlier steps use
                // numRoot directly.
                if (numRoot == null)
                {
                    yield break;
                }
                int endCount = startNum+addNum;
                numRoot.GetComponent<UnityEngine.UI.Text>().text = endCount.ToString();
            }
        }
        yield return null;
    }

    //停止动画
    public void StopCoinsNumAnim()
    {
        if (coinsNumAnim != null)
        {
            StopCoroutine(coinsNumAnim);
        }
        IfShowNumAnim = false;
    }
    /// <summary>
    /// Unlike the coin version, there is no flag to reset here.
    /// </summary>
    public void StopDaimNumAnim()
    {
        if (daimNumAnim != null)
        {
            StopCoroutine(daimNumAnim);
        }
    }

    /// <summary>
    /// DOTween.Kill, called without its complete argument, kills the tweens without completing
    /// them. The arrival callback (sound, destroy, pulse) therefore does not run, and the copies
    /// stay where they stopped.
    /// </summary>
    public void StopDaimond()
    {
        foreach (var daimond in daimondList)
        {
            if (daimond != null)
            {
                DOTween.Kill(daimond.transform);
            }
        }
        daimondList.Clear();
    }
    public void StopCoin()
    {
        foreach (var coin in coinList)
        {
            if (coin != null)
            {
                DOTween.Kill(coin.transform);
            }
        }
        coinList.Clear();
    }
}
