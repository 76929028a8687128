/*
 * A UI form that only marks itself as Normal in Awake.
 */
using GameFrameWork;
using UnityEngine;

public class MergeLayer : BaseUIForm
{
    void Awake()
    {
        CurrentUIType.UIForms_Type = UIFormType.Normal;
    }

    void Start()
    {
    }

    void Update()
    {

    }
}
