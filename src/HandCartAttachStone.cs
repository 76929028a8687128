using UnityEngine;

/// <summary>
/// The stone a worker or cart carries: stones holds one object per load level (1 to 3), and only
/// the one for the shown level is active. effectRoot, effectPosition and scale place the stone-hit
/// effect.
/// </summary>
public class HandCartAttachStone : MonoBehaviour
{
    public GameObject[] stones;
    public Transform effectRoot;
    public Vector3 effectPosition;
    public float scale = 1f;

    public void Show(int level)
    {
        for (int i = 0; i < stones.Length; i++)
        {
            stones[i].SetActive(i == level - 1);
        }
    }

    public void Hide()
    {
        Show(0);
    }
}
