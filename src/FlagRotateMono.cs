/*
 * Swings this object's local X rotation from BeginAngle toward EndAngle over Duration using a
 * timer, rewriting X each frame while Y and Z keep their values.
 */
using UnityEngine;

public class FlagRotateMono : MonoBehaviour {
    public float BeginAngle;
    public float EndAngle;
    public float Duration;
    public clTimerBetweenValue lerp;
    void Awake()
    {
        lerp = new clTimerBetweenValue(Duration, BeginAngle, EndAngle, true);
        Vector3 euler = transform.localEulerAngles;
        euler.x = BeginAngle;
        transform.localEulerAngles = euler;
    }

    void Update()
    {
        float value = lerp.fRun(Time.deltaTime);
        Vector3 euler = transform.localEulerAngles;
        euler.x = value;
        transform.localEulerAngles = euler;
    }
}
