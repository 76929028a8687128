/*
 * A popup UI form with a miner scroll view, closed by its close button or by the back action; both
 * paths play the button sound, then remove the form.
 */
using GameFrameWork;
using UnityEngine;
using UnityEngine.UI;
using GameProject;

public class MinerListLayer : BaseUIForm
{
    ScrollContent _MinerScroll;

    void Awake()
    {
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
        CurrentUIType.UI_IsCanBack = true;
    }

    void Start()
    {
        // On full-screen devices, the 'root' child takes the shared full-screen scale.
        if (MergeLogic.MergeDef.GetInstance().IsFuLLScreen)
        {
            UnityHelper.FindTheChildNode(gameObject, "root").transform.localScale = MergeLogic.MergeDef.GetInstance().FullScreenScale;
        }
        RigisterButtonObjectEvent("closebt", CloseFunc);
        _MinerScroll = UnityHelper.FindTheChildNode(gameObject, "minerscroll").gameObject.GetComponent<ScrollContent>();
        Invoke("DelayScroll", 0.3f);
    }

    void DelayScroll()
    {
    }

    void Update() { }

    /// <summary>
    /// The back action reuses CloseFunc with a null object, so it behaves the same as tapping the
    /// close button.
    /// </summary>
    public override void BackMsg()
    {
        Debug.Log("BackMsg_MinerListLayer");
        CloseFunc(null);
    }

    void CloseFunc(GameObject obj)
    {
        ABAudioManagerDepend.GetInstance().AddSound(GameDef.Audio_UI_Button_01);
        DelayClose();
    }

    void DelayClose()
    {
        RemoveUIForm();
    }
}
