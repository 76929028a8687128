using UnityEngine;

/// <summary>
/// Marks an effect prefab; the scripts use no members of it.
/// </summary>
public class EffectUnit : MonoBehaviour
{
}
