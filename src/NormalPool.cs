using System.Collections.Generic;

/// <summary>
/// A plain stack of spare objects: Get returns one, or null when none is left.
/// </summary>
public class NormalPool<T> where T : class
{
    Stack<T> mStack = new Stack<T>();

    public T Get()
    {
        return mStack.Count > 0 ? mStack.Pop() : null;
    }

    public void Add(T item)
    {
        mStack.Push(item);
    }
}
