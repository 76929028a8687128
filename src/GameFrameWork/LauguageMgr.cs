using System.Collections.Generic;
using UnityEngine;

namespace GameFrameWork
{
    /// <summary>
    /// Texts from Resources "Language/en": one key=text a line, "\n" in the text is a line break.
    /// </summary>
    public class LauguageMgr
    {
        private static LauguageMgr _Instance;

        private Dictionary<string, string> _texts = new Dictionary<string, string>();

        private LauguageMgr()
        {
            TextAsset textAsset = Resources.Load<TextAsset>("Language/en");
            foreach (string line in textAsset.text.Split('\n'))
            {
                int index = line.IndexOf('=');
                if (index > 0)
                {
                    _texts[line.Substring(0, index).Trim()] = line.Substring(index + 1).TrimEnd('\r').Replace("\\n", "\n");
                }
            }
        }

        public static LauguageMgr GetInstance()
        {
            if (_Instance == null)
            {
                _Instance = new LauguageMgr();
            }
            return _Instance;
        }

        /// <summary>
        /// The text of key, or the key itself when the file has no such key.
        /// </summary>
        public string ShowText(string key)
        {
            string text;
            if (_texts.TryGetValue(key, out text))
            {
                return text;
            }
            return key;
        }
    }
}
