/*
 * Shows a popup with one localized tip text, scaled up on full-screen devices.
 */
using UnityEngine;
using GameFrameWork;
using UnityEngine.UI;

public class GuidecoinTip : BaseUIForm {
	void Awake()
	{
		this.CurrentUIType.UIForms_Type = UIFormType.PopUp;

		this.CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
	}
	void Start()
	{
        if (MergeLogic.MergeDef.GetInstance().IsFuLLScreen)
        {
            this.transform.localScale = MergeLogic.MergeDef.GetInstance().FullScreenScale;
        }
		GameObject tipObj = UnityHelper.FindTheChildNode (gameObject, "tip_str_1").gameObject;
		tipObj.GetComponent<Text> ().text = LauguageMgr.GetInstance ().ShowText ("guide_tip_4");
	}
}
