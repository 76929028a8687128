namespace CollectLogic.Fsm
{
    /// <summary>
    /// Ids of the worker states, only compared with each other (WorkerStateBase.IsTypeOf).
    /// </summary>
    public enum WorkerState
    {
        eWorkerReady,
        eWorkerFoward,
        eWorkerMake,
        eWorkerBack,
        eHandCartWorkerReady,
        eHandCartWorkerFoward,
        eHandCartWorkerMake,
        eHandCartWorkerBack,
        eHandCartWorkerOn,
        eHandCartWorkerOff,
        eHandCartWorkerOffBack,
        ePigCartHumanReady,
        ePigCartHumanForward,
        ePigCartHumanMake,
        ePigCartHumanBack,
        ePigCartToolReady,
        ePigCartToolForward,
    }
}
