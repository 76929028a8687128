/*
 * Works the same as the base circle mask, but is registered with the Normal show mode instead of
 * ReverseChange.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GameFrameWork;
using MergeLogic;

//主界面遮罩，需要与气泡进阶方便
public class CircleMaskForShop : CircleMask {
    void Awake()
    {
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;

        CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Pentrate;
    }
}
