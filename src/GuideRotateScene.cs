/*
 * Plays a looping two-frame hint: the hand and the icon each show their first sprite for one
 * second and their second sprite for half a second, forever.
 */
using UnityEngine;
using GameFrameWork;
using DG.Tweening;
using UnityEngine.UI;

public class GuideRotateScene : BaseUIForm {

    private Sequence handDotween;
    private Sequence iconDotween;
    void Awake()
    {
        this.CurrentUIType.UIForms_Type = UIFormType.PopUp;

        this.CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
    }
    void Start()
    {
        Transform handObj = UnityHelper.FindTheChildNode(gameObject, "hand");

        // SetLoops(-1) repeats without end, so the sprite reloads on every cycle.
        handDotween = DOTween.Sequence().AppendCallback(() =>
        {
            handObj.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "zoom_1");
        }).AppendInterval(1).AppendCallback(() =>
        {
            handObj.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "zoom_2");
        }).AppendInterval(0.5f).SetLoops(-1);

        Transform iconObj = UnityHelper.FindTheChildNode(gameObject, "icon");
        iconDotween = DOTween.Sequence().AppendCallback(() =>
        {
            iconObj.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "zoom_4");
        }).AppendInterval(1).AppendCallback(() =>
        {
            iconObj.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "zoom_3");
        }).AppendInterval(0.5f).SetLoops(-1);
    }
    void OnDestroy()
    {
        // Both infinite sequences are killed here, so their callbacks stop using this form's
        // images after it is destroyed.
        handDotween.Kill();
        iconDotween.Kill();
    }
}
