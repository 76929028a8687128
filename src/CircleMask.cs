/*
 * Shows a pop-up mask whose child "circle" image draws through a material with _Center and _Silder
 * properties. The methods either set those properties directly or tween them with DOTween, killing
 * earlier tweens on the material first so that two animations do not overlap.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using GameFrameWork;
using MergeLogic;

public class CircleMask : BaseUIForm {

	// Use this for initialization
	void Start () {

    }

    void Awake()
    {
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;

        CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Pentrate;
    }

    // Update is called once per frame
    void Update () {
		
	}

    //设置圆形位置点
    public void SetPosAndSize(Vector2 pos, float radius, bool stopAnim = false) {
        Image mImage = UnityHelper.FindTheChildNode(gameObject, "circle").GetComponent<Image>();
        // The optional kill stops a running tween from overwriting the values set below.
        if (stopAnim) {
            DOTween.Kill(mImage.material);
        }
        mImage.material.SetVector("_Center", new Vector4(pos.x,pos.y,0,0));
        mImage.material.SetFloat("_Silder", radius);
    }

    public void SetPosAndSizeAnim(Vector2 posSt, float radiusST, Vector2 posEnd, float radiusEnd, float time = 0.5f) {
        Image mImage = UnityHelper.FindTheChildNode(gameObject, "circle").GetComponent<Image>();
        mImage.material.SetVector("_Center", new Vector4(posSt.x, posSt.y, 0, 0));
        mImage.material.SetFloat("_Silder", radiusST);

        // The start values are applied first; then older tweens on the material are killed, and
        // both properties tween over time seconds.
        DOTween.Kill(mImage.material);
        mImage.material.DOVector(new Vector4(posEnd.x, posEnd.y, 0, 0), "_Center", time);
        mImage.material.DOFloat(radiusEnd, "_Silder", time);
    }

    /// <summary>
    /// Tweens from whatever values the material currently holds.
    /// </summary>
    public void SetPosAndSizeAnimTo(Vector2  posEnd, float radiusEnd, float time = 0.5f) {
        Image mImage = UnityHelper.FindTheChildNode(gameObject, "circle").GetComponent<Image>();
        DOTween.Kill(mImage.material);
        mImage.material.DOVector(new Vector4(posEnd.x, posEnd.y, 0, 0), "_Center", time);
        mImage.material.DOFloat(radiusEnd, "_Silder", time);
    }

    //设置背景大小
    public void SetBgSize(Vector2 size)
    {
        RectTransform tr = (RectTransform)gameObject.transform;
        // A negative offsetMax insets the top-right corner by size; for example, (100, 50) pulls
        // it 100 to the left and 50 down.
        tr.offsetMax = new Vector2(-size.x, -size.y);
    }
}
