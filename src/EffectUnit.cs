using UnityEngine;

/// <summary>
/// Marks the root of a particle effect object.
/// </summary>
public class EffectUnit : MonoBehaviour
{
}
