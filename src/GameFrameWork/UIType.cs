namespace GameFrameWork
{
    /// <summary>
    /// A form's settings, set in its Awake: kind, show mode, mask type, and whether UIManager sends it the back key.
    /// </summary>
    public class UIType
    {
        public UIFormType UIForms_Type = UIFormType.Normal;
        public UIFormShowMode UIForms_ShowMode = UIFormShowMode.Normal;
        public UIFormLucenyType UIForm_LucencyType = UIFormLucenyType.Pentrate;
        public bool UI_IsCanBack = false;
    }
}
