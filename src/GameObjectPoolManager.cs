/*
 * Keeps reusable objects in per-key stacks. ObjectPool<T> hands back a stored object, running an
 * optional reset action on it, or makes a new one through an optional factory.
 * GameObjectPoolManager is a lazily created singleton that maps string keys to GameObject pools.
 * Callers must call NewPool before GetPool, because GetPool throws for an unknown key. DestroyPool
 * destroys the idle objects and drops the key.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ObjectPool<T> where T: class
{

    Action<T> mReset;
    Func<T> mNew;
    Stack<T> stack;
    public ObjectPool(Func<T> mNew=null,Action<T> mReset=null)
    {
        this.mNew = mNew;
        this.mReset = mReset;
        stack = new Stack<T>();
    }
    /// <summary>
    /// Objects come back last-in first-out. mReset runs only on reused objects, never on ones made
    /// by the factory. With an empty stack and no factory, the result is null.
    /// </summary>
    public T New()
    {
        if (stack.Count==0)
        {
            if (mNew!=null)
            {
                return mNew();
            }
            else
            {
                return null;
            }
        }
        T t = stack.Pop();
        if (mReset != null)
            mReset(t);
        return t;
    }
    /// <summary>
    /// The object is only pushed here; any reset happens later, when New pops it.
    /// </summary>
    public void Store(T t)
    {
        stack.Push(t);
    }
    public void Clear()
    {
        stack.Clear();
    }
    /// <summary>
    /// Returns the live stack rather than a copy, so DestroyPool's Clear empties the pool itself.
    /// </summary>
    public Stack<T> GetAllObject()
    {
        return stack;
    }

}
public class GameObjectPoolManager
{

    private static GameObjectPoolManager _Instance = null;
    // 对象池字典
    private Dictionary<string, ObjectPool<GameObject>> poolDic = null;

    // 构造函数
    private GameObjectPoolManager()
    {

        this.poolDic =  new Dictionary<string,ObjectPool<GameObject>>();
    }
    /// <summary>
    /// The instance is created on the first call and shared by every later caller.
    /// </summary>
    public static GameObjectPoolManager GetInstance()
    {
        if (_Instance == null)
        {
            _Instance = new GameObjectPoolManager();
        }

        return _Instance;
    }

    public void NewPool(string poolKey, Func<GameObject> mNew = null, Action<GameObject> mReset = null)
    {
        // If the key already exists the call does nothing, so the pool keeps its first factory and
        // reset action.
        if (!poolDic.ContainsKey(poolKey))
        {
            poolDic.Add(poolKey, new ObjectPool<GameObject>(mNew, mReset));
        }
    }

    public ObjectPool<GameObject> GetPool(string poolKey)
    {
        if (poolDic.ContainsKey(poolKey))
        {
            return poolDic[poolKey];
        }

        throw new Exception("GetPool  null");
    }

    public void DestroyPool( string poolKey)
    {
        
        if (poolDic.ContainsKey(poolKey))
        {
            // Only idle objects stored in the pool are destroyed; objects currently handed out by
            // New are untouched.
            Stack<GameObject> stack = poolDic[poolKey].GetAllObject();
            foreach (GameObject gobj in stack)
            {
                UnityEngine.Object.Destroy(gobj);
                
            }
            stack.Clear();
            poolDic.Remove(poolKey);
        }
    }
}
