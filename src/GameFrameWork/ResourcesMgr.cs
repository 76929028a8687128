/*
 * Gives callers one place to fetch assets by bundle name and asset name. Plain assets come from
 * bundles already loaded through ABManagerDepend, using the same single/multi key rule. Sprites
 * are either looked up in such a bundle or requested from TextureSheetManage by an "Arts/..."
 * atlas path, depending on ifUseRes.
 */
using UnityEngine;
using System.Collections;
using System;

namespace GameFrameWork
{
    public class ResourcesMgr 
    {
        private static ResourcesMgr _Instance;

        private Hashtable cacheTable;

        private ResourcesMgr() {
            cacheTable = new Hashtable();

        }

        public static ResourcesMgr GetInstance()
        {
            if (_Instance == null)
            {
                _Instance = new ResourcesMgr();
            }
            return _Instance;
        }

        /// <summary>
        /// 加载aB内资源
        /// filePath: aB包名，不带后缀
        /// resName 资源名
        /// isCatch 是否缓存
        /// isMul 是否多包
        /// ifUseRes 是否用Res资源
        /// </summary>
        public T LoadResource<T>(string filePath, string resName, bool isCatch = false, bool isMul = false, bool ifUseRes = true) where T : UnityEngine.Object
        {
            // Returns null unless the bundle was loaded with the same isMul choice, since that
            // choice picks the key prefix.
            return ABManagerDepend.GetInstance().GetResource< T>(filePath, resName, isMul); 
        }
        public Sprite LoadSpResource(string filePath, string atlasName, string resName, bool isCatch = false, bool isMul = false, bool ifUseRes = true)
        {
            if(ifUseRes)
            {
                string path;
                if (isMul)
                {
                    // Example: filePath "hero", atlasName "icons" and isMul true give
                    // "Arts/multi/hero/icons".
                    path = "Arts/multi/" + filePath + "/" + atlasName;
                }
                else
                {
                    path = "Arts/single/" + filePath + "/" + atlasName;
                }

                return TextureSheetManage.getInstance().LoadAtlasSprite(path, resName);
            }
            else
                return ABManagerDepend.GetInstance().GetResource<Sprite>(filePath, resName, isMul); 
        }

        public void clearAllCatch()
        {
            cacheTable.Clear();
        }

    }
}
