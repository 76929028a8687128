/*
 * Stores user settings as string pairs, keeping every value both in PlayerPrefs and in a file
 * under the path from GetInternalPath. Reads use the in-memory map loaded from the file and fall
 * back to PlayerPrefs. Setters write PlayerPrefs at once, then update the map under saveLock and
 * raise a flag. A background thread checks that flag every 500 ms. When it is set, the thread
 * copies the map, writes it as "key#value" lines with start and end marker lines, and XORs the
 * bytes with a repeating key. It writes the result to a temp file and replaces the main file only
 * once reading the temp file back gives matching content.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System;
using System.Threading;

namespace GameFrameWork
{
    public class UserFileData
    {
        private static UserFileData _Instance = null;

        private Dictionary<string, string> _AllFileData;


        private const string splitStr = "#";
        private const string endLine = "\r\n";

        private object saveLock = new object();

        private string filePath = null;
        private string filePathTmp = null;
        private const string fileName = "userdata.dat";
        private const string fileNameTmp = "userdataTmp.dat";
        private bool threadSaveFlag = false;
        private bool threadExitFlag = false;

        /// <summary>
        /// The file counts as valid only when both the line "AAAAAAA#startData" and the line
        /// "zzzzzzz#endData" are present.
        /// </summary>
        private const string dataStartKey = "AAAAAAA";
        private const string dataEndKey = "zzzzzzz";
        private const string dataStartKeyVal = "startData";
        private const string dataEndKeyVal = "endData";


        /// <summary>
        /// Key bytes that Encrypt and Decrypt use in a repeating cycle.
        /// </summary>
        private byte[] Encryptkey = new UTF8Encoding().GetBytes("<ENCRYPTION_KEY>");
        private bool ifEncrypt = true;
        private UserFileData()
        {
            _AllFileData = new Dictionary<string, string>();
            filePath = IxlaTorGame.Tools.IxlatorIAPSDK.GetInternalPath() + "/" + fileName;
            filePathTmp = IxlaTorGame.Tools.IxlatorIAPSDK.GetInternalPath() + "/" + fileNameTmp;
            LoadFileData();


            // A background thread that runs until DeleteFile sets the exit flag, and does not keep
            // the process alive once the game ends.
            Thread threadObj = new Thread(new ThreadStart(ThreadSaveRun));
            threadObj.IsBackground = true;
            threadObj.Start();
        }

        public static UserFileData GetInstance()
        {
            if (_Instance == null)
            {
                _Instance = new UserFileData();
            }
            return _Instance;
        }

        #region filehander

        private void LoadFileData()
        {
            // A missing file yields null. The map then holds only the start marker, so reads fall
            // through to PlayerPrefs.
            string data = loadFileToString(filePath);
            if (data == null)
            {
                _AllFileData.Clear();
                _AllFileData.Add(dataStartKey, dataStartKeyVal);
                return;
            }
            parseKeyAndValue(data);
        }

        private string loadFileToString(string path)
        {
            if (!File.Exists(path))
            {
                Debug.Log("loadFileToStrinig : NO FIEL:" + path);
                return null;
            }

            FileStream fs = new FileStream(path, FileMode.Open);

            byte[] data = new byte[fs.Length];
            fs.Read(data, 0, data.Length);
            fs.Close();
            fs.Dispose();

            // Decrypt changes the buffer in place; its return value is not needed.
            Decrypt(data);

            return new UTF8Encoding().GetString(data);
        }

        private void parseKeyAndValue(string dataStr)
        {
            // Both markers may sit anywhere in the text. If either is missing, the file's pairs
            // are dropped and only the start marker is kept.
            string keyStart = dataStartKey + splitStr + dataStartKeyVal;
            string keyEnd = dataEndKey + splitStr + dataEndKeyVal;

            if (dataStr.Contains(keyStart) && dataStr.Contains(keyEnd))
            {
                string keyEndLine = endLine + keyEnd;
                // Only the end marker line is removed. The start marker line is parsed like any
                // other pair and stays in the map, so the next save writes it again.
                string finalData = dataStr.Replace(keyEndLine, String.Empty);
                string[] strItms = finalData.Split(new string[] { endLine }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string item in strItms)
                {
                    // Only the first "#" ends the key, so a value may hold "#" itself; a line
                    // without "#" gives a single element, and kv[1] then throws.
                    string[] kv = item.Split(new string[] { splitStr }, 2, StringSplitOptions.None);
                    if (!string.IsNullOrEmpty(kv[0]) && !string.IsNullOrEmpty(kv[1]))
                    {
                        // Add throws on a repeated key; files written by SerializeToString hold
                        // each key once.
                        _AllFileData.Add(kv[0], kv[1]);
                    }
                    else
                    {
                        Debug.Log("parseKeyAndValue key or value null");
                    }
                }
            }
            else
            {
                _AllFileData.Clear();
                _AllFileData.Add(dataStartKey, dataStartKeyVal);
            }

        }


        #endregion

        /// <summary>
        /// The file map wins over PlayerPrefs. int.Parse throws if the stored text isn't an
        /// integer.
        /// </summary>
        public int GetIntForKey(string key, int defValue = 0)
        {
            if (_AllFileData.ContainsKey(key))
                return int.Parse(_AllFileData[key]);

            return PlayerPrefs.GetInt(key, defValue);
        }

        public string GetStringForKey(string key, string defValue = "")
        {
            if (_AllFileData.ContainsKey(key))
                return _AllFileData[key];

            return PlayerPrefs.GetString(key, defValue);
        }

        public float GetFloatForKey(string key, float defVaule = 0.0f)
        {
            if (_AllFileData.ContainsKey(key))
                return float.Parse(_AllFileData[key]);

            return PlayerPrefs.GetFloat(key, defVaule);
        }

        public bool GetBoolForKey(string key, bool defVaule = false)
        {
            // Values saved here are "True" or "False" from bool.ToString, which bool.Parse reads.
            // PlayerPrefs keeps the same value as 1 or 0.
            if (_AllFileData.ContainsKey(key))
                return bool.Parse(_AllFileData[key]);
            int defIntValue = 0;
            if (defVaule) defIntValue = 1;

            return PlayerPrefs.GetInt(key, defIntValue) == 0 ? false : true;

        }

        public void SetIntForKey(string key, int vaule = 0)
        {
            PlayerPrefs.SetInt(key, vaule);

            // The value and the flag change together under the lock, so the saving thread never
            // copies a map without seeing its flag.
            lock (saveLock)
            {
                _AllFileData[key] = vaule.ToString();
                threadSaveFlag = true;
            }
        }

        public void SetStringForKey(string key, string vaule = "")
        {
            // A null or empty value is ignored, so a stored string can't be cleared to empty this
            // way.
            if (string.IsNullOrEmpty(vaule))
                return;

            PlayerPrefs.SetString(key, vaule);

            lock (saveLock)
            {
                _AllFileData[key] = vaule;
                threadSaveFlag = true;
            }
        }

        public void SetFloatForKey(string key, float vaule = 0.0f)
        {
            PlayerPrefs.SetFloat(key, vaule);

            lock (saveLock)
            {
                _AllFileData[key] = vaule.ToString();
                threadSaveFlag = true;
            }
        }

        public void SetBoolForKey(string key, bool vaule = false)
        {
            PlayerPrefs.SetInt(key, vaule ? 1 : 0);
            lock (saveLock)
            {
                _AllFileData[key] = vaule.ToString();
                threadSaveFlag = true;
            }
        }

        private string SerializeToString(Dictionary<string, string> saveKeyAndVal)
        {
            if (saveKeyAndVal.Count == 0)
                return null;

            // The markers are written into the snapshot passed in, never into _AllFileData.
            // Example: entries start, "lv"="3", end serialize to
            // "AAAAAAA#startData\r\nlv#3\r\nzzzzzzz#endData".
            saveKeyAndVal[dataStartKey] = dataStartKeyVal;
            saveKeyAndVal.Add(dataEndKey, dataEndKeyVal);
            StringBuilder sb = new StringBuilder(512);
            int i = 0;
            int cnt = saveKeyAndVal.Count;
            foreach (KeyValuePair<string, string> item in saveKeyAndVal)
            {
                i++;
                sb.Append(item.Key);
                sb.Append(splitStr);
                sb.Append(item.Value);
                // No line break follows the last pair, which is why parsing looks for the end
                // marker with a line break before it.
                if (i < cnt)
                    sb.Append(endLine);

            }
            return sb.ToString();
        }

        private string createMD5Hash(string input)
        {
            MD5 md5Hash = MD5.Create();
            // Convert the input string to a byte array and compute the hash.
            byte[] data = Encoding.ASCII.GetBytes(input);
            byte[] hash = md5Hash.ComputeHash(data);
            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < hash.Length; i++)
            {
                sBuilder.Append(hash[i].ToString("X2"));
            }
            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        private bool compareDataMD5(string orData)
        {
            string tmpFileData = loadFileToString(filePathTmp);

            if (null == tmpFileData || null == orData)
            {
                return false;
            }

            string md5_1 = createMD5Hash(tmpFileData);
            string md5_2 = createMD5Hash(orData);

            if (md5_1 == md5_2)
                return true;

            return false;
        }

        public void SaveFileData(string originData)
        {
            // FileMode.Create truncates any earlier temp file.
            FileStream fs = new FileStream(filePathTmp, FileMode.Create);
            byte[] data = new UTF8Encoding().GetBytes(originData);

            Encrypt(data);
            fs.Write(data, 0, data.Length);
            fs.Close();
            fs.Dispose();
            // md5
            if (compareDataMD5(originData) == true)
            {
                File.Copy(filePathTmp, filePath, true);
                File.Delete(filePathTmp);
            }
        }

        private void ThreadSaveRun()
        {
            while (!threadExitFlag)
            {
                Dictionary<string, string> tmpSaveData = null;
                lock (saveLock)
                {
                    if (threadSaveFlag == true)
                    {
                        threadSaveFlag = false;
                        // Saving works on a copy, so the setters are not held up by serializing or
                        // disk access. Several sets within one 500 ms pause give a single write.
                        tmpSaveData = new Dictionary<string, string>(_AllFileData);
                    }
                }

                if (tmpSaveData != null)
                {
                    string originData = SerializeToString(tmpSaveData);
                    if (!string.IsNullOrEmpty(originData))
                    {
                        SaveFileData(originData);
                    }
                }

                Thread.Sleep(500);
            }
        }


        /// <summary>
        /// XOR with the key bytes taken in a cycle. Applying it twice restores the input, so
        /// Decrypt is the same loop. Example: with a 4-byte key, data byte 5 is XORed with key byte
        /// 1. With ifEncrypt false, the data is left unchanged and null is returned.
        /// </summary>
        private byte[] Encrypt(byte[] data)
        {
            if (!ifEncrypt)
                return null;

            int j = 0;
            for (int i = 0; i < data.Length; i++)
            {
                //对datafile中的每一个字节与key中相应的字节进行异或运算
                data[i] = (byte)(data[i] ^ Encryptkey[j]);
                j++;
                //如果key中的字节全部使用完，则循环使用key中的字节
                if (j >= Encryptkey.Length)
                {
                    j = 0;
                }
            }
            return data;
        }
        private byte[] Decrypt(byte[] data)
        {
            if (!ifEncrypt)
                return null;

            int j = 0;
            for (int i = 0; i < data.Length; i++)
            {
                //对datafile中的每一个字节与key中相应的字节进行异或运算
                data[i] = (byte)(data[i] ^ Encryptkey[j]);
                j++;
                //如果key中的字节全部使用完，则循环使用key中的字节
                if (j >= Encryptkey.Length)
                {
                    j = 0;
                }
            }
            return data;
        }

        public void DeleteFile()
        {
            // The flag stops the save loop after its current pause. PlayerPrefs.DeleteAll clears
            // every PlayerPrefs key, not only the ones written here. The in-memory map keeps its
            // values, and later sets are no longer written to the file.
            threadExitFlag = true;
            PlayerPrefs.DeleteAll();
            File.Delete(filePath);
        }

    }
}
