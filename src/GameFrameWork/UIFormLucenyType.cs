namespace GameFrameWork
{
    /// <summary>
    /// The mask type a form names in its UIType.
    /// </summary>
    public enum UIFormLucenyType
    {
        Pentrate
    }
}
