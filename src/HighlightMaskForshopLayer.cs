/*
 * Reuses the base mask's positioning methods, but its own Awake registers a Normal rather than
 * ReverseChange show mode.
 */
using UnityEngine;
using GameFrameWork;

public class HighlightMaskForshopLayer : HighlightMaskLayer
{
    private void Awake()
    {
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
        CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Pentrate;
    }
    
}
