// Stands in for the in-house UI framework's show mode (missing from the project).

namespace GameFrameWork
{
    public enum UIFormShowMode
    {
        Normal,
        ReverseChange
    }
}
