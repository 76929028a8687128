/*
 * Loads Unity AssetBundles together with every dependency the build manifest lists, and keeps one
 * reference-counted AssetbBundleDependPacket per bundle in a map keyed by "single/" or "multi/"
 * plus the bundle name. Each load adds one count to the bundle and one to each of its
 * dependencies. Each release takes one count from that same set, then unloads and removes any
 * entry whose count has reached zero, unless that entry is locked. The manifest is read once, when
 * GetInstance first builds the single instance. A bundle must be loaded before GetResource can
 * return its assets.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameFrameWork
{
    public class ABManagerDepend
    {
        /// <summary>
        /// Bundle files, including the manifest bundle, are read from Application.dataPath followed
        /// by "!assets/" and the key path. For example, bundle "ui" is read from
        /// ".../!assets/single/ui".
        /// </summary>
        private static readonly string PathURL = Application.dataPath + "!assets/";
        private string filepath = "jar:file://" + Application.persistentDataPath + "/";
        private static readonly string MulAssetBundleRootPath = "multi/";
        private static readonly string SingleAssetBundleRootPath = "single/";
    
        Dictionary<string, AssetbBundleDependPacket> mABDictionary;
        /// <summary>
        /// GetAllDependencies on the manifest returns direct and indirect dependencies together, so
        /// the load and release methods walk one flat list.
        /// </summary>
        AssetBundleManifest manifest;

        private ABManagerDepend()
        {
            mABDictionary = new Dictionary<string, AssetbBundleDependPacket>();

            //Manifests
            AssetBundle ab = AssetBundle.LoadFromFile(PathURL + @"StreamingAssets");
            // If the manifest bundle can't be read, LoadFromFile returns null and this line
            // throws, so the first GetInstance call fails.
            manifest = ab.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
        }

        //---卸载所有镜像
        public void DeleteAllMirror()
        {
            // Each packet loses one count, and those that reach zero unlocked unload with
            // Unload(false), keeping objects already taken from them. The map is emptied whatever
            // these calls return.
            foreach( KeyValuePair<string, AssetbBundleDependPacket> item in mABDictionary)
            {
                item.Value.Realease(false);
            }
            mABDictionary.Clear();
        }

        private static ABManagerDepend abInstance = null;
        public static ABManagerDepend GetInstance()
        {
            if (abInstance == null)
                abInstance = new ABManagerDepend();
            return abInstance;
        }

        //获取已加载的AssetBundle个数
        public int AssetBundleNum()
        {
            return mABDictionary.Count;
        }
    
        public string LoadAssetBundle(string path, bool isMulAssetbundle = false,bool isLock = false)
        {
            // Example: path "ui" gives the key "single/ui", or "multi/ui" when isMulAssetbundle is
            // true. The returned key is what the KeyPath methods and the two-argument GetResource
            // take.
            string strKeyPath = (isMulAssetbundle ? MulAssetBundleRootPath : SingleAssetBundleRootPath) + path;
            if (mABDictionary.ContainsKey(strKeyPath))
            {
               // A hit counts the bundle and each dependency again, as a first load does, since
               // every release drops one from each.
               foreach (var strDepend in manifest.GetAllDependencies(strKeyPath))
               {
                   _LoadAssetBundleWithKeyPath(strDepend, isLock);
               }
               mABDictionary[strKeyPath].AddRefCount();
               return strKeyPath;
            }

            //--加载依赖信息
            string[] dependences = manifest.GetAllDependencies(strKeyPath);
            foreach (var strDepend in dependences)
            {
                _LoadAssetBundleWithKeyPath(strDepend,isLock);
            }

            _LoadAssetBundleWithKeyPath(strKeyPath,isLock);

            // The key is returned even when the bundle file failed to load. GetResource then finds
            // no entry and returns null.
            return strKeyPath;
        }

        /// <summary>
        /// A packet holds a single flag, so locking a bundle also locks any loaded dependency it
        /// shares with another bundle, for that bundle too.
        /// </summary>
        public void SetLock(string keyPath, bool isLock)
        {
            if (mABDictionary.ContainsKey(keyPath))
            {
                string[] dependences = manifest.GetAllDependencies(keyPath);
                foreach (var strDepend in dependences)
                {
                    if (mABDictionary.ContainsKey(strDepend))
                    {
                        mABDictionary[strDepend].SetLock(isLock);
                    }
                }

                mABDictionary[keyPath].SetLock(isLock);

            }
        }

        public void LoadAssetBundleWithKeyPath(string keyPath, bool isLock = false)
        {
            if (mABDictionary.ContainsKey(keyPath))
            {
                foreach (var strDepend in manifest.GetAllDependencies(keyPath))
                {
                    _LoadAssetBundleWithKeyPath(strDepend, isLock);
                }
                mABDictionary[keyPath].AddRefCount();
                return;
            }
            string[] dependences = manifest.GetAllDependencies(keyPath);
            foreach (var strDepend in dependences)
            {
                _LoadAssetBundleWithKeyPath(strDepend, isLock);
            }
            _LoadAssetBundleWithKeyPath(keyPath, isLock);
        }

        /// <summary>
        /// Adds one count to an entry that is already present, or reads the file and creates a
        /// packet whose count starts at 1. A failed read is only logged, so a later release finds
        /// no entry under that name.
        /// </summary>
        private void _LoadAssetBundleWithKeyPath(string keyPath, bool isLock = false)
        {
            if (mABDictionary.ContainsKey(keyPath))
            {
                mABDictionary[keyPath].AddRefCount();
                return;
            }

            //--不是依赖关系，则是新的AsserBundle
            string path_AssetBundle = PathURL + keyPath;
            AssetBundle ab = AssetBundle.LoadFromFile(path_AssetBundle);
            if (ab == null) 
            {
                Debug.Log("Load " + keyPath + "(AssetBundle) Failed");
                return;
            }

            AssetbBundleDependPacket abp = new AssetbBundleDependPacket(keyPath, ab);
            // The lock is set only when the packet is created; a hit on an existing entry leaves
            // its lock as it was.
            abp.SetLock(isLock);
            mABDictionary.Add(keyPath, abp);
        }

        public T GetResource<T>(string AssetBundleName, string ResourceName, bool isMul) where T : UnityEngine.Object
        {
            string keyPath = (isMul ? MulAssetBundleRootPath : SingleAssetBundleRootPath) + AssetBundleName;

            if (mABDictionary.ContainsKey(keyPath))
            {
                return mABDictionary[keyPath].GetResource<T>(ResourceName);
            }
            return null;
        }

        public T GetResource<T>(string keyPath, string ResourceName) where T :UnityEngine.Object
        {
            if (mABDictionary.ContainsKey(keyPath))
            {
                return mABDictionary[keyPath].GetResource<T>(ResourceName);
            }
            return null;
        }


        /// <summary>
        /// Example: A and B both depend on C. Loading A then B leaves C at 2 and A and B at 1.
        /// Releasing A drops C to 1 and A to 0, so A is unloaded and removed and true is returned,
        /// while C stays loaded for B.
        /// </summary>
        public bool Realease(string AssetBundleName,bool isMul, bool isRealeaseInstance = true)
        {
            string keyPath = (isMul ? MulAssetBundleRootPath : SingleAssetBundleRootPath) + AssetBundleName;
            //--判断是否包含----引用计数
            if (mABDictionary.ContainsKey(keyPath))
            {
                string[] dependences = manifest.GetAllDependencies(keyPath);
                for (int i = 0; i < dependences.Length; i++)
                {
                    if (mABDictionary.ContainsKey(dependences[i]))
                    {
                        // A locked dependency still loses a count but returns false, so it stays
                        // in the map.
                        if (true == mABDictionary[dependences[i]].Realease(isRealeaseInstance))
                        {
                            mABDictionary.Remove(dependences[i]);
                        }
                    }
                }

                // The return value tells only whether the named bundle itself was removed; it says
                // nothing about its dependencies.
                if (true == mABDictionary[keyPath].Realease(isRealeaseInstance))
                {
                    mABDictionary.Remove(keyPath);
                    return true;
                }
                return false;
            }
            return false;
        }

        public bool RealeaseByKeyPath(string keyPath, bool isRealeaseInstance = true)
        {
            //--判断是否包含----引用计数
            if (mABDictionary.ContainsKey(keyPath))
            {
                string[] dependences = manifest.GetAllDependencies(keyPath);
                for (int i = 0; i < dependences.Length; i++)
                {
                    // The list already holds nested dependencies, so each is released once here
                    // and not through its own dependencies again.
                    if (mABDictionary.ContainsKey(dependences[i]) && true == mABDictionary[dependences[i]].Realease(isRealeaseInstance))
                    {
                        mABDictionary.Remove(dependences[i]);
                    }
                }

                if (true == mABDictionary[keyPath].Realease(isRealeaseInstance))
                {
                    mABDictionary.Remove(keyPath);
                    return true;
                }
                return false;
            }
            return false;
        }

        public void ForceRealease(string AssetBundleName,bool isMul, bool isRealeaseInstance = true)
        {
            string keyPath = (isMul ? MulAssetBundleRootPath : SingleAssetBundleRootPath) + AssetBundleName;
            // Unlocks first so that this one release can unload entries whose count drops to zero
            // or below. Each entry still loses only one count.
            SetLock(keyPath, false);
            Realease(AssetBundleName, isMul, isRealeaseInstance);
        }

        public void ForceRealeaseByKeyPath(string keyPath, bool isRealeaseInstance = true)
        {
            SetLock(keyPath, false);
            RealeaseByKeyPath(keyPath,isRealeaseInstance);
        }
    }
}
