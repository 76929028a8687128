/*
 * Highlights a button by moving and resizing the child named maskImage, either instantly or
 * tweened with DOTween, while SetBgSize shifts the form's own top-right edge.
 */
using UnityEngine;
using GameFrameWork;
using DG.Tweening;

/// <summary>
/// 高亮需要点击的按钮
/// </summary>
public class HighlightMaskLayer : BaseUIForm
{
    private void Awake()
    {
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
        CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Pentrate;
    }
    public void SetPosAndSize(Vector2 pos, Vector2 size)
    {
        RectTransform tr = (RectTransform)UnityHelper.FindTheChildNode(gameObject, "maskImage").transform;
        tr.sizeDelta = size;

        // Keeps the existing z so only the 2D placement changes.
        tr.localPosition = new Vector3(pos.x, pos.y, tr.localPosition.z);
    }

    public void SetPosAndSizeActionTo(Vector2 pos, Vector2 size, float time)
    {
        RectTransform tr = (RectTransform)UnityHelper.FindTheChildNode(gameObject, "maskImage").transform;
        tr.DOSizeDelta(size, time);
        // The size and move tweens start together and share one duration.
        tr.DOLocalMove(new Vector3(pos.x, pos.y, tr.localPosition.z), time);
    }

    public void SetBgSize(Vector2 size)
    {
        RectTransform tr = (RectTransform)gameObject.transform;
        // Negating y means a positive size.y pulls the top edge down, e.g. (0,100) lowers it 100
        // units.
        tr.offsetMax = new Vector2(size.x, -size.y);
    }
}
