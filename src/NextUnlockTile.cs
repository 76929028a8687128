/*
 * Drives the visuals of a locked tile. Start finds the "lockicon" child and its Animator, scales
 * the "liuguang" child by ItemScale, and destroys that child 0.5 s later. ShowUnlockAnim fires the
 * lock Animator's "boom" trigger and plays a sound. After 0.15 s, PlayPar hides the lock and
 * spawns an unlock effect at the lock's height. ShowUnlockAnim depends on Start having already
 * found the Animator and lock object.
 */
using UnityEngine;
using GameFrameWork;
using DG.Tweening;
using GameProject;

public class NextUnlockTile : MonoBehaviour
{
    Animator _LockAnimator;
    private GameObject lockobj;
    private Transform _liuguangObj;
    float shakeTime;
    float _tagTime;
    /// <summary>
    /// Multiplies the existing scale of "liuguang" and of the spawned unlock effect.
    /// </summary>
    public float ItemScale = 1.28f;
    void Start()
    {
        lockobj = gameObject.transform.Find("lockicon").gameObject;
        _LockAnimator = lockobj.GetComponent<Animator>();
        _tagTime = UnityEngine.Random.Range(10, 15);
        _liuguangObj = gameObject.transform.Find("liuguang");
        _liuguangObj.localScale *= ItemScale;

        Sequence mySequence = DOTween.Sequence();
        mySequence.AppendInterval(0.5f).AppendCallback(() =>
        {
            Destroy(_liuguangObj.gameObject);
        });
        mySequence.Play();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ShowUnlockAnim()
    {
        _tagTime = 1000;
        _LockAnimator.SetTrigger("boom");
        Sequence mySequence = DOTween.Sequence();
        // The 0.15 s delay lets the "boom" animation start before the lock is hidden and the
        // effect appears.
        mySequence.AppendInterval(0.15f).AppendCallback(() =>
        {
            PlayPar();
        });
        mySequence.Play();

        ABAudioManagerDepend.m_Instance.AddSound(GameDef.Audio_UI_Unlock_01, 1f);
    }

    private void PlayPar()
    {
        lockobj.SetActive(false);

        GameObject unlockEffectRes = ResourcesMgr.GetInstance().LoadResource<GameObject>("merge_effect_1", "merge_jiesuo", false, true, false);
        var unlockEffect = UnityEngine.Object.Instantiate(unlockEffectRes);
        // Assigning parent keeps the world transform, so localScale is adjusted to the new parent
        // before it is multiplied by ItemScale.
        unlockEffect.transform.parent = gameObject.transform;
        // The two-argument Vector3 sets z to 0; the effect is centred horizontally at the lock's
        // local height.
        unlockEffect.transform.localPosition = new Vector3(0, lockobj.transform.localPosition.y);
        unlockEffect.transform.localScale *= ItemScale;
    }


}
