using System.Collections.Generic;
using UnityEngine;

namespace GameFrameWork
{
    /// <summary>
    /// Sprites of a Resources sprite sheet by name; each sheet is loaded once.
    /// </summary>
    public class TextureSheetManage
    {
        private static TextureSheetManage _Instance;

        private Dictionary<string, Dictionary<string, Sprite>> _sheets = new Dictionary<string, Dictionary<string, Sprite>>();

        private TextureSheetManage()
        {
        }

        public static TextureSheetManage getInstance()
        {
            if (_Instance == null)
            {
                _Instance = new TextureSheetManage();
            }
            return _Instance;
        }

        /// <summary>
        /// The sprite named spriteName in the sheet at resourcesPath, or null.
        /// </summary>
        public Sprite LoadAtlasSprite(string resourcesPath, string spriteName)
        {
            Dictionary<string, Sprite> sheet;
            if (!_sheets.TryGetValue(resourcesPath, out sheet))
            {
                sheet = new Dictionary<string, Sprite>();
                foreach (Sprite sprite in Resources.LoadAll<Sprite>(resourcesPath))
                {
                    sheet[sprite.name] = sprite;
                }
                _sheets[resourcesPath] = sheet;
            }
            Sprite result;
            sheet.TryGetValue(spriteName, out result);
            return result;
        }
    }
}
