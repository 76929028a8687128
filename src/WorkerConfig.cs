/*
 * Per-model tuning values that CollectWorkerBase reads for its effect scales and positions.
 */
using UnityEngine;

public class WorkerConfig : MonoBehaviour {
    public float runEffectScale = 1.0f;

    public float BornEffectScale;
    public Vector3 pos;

    public float CancelEffectScale;

    public Vector3 workEffectPos;
}
