// Stands in for the in-house UI framework's form settings (missing from the project).

namespace GameFrameWork
{
    public class UIType
    {
        public UIFormType UIForms_Type = UIFormType.Normal;
        public UIFormShowMode UIForms_ShowMode = UIFormShowMode.Normal;
        public UIFormLucenyType UIForm_LucencyType = UIFormLucenyType.Pentrate;
        public bool UI_IsCanBack = false;
    }
}
