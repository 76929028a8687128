/*
 * Component that only stores a scale value for a tree object.
 */
using UnityEngine;
/// <summary>
/// 树的缩放挂载
/// </summary>
public class TreeAttachScale : MonoBehaviour
{
    public float mScale;

    void Start()
    {

    }

    void Update()
    {

    }
}
