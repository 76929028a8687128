/*
 * Lazily created singleton whose only job is to turn a text asset from Resources into a CSVTable;
 * it keeps no state besides the instance.
 */
using UnityEngine;

namespace GameFrameWork
{
    public class CSVDataManager
    {
        private static CSVDataManager _Instance;

        private CSVDataManager()
        {
        }

        public static CSVDataManager GetInstance()
        {
            if (_Instance == null)
            {
                _Instance = new CSVDataManager();
            }
            return _Instance;
        }

        /// <summary>
        /// Reads the Resources text folder + name as a table.
        /// </summary>
        public CSVTable LoadFromRes(string folder, string name)
        {
            // folder and name are joined as given, so folder must carry its own trailing slash,
            // e.g. "Data/" + "Items" loads Resources/Data/Items; a path with no TextAsset makes
            // Resources.Load return null, and reading .text then throws.
            return new CSVTable(Resources.Load<TextAsset>(folder + name).text);
        }
    }
}
