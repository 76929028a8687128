using UnityEngine;
using GameFrameWork;

public class HighlightMaskForshopLayer : HighlightMaskLayer
{
    private void Awake()
    {
        // Same as the base layer, but with show mode Normal instead of ReverseChange.
        base.CurrentUIType.UIForms_Type = UIFormType.PopUp;
        base.CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
        base.CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Pentrate;
    }
    
}
