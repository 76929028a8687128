// Stands in for the in-house UI framework's mask type (missing from the project).

namespace GameFrameWork
{
    public enum UIFormLucenyType
    {
        Pentrate
    }
}
