using System.Collections.Generic;

/// <summary>
/// Keeps returned objects for reuse; Get gives null when the pool is empty.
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
