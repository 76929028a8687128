/*
 * Loops a swipe hint: the hand swaps sprites, slides 400 units right over one second, then jumps
 * back to where it started.
 */
using UnityEngine;
using GameFrameWork;
using DG.Tweening;
using UnityEngine.UI;

public class GuideSwipeScene : BaseUIForm {

    private Sequence handDotween;
	void Awake()
	{
		this.CurrentUIType.UIForms_Type = UIFormType.PopUp;

		this.CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
	}
	void Start()
	{
        Transform handObj = UnityHelper.FindTheChildNode(gameObject, "hand");
        // Keeps the starting position so every loop resets to the same place.
        Vector3 pos = handObj.localPosition;
        handDotween = DOTween.Sequence().AppendCallback(() =>
        {
            handObj.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_2");
        }).AppendInterval(1).AppendCallback(() =>
        {
            handObj.GetComponent<Image>().sprite = ResourcesMgr.GetInstance().LoadSpResource("merge_ui_tex", "game_mergetex_1", "click_1");
        }).AppendInterval(0.5f).Append(handObj.transform.DOLocalMoveX(pos.x+400,1)).AppendCallback(()=>
        {
            handObj.transform.localPosition = pos;
        }).SetLoops(-1);
       
	}
    void OnDestroy()
    {
        // Stops the endless sequence once the form is destroyed.
        handDotween.Kill();
    }
}
