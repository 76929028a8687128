/*
 * Holds stateless helpers that other game code calls directly: colours built from 0–255 channels,
 * integer dice rolls, yaw and angle maths for movement on the ground plane, and shortcuts for
 * editing transforms and reading animator clips. The yaw helper is shared by the signed-turn and
 * facing methods, so both measure the same way. Transform setters each read a vector, change one
 * component and write it back, leaving the other components as they were.
 */
using System;
using UnityEngine;

/// <summary>
/// Small helpers and extension methods: colours, random rolls, XZ angles and transform shortcuts.
/// Angles are in degrees; a yaw is measured from +Z toward +X, as Unity's euler y.
/// </summary>
public static class Extension
{
    public static Color CreateColorByInt(int r, int g, int b)
    {
        return new Color(r / 255f, g / 255f, b / 255f, 1f);
    }

    public static bool RandomPercentResult(int percent)
    {
        // Random.Range with ints excludes the upper bound, so the roll is 0..99: a percent of 0
        // never succeeds and 100 always does.
        return UnityEngine.Random.Range(0, 100) < percent;
    }

    /// <summary>
    /// True with probability value / total.
    /// </summary>
    public static bool RandomResultWithSingleInt(int value, int total)
    {
        return UnityEngine.Random.Range(0, total) < value;
    }

    /// <summary>
    /// Picks an index by weight and returns it 1-based.
    /// </summary>
    public static int RandomMultiItem(params int[] weights)
    {
        int total = 0;
        foreach (int w in weights)
        {
            total += w;
        }
        // Each weight claims a slice of [0, total); e.g. weights 3 and 1 with a roll of 3 leave 0
        // after the first subtraction, then -1, which returns 2.
        int roll = UnityEngine.Random.Range(0, total);
        for (int i = 0; i < weights.Length; i++)
        {
            roll -= weights[i];
            if (roll < 0)
            {
                return i + 1;
            }
        }
        // Reached only if no slice caught the roll, such as when every weight is zero.
        return weights.Length;
    }

    static float Yaw(Vector3 dir)
    {
        // Atan2(x, z) gives 0 for +Z and 90 for +X; the y component plays no part.
        return (float)(Math.Atan2(dir.x, dir.z) * 180 / Math.PI);
    }

    /// <summary>
    /// Signed turn in the XZ plane from a to b, in -180..180.
    /// </summary>
    public static float GetIncludedAngleInXZ(Vector3 a, Vector3 b)
    {
        // The raw difference can be up to ±360 and is wrapped into range; e.g. yaws of 170 and
        // -170 give -340, which becomes 20.
        float angle = Yaw(b) - Yaw(a);
        if (angle > 180)
        {
            angle -= 360;
        }
        else if (angle < -180)
        {
            angle += 360;
        }
        return angle;
    }

    public static float GetIncludedAngle(this Vector3 a, Vector3 b)
    {
        float cos = (a.x * b.x + a.y * b.y + a.z * b.z) / (a.magnitude * b.magnitude);
        // Clamping keeps rounding error from pushing the cosine past ±1, where Acos has no real
        // result; the result is unsigned, 0 to 180.
        return (float)(Math.Acos(Mathf.Clamp(cos, -1f, 1f)) * 180 / Math.PI);
    }

    public static void SetAlpha(this SpriteRenderer sr, float alpha)
    {
        Color color = sr.color;
        color.a = alpha;
        sr.color = color;
    }

    public static Transform ExtFindChild(this GameObject go, string path)
    {
        return go.transform.Find(path);
    }

    public static Transform ExtFindChild(this Transform tf, string path)
    {
        return tf.Find(path);
    }

    public static void SetLocalScale(this GameObject go, float scale)
    {
        go.transform.localScale = new Vector3(scale, scale, scale);
    }

    public static void SetParent(this GameObject child, GameObject parent, bool worldPositionStays = true)
    {
        child.transform.SetParent(parent.transform, worldPositionStays);
    }

    public static void SetParent(this GameObject child, Transform parent)
    {
        child.transform.SetParent(parent);
    }

    public static void SetLocalPosY(this GameObject go, float y)
    {
        Vector3 pos = go.transform.localPosition;
        pos.y = y;
        go.transform.localPosition = pos;
    }

    public static void SetPosY(this GameObject go, float y)
    {
        Vector3 pos = go.transform.position;
        pos.y = y;
        go.transform.position = pos;
    }

    public static void SetLocalRotateX(this GameObject go, float angle)
    {
        Vector3 euler = go.transform.localEulerAngles;
        euler.x = angle;
        go.transform.localEulerAngles = euler;
    }

    public static void SetLocalRotateY(this GameObject go, float angle)
    {
        Vector3 euler = go.transform.localEulerAngles;
        euler.y = angle;
        go.transform.localEulerAngles = euler;
    }

    /// <summary>
    /// Turns the object about Y so it faces the point in the XZ plane.
    /// </summary>
    public static void TurnDirectionByPoint(this GameObject go, Vector3 point)
    {
        // Height difference to the point is ignored, because the yaw reads only x and z.
        go.TurnDirectionByDir(point - go.transform.position);
    }

    public static void TurnDirectionByDir(this GameObject go, Vector3 dir)
    {
        // Only the world y euler changes, so any existing pitch or roll is kept.
        Vector3 euler = go.transform.eulerAngles;
        euler.y = Yaw(dir);
        go.transform.eulerAngles = euler;
    }

    public static float GetClipLength(this Animator animator, string clipName)
    {
        // Returns the first clip with that name, or 0 when none matches.
        foreach (AnimationClip clip in animator.runtimeAnimatorController.animationClips)
        {
            if (clip.name == clipName)
            {
                return clip.length;
            }
        }
        return 0;
    }
}
