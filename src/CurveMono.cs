using UnityEngine;

/// <summary>
/// Holds a curve as data on its scene node: curve lists the values at evenly spaced normalised
/// times from 0 to 1 (at least two), read piecewise-linearly.
/// </summary>
public class CurveMono : MonoBehaviour
{
    public float[] curve;

    public float GetCurveValueByNormalizeTime(float t)
    {
        float pos = Mathf.Clamp(t, 0f, 1f) * (curve.Length - 1);
        int i = pos < curve.Length - 1 ? (int)pos : curve.Length - 2;
        return Mathf.Lerp(curve[i], curve[i + 1], pos - i);
    }
}
