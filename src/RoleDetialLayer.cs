/*
 * Presents a newly obtained role: its model, name, level and four property bars, revealed by a
 * timed tween sequence. SetNewRoleIndex has to run before Start, because Start reads the created
 * model and the icon root it scales. Start locks the shared CanClick flag and pauses scene input.
 * The main sequence unlocks clicks only at its end, about 1.65 s later, so CloseFunc ignores taps
 * until the OK button has appeared. Update watches the model's animator to move it out of two
 * finished animation states, and closing can advance the new-player guide.
 */
using System;
using DG.Tweening;
using GameFrameWork;
using GameProject;
using MergeLogic;
using UnityEngine;
using UnityEngine.UI;

public class RoleDetialLayer : BaseUIForm
{
    /// <summary>
    /// Role level. It picks which role properties SetProgress reads and is shown as "LV n".
    /// </summary>
    private int roleType;
    private GameObject role;
    private Transform iconRoot;
    private Transform detailbg;

    private Transform speedprog;
    private Transform miningprog;
    private Transform transportprog;
    private Transform valueprog;

    private Animator _roleAnimator;

    private static TweenCallback dp;

    private void Awake()
    {
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
        CurrentUIType.UI_IsCanBack = true;
    }

    private void Start()
    {
        MergeLogic.MergeGlobalData.GetInstance().CurLayerIndex = GameUIDef.UILAYERINDEX.NEWMINER;
        // Kept false until the last callback of the reveal sequence below, so the form cannot be
        // closed mid-animation.
        MergeLogic.MergeGlobalData.GetInstance().CanClick = false;
        
        Single<SceneProcessManager>.m_Instance.PauseSceneCtrl();
        RigisterButtonObjectEvent("okbt", CloseFunc);
        UnityHelper.FindTheChildNode(gameObject, "titleStr").gameObject.GetComponent<Text>().text =
            LauguageMgr.GetInstance().ShowText("new_miner_title");
        UnityHelper.FindTheChildNode(gameObject, "speedtile").gameObject.GetComponent<Text>().text =
            LauguageMgr.GetInstance().ShowText("new_miner_speed");
        UnityHelper.FindTheChildNode(gameObject, "miningtile").gameObject.GetComponent<Text>().text =
            LauguageMgr.GetInstance().ShowText("new_miner_mining");
        UnityHelper.FindTheChildNode(gameObject, "transporttitle").gameObject.GetComponent<Text>().text =
            LauguageMgr.GetInstance().ShowText("new_miner_transport");
        UnityHelper.FindTheChildNode(gameObject, "valuetitle").gameObject.GetComponent<Text>().text =
            LauguageMgr.GetInstance().ShowText("new_miner_earning");
        UnityHelper.FindTheChildNode(gameObject, "okstr").gameObject.GetComponent<Text>().text =
            LauguageMgr.GetInstance().ShowText("bt_ok");
        // On full-screen devices the whole content is scaled by the shared full-screen factor.
        if (MergeLogic.MergeDef.GetInstance().IsFuLLScreen)
        {
            UnityHelper.FindTheChildNode(gameObject, "root").transform.localScale =
                MergeLogic.MergeDef.GetInstance().FullScreenScale;
        }

        // Taken from the model instance that SetNewRoleIndex created.
        _roleAnimator = UnityHelper.FindTheChildNode(role, "role").gameObject.GetComponent<Animator>();


        detailbg = UnityHelper.FindTheChildNode(gameObject, "detailbg");
        // Starts hidden at zero scale and grows in the sequence below.
        detailbg.localScale = Vector3.zero;
        speedprog = UnityHelper.FindTheChildNode(gameObject, "speedprog");
        miningprog = UnityHelper.FindTheChildNode(gameObject, "miningprog");
        transportprog = UnityHelper.FindTheChildNode(gameObject, "transportprog");
        valueprog = UnityHelper.FindTheChildNode(gameObject, "valueprog");


        // Timeline: the icon grows from 0.05 to 0.15 s and the detail panel from 0.65 to 0.85 s.
        // The bars start filling at 1.05, 1.15, 1.25 and 1.35 s. The OK button appears and clicks
        // unlock at 1.65 s.
        DOTween.Sequence()
            .AppendInterval(0.05f)
            .Append(iconRoot.transform.DOScale(Vector3.one, 0.1f))
            .AppendInterval(0.5f)
            .AppendCallback(() =>
            {
                Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.audio_ui_level_up_02);
            })
            .Append(detailbg.DOScale(Vector3.one, 0.2f))
            .AppendCallback(() =>
            {
                UnityHelper.FindTheChildNode(gameObject, "rootpro").gameObject.SetActive(true);
                speedprog.DOScale(Vector3.one, 0.1f);
                miningprog.DOScale(Vector3.one, 0.1f);
                transportprog.DOScale(Vector3.one, 0.1f);
                valueprog.DOScale(Vector3.one, 0.1f);
                UnityHelper.FindTheChildNode(gameObject, "lvstr").DOScale(Vector3.one, 0.1f);
            })
            .AppendInterval(0.2f)
            .AppendCallback(() => { SetProgress(4, speedprog.gameObject); })
            .AppendInterval(0.1f)
            .AppendCallback(() => { SetProgress(5, miningprog.gameObject); })
            .AppendInterval(0.1f)
            .AppendCallback(() => { SetProgress(6, transportprog.gameObject); })
            .AppendInterval(0.1f)
            .AppendCallback(() => { SetProgress(7, valueprog.gameObject); })
            .AppendInterval(0.3f)
            .AppendCallback(() =>
            {
                Transform okbt = UnityHelper.FindTheChildNode(gameObject, "okbt");
                okbt.gameObject.SetActive(true);
                okbt.transform.localScale = Vector3.zero;
                okbt.transform.DOScale(Vector3.one, 0.2f);
                Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.audio_ui_level_up_02);
                MergeLogic.MergeGlobalData.GetInstance().CanClick = true;
            })
            .Play();


        // Runs alongside the main sequence: after 0.05 s it triggers the model's show animation
        // and activates the caidai node.
        DOTween.Sequence()
            .AppendInterval(0.05f)
            .AppendCallback(() =>
            {
                _roleAnimator.SetTrigger("mergeshow1");
                UnityHelper.FindTheChildNode(gameObject, "caidai").gameObject.SetActive(true);
            })
            .Play();
        
        // The background node appears at 0.15 s, independent of the other two sequences.
        DOTween.Sequence()
            .AppendInterval(0.15f)
            .AppendCallback(() =>
            {
                UnityHelper.FindTheChildNode(gameObject, "merge_new_role_bg").gameObject.SetActive(true);
            })
            .Play();

    }

    private void Update()
    {
        RoleAnimEvent();
    }

    public override void BackMsg()
    {
        Debug.Log("BackMsg_RoleDetialLayer");
        CloseFunc(null);
    }

    private void CloseFunc(GameObject obj)
    {
        // Stays locked until the reveal sequence has ended.
        if (!MergeGlobalData.GetInstance().CanClick)
        {
            return;
        }

        Single<ABAudioManagerDepend>.m_Instance.AddSound(GameDef.Audio_UI_Button_01);
        // Closes at once without an exit animation, and CanClick is left true.
        Single<SceneProcessManager>.m_Instance.ResumeSceneCtrl();
        RemoveUIForm();
        MergeGlobalData.GetInstance().CurLayerIndex = GameUIDef.UILAYERINDEX.MAIN;

        // Only during the new-player guide, and only at step 4, does closing broadcast the next
        // guide message.
        if (!MergeGlobalData.GetInstance().IfNewPlayerGuide)
            return;

        int guidestep = MergeGlobalData.GetInstance().GetNewPlayerGuide();
        if (guidestep == 4)
        {
            Messenger.Broadcast("MSG_GUIDE_4");
        }
    }


    public void SetNewRoleIndex(int index)
    {
        // The icon root starts at half size; Start tweens it to full size.
        iconRoot = UnityHelper.FindTheChildNode(gameObject, "icon");
        iconRoot.localScale = Vector3.one * 0.5f;
        roleType = index;
        GameObject tmpLoad = ResourcesMgr.GetInstance()
            .LoadResource<GameObject>("merge_worker_preb", "RoleItem_" + index.ToString(), false, true);
        role = GameObject.Instantiate(tmpLoad);
        // Disabled so the prefab's own item script does not run on this display copy.
        role.GetComponent<MergeLogic.MergeBaseItem>().enabled = false;
        role.transform.parent = iconRoot;
        role.transform.localPosition = new Vector3(0, 400, -500);
        role.transform.localRotation = new Quaternion(0, 0, 0, 0);
        // Scale and height are set in bands: 15 and up uses 3.5, 13 to 14 uses 4, 11 to 12 uses
        // 4.2, and 6 to 10 uses 4.5. Below 6 the scale is 5 and the height of 400 is kept. For
        // example, index 12 gets scale 4.2 at height 330.
        if (index >= 15)
        {
            role.transform.localScale = Vector3.one * 3.5f;
            role.transform.localPosition = new Vector3(0, 300, -500);
        }
        else if (index >= 13)
        {
            role.transform.localScale = Vector3.one * 4f;
            role.transform.localPosition = new Vector3(0, 300, -500);
        }
        else if (index >= 11)
        {
            role.transform.localScale = Vector3.one * 4.2f;
            role.transform.localPosition = new Vector3(0, 330, -500);
        }
        else if (index >= 6)
        {
            role.transform.localScale = Vector3.one * 4.5f;
            role.transform.localPosition = new Vector3(0, 350, -500);
        }
        else
        {
            role.transform.localScale = Vector3.one * 5f;
        }

        UnityHelper.FindTheChildNode(gameObject, "lvstr").gameObject.GetComponent<Text>().text =
            "LV " + roleType;
        UnityHelper.FindTheChildNode(gameObject, "nameStr").gameObject.GetComponent<Text>().text =
            MergeLogic.MergeGlobalData.GetInstance().GetItemShowName(index, true);
    }


    private void SetProgress(int index, GameObject progress)
    {
        // Reads the property value for the current scene and this role; for example, index 5 fills
        // the mining bar.
        float tmpPer = MergeLogic.MergeGlobalData.GetInstance()
            .GetRoleProperty(MergeLogic.MergeGlobalData.GetInstance().CurSceneIndex, (GameDef.MergeItemType) roleType,
                index);
        Image curPro = UnityHelper.FindTheChildNode(progress, "cur1").gameObject.GetComponent<Image>();
        // The bar's fill tweens to that value over 0.9 s with an ease-out curve.
        curPro.DOFillAmount(tmpPer, 0.9f).SetEase(Ease.OutExpo);
    }


    private void RoleAnimEvent()
    {
        // Skips the check while the model's animator is inactive or disabled.
        if (!_roleAnimator.isActiveAndEnabled)
        {
            return;
        }
        
        AnimatorStateInfo tmpInfo = _roleAnimator.GetCurrentAnimatorStateInfo(0);
        // normalizedTime reaches 1 once the current base-layer state has played through, so the
        // triggers below are set only after a clip finishes.
        if (tmpInfo.normalizedTime < 1)
        {
            return;
        }

        // Moves the model out of these two states once they finish; other states are left to the
        // animator's own transitions.
        if (tmpInfo.IsName("idle1run"))
        {
            _roleAnimator.SetTrigger("idle1runend");
        }
        else if (tmpInfo.IsName("little_1"))
        {
            _roleAnimator.SetTrigger("little1ToIdle1");
        }
    }
}
