/*
 * Wraps one loaded AssetBundle. The constructor loads every asset in the bundle into a name-keyed
 * map, and lookups then read from that map, not from the bundle. A reference count starting at 1
 * and a lock flag decide when Realease unloads the bundle; ABManagerDepend adjusts both.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameFrameWork
{
    //-----代表一个Asset Bundle镜像及其加载的资源
    public class AssetbBundleDependPacket
    {
        bool isLock;
        string mName;
        AssetBundle mAssetBundle;
        Dictionary<string, UnityEngine.Object> mResourcesList;
        int refCount;

        //--初始化时refCount设为1
        public AssetbBundleDependPacket(string name, AssetBundle assetBunlde)
        {
            isLock = false;
            refCount = 1;
            mName = name;
            mAssetBundle = assetBunlde;
            mResourcesList = new Dictionary<string, UnityEngine.Object>();

            // All assets are loaded as soon as the packet is built, so GetResource never touches
            // the bundle itself.
            UnityEngine.Object[] assets = mAssetBundle.LoadAllAssets();
            for (int i = 0; i < assets.Length; ++i)
            {

                // A duplicate name is kept as name+"sp", for example a texture and a sprite both
                // called "icon"; a third of that name takes the "sp" key in place of the second.
                if (mResourcesList.ContainsKey(assets[i].name))
                {
                    Debug.Log(assets[i].name + "sp");
                    mResourcesList[assets[i].name+"sp"] = assets[i];
                }
                else
                {
                    mResourcesList.Add(assets[i].name, assets[i]);
                }
            }
        }

        public void SetLock(bool _IsLock)
        {
            isLock = _IsLock;
        }

        public void AddRefCount(int count = 1)
        {
            refCount += count;
        }

        //--如果引用计数为0时，unloaded所有Asset Bundle信息，并且UnLoad（isRealeaseInstance）
        public bool Realease(bool isRealeaseInstance = true)
        {
            // The count drops before the lock is checked, so a locked packet can go to zero or
            // below. Once it is unlocked, its next release unloads it.
            refCount--;

            if (isLock)
                return false;

            if (refCount <= 0)
            {
                // Unity's Unload(true) also destroys the objects already loaded from the bundle;
                // Unload(false) leaves them alive.
                mAssetBundle.Unload(isRealeaseInstance);
                return true;
            }
            return false;
        }

        public T GetResource<T>(string ObjectName) where T : UnityEngine.Object
        {
            if (mResourcesList.ContainsKey(ObjectName))
            {
                // The as cast gives null when the stored asset is of another type. For example,
                // asking for a Sprite under a key that holds a Texture2D returns null.
                return mResourcesList[ObjectName] as T;
            }

            return null;
        }

    }
}
