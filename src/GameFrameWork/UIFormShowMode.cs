namespace GameFrameWork
{
    /// <summary>
    /// The show mode a form names in its UIType.
    /// </summary>
    public enum UIFormShowMode
    {
        Normal,
        ReverseChange
    }
}
