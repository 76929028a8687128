using System.Collections.Generic;

/// <summary>
/// Ticks all its events every Run, in the order added, and drops each one whose Run returns true.
/// An event added during Run is ticked in the same pass.
/// </summary>
public class NormalEventContainer
{
    List<NormalEventBase> mList = new List<NormalEventBase>();

    public void Add(NormalEventBase e)
    {
        mList.Add(e);
    }

    public void Run(float dt)
    {
        for (int i = 0; i < mList.Count; ++i)
        {
            if (mList[i].Run(dt))
            {
                mList.RemoveAt(i);
                i--;
            }
        }
    }
}
