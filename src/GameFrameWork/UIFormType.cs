namespace GameFrameWork
{
    /// <summary>
    /// The kind a form names in its UIType: a normal screen or a popup.
    /// </summary>
    public enum UIFormType
    {
        Normal,
        PopUp
    }
}
