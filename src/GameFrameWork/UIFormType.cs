// Stands in for the in-house UI framework's form kind (missing from the project).

namespace GameFrameWork
{
    public enum UIFormType
    {
        Normal,
        PopUp
    }
}
