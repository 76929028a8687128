// Stands in for the project's effect marker component (missing from the project).
using UnityEngine;

public class EffectUnit : MonoBehaviour
{
}
