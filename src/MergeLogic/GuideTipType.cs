namespace MergeLogic
{
    /// <summary>
    /// Guide tip kinds passed to MergePlay.CreatGuideTip as ints; not saved.
    /// </summary>
    public enum GuideTipType
    {
        TIP_GAMECLICK,
        TIP_GAMEMERGE,
        TIP_GAMEWORK,
        TIP_GAMEWORKBACK,
        TIP_GAMECLIC2,
        TIP_GAMEFIXSCENE,
        TIP_GOTOSHOP,
        TIP_GAMESHOPCLICK,
        TIP_GAMEBONUS,
        TIP_GAMEBONUSCLICK,
        TIP_REMOVE,
    }
}
