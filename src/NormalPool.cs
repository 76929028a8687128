// Stands in for the project's object pool (missing from the project).
using System.Collections.Generic;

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
