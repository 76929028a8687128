/*
 * Provides a minimal name-keyed state machine. States are registered once under a name.
 * ChangeState calls OnExit on the current state and OnEnter on the new one with the same
 * parameters. Update forwards the frame time to the current state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class FsmMachine
{
    public Dictionary<string, FsmState> m_StateList = new Dictionary<string, FsmState>();
    public FsmState m_CurState = null;
    public Action m_CallBack = null;

    public FsmMachine()
    {
    }
    public virtual void Init()
    {
    }
    /// <summary>
    /// A name already in use is ignored, and the new state's Init is not called.
    /// </summary>
    public virtual void Register(string pName, FsmState pState, params object[] pParas)
    {
        if (m_StateList.ContainsKey(pName))
        {
            return;
        }
        pState.Init(pParas);
        m_StateList.Add(pName, pState);
    }
    /// <summary>
    /// Unknown names are ignored and the current state stays. Changing to the current name exits
    /// and re-enters it.
    /// </summary>
    public virtual void ChangeState(string pName, params object[] pParas)
    {
        
        if (m_StateList.ContainsKey(pName))
        {
            if (m_CurState != null)
            {
                m_CurState.OnExit( pParas);
            }
            m_CurState = m_StateList[pName];
            m_CurState.OnEnter(pParas);
        }
       
        
    }
    /// <summary>
    /// Does nothing until the first successful ChangeState.
    /// </summary>
    public virtual void Update(float pDeltaTime)
    {
        if (m_CurState == null)
        {
            return;
        }
        m_CurState.Update(pDeltaTime);
    }

}

/// <summary>
/// Base state with empty hooks; subclasses override the ones they need.
/// </summary>
public class FsmState
{
    public FsmState()
    {
    }

    public virtual void Init(params object[] pParas)
    {
    }
    public virtual void OnEnter(params object[] pParas)
    {
    }
    public virtual void Update(float pDeltaTime)
    {
    }

    public virtual void OnExit(params object[] pParas)
    {
    }


}
