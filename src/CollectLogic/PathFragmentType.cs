namespace CollectLogic
{
    /// <summary>
    /// Kind of a path leg. Normal is a plain level leg (the path nodes no code names).
    /// </summary>
    public enum PathFragmentType
    {
        Normal = 0,
        MoveUp,
        MoveDown,
        MoveEnd,
        PigFirst,
        PigLast,
        PigFirstBack,
        NormalFirstBack,
        HandCartOffGo,
        HandCartOffBack,
        PigPause,
    }
}
