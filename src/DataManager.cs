using com.belvaro;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityExtensions;

public class DataManager
{
    public delegate void onSyncComplete(bool success, string response);
    public onSyncComplete syncCompleteCallback;

    private static DataManager instance;

    private Dictionary<string, object> mData = new Dictionary<string, object>();

    private DataManager()
    {
        if (PlayerPrefs.HasKey("SyncedData"))
        {
            string jsonString = PlayerPrefs.GetString("SyncedData");
            try
            {
                // Data that no longer decrypts or is no object leaves the store empty.
                mData = MiniJSON.Json.Deserialize(SecurityUtils.Decrypt(jsonString)) as Dictionary<string, object> ?? mData;
            }
            catch (Exception)
            {
            }
        }
        string[] LevelCompleteKeys = {
            "aggroai",
            "controlai",
            "easyai",
            "emilyai",
            "hardai",
            "kingsbounty-hard",
            "kingsbounty",
            "level1-hard",
            "level1",
            "level10-hard",
            "level10",
            "level11-hard",
            "level11",
            "level12-hard",
            "level12",
            "level13-hard",
            "level13",
            "level14-hard",
            "level14",
            "level16-hard",
            "level16",
            "level17-hard",
            "level17",
            "level18-hard",
            "level18",
            "level19-hard",
            "level19",
            "level2-hard",
            "level2",
            "level20-hard",
            "level20",
            "level21-hard",
            "level21",
            "level23-hard",
            "level23",
            "level24-hard",
            "level24",
            "level25-hard",
            "level25",
            "level26-hard",
            "level26",
            "level27-hard",
            "level27",
            "level3-hard",
            "level3",
            "level4-hard",
            "level4",
            "level5-hard",
            "level5",
            "level7-hard",
            "level7",
            "level8-hard",
            "level8",
            "level9-hard",
            "level9",
            "mediumai",
            "nemesis-hard",
            "nemesis",
            "pirates-hard",
            "pirates",
            "rankingai",
            "sardius-hard",
            "sardius",
            "testLevel",
            "tutorial1",
            "tutorial2",
            "tutorial3",
            "tutorial4"
        };

        foreach (string aKey in LevelCompleteKeys)
        {
            MergeInt("levelcomplete.levels/" + aKey);
        }
    }

    /// <summary>
    /// DataManager singleton
    /// </summary>
    /// <value>DataManager instance.</value>
    public static DataManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DataManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Used to convert data saved in short term storage to long term storage.
    /// </summary>
    /// <param name="key">key to data</param>
    private void MergeInt(string key)
    {
        if (PlayerPrefs.GetInt(key) > 0)
        {
            SetData(key, PlayerPrefs.GetInt(key));
        }
    }

    private void MergeData(string key, string v)
    {
        if (mData.ContainsKey(key))
        {
            String data = mData[key].ToString();
            int a = 0;
            int b = 0;
            if (Int32.TryParse(data, out a) && Int32.TryParse(v, out b))
            {
                mData[key] = AchievementData.MergeStarInts(a, b).ToString();
            }
        }else
        {
            mData.Add(key, v);
        }
    }

    /// <summary>
    /// Processses the fetched data from the remote server
    /// </summary>
    /// <returns> New data sent to the remote server. </returns>
    /// <param name="txt">Text.</param>
    public string ProcessFetchedData(string txt)
    {
        if (!String.IsNullOrEmpty(txt))
        {
            string jsonString = SecurityUtils.Decrypt(txt);            

            Dictionary<string, object> remoteData = MiniJSON.Json.Deserialize(jsonString) as Dictionary<string, object>;

            if (remoteData != null)
            {
                foreach (KeyValuePair<string, object> aDatum in remoteData)
                {
                    MergeData(aDatum.Key, aDatum.Value.ToString());
                }
            }
        }

        QualeniaLogger.Log("Remote data merged into local one - Sending local data");

        string modData = MiniJSON.Json.Serialize(mData);
        return SecurityUtils.Encrypt(modData);
    }

    /// <summary>
    /// sets data in key and value pair
    /// </summary>
    /// <param name="key">key to which data is saved</param>
    /// <param name="value">value to be stored</param>
    public void SetData(string key, object value)
    {
        QualeniaLogger.Log("Setting data Key: " + key + " Data: \n" + value);
        if (mData.ContainsKey(key))
        {
            mData[key] = value.ToString();
        }else
        {
            mData.Add(key, value.ToString());
        }
    }

    /// <summary>
    /// Saves data to long term storage - Encrypts data.
    /// </summary>
    public void SaveData()
    {
        string jsonString = MiniJSON.Json.Serialize(mData);
        string encryptedData = SecurityUtils.Encrypt(jsonString);

        PlayerPrefs.SetString("SyncedData", encryptedData);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Gets the data referenced by the key in required format
    /// </summary>
    /// <returns>if key is not present it throws an exception.</returns>
    /// <param name="key">Key.</param>
    public T GetData<T>(string key)
    {
        if (mData.ContainsKey(key))
        {
            QualeniaLogger.Log("Getting data Key: " + key + " Data: \n" + (T)Convert.ChangeType(mData[key], typeof(T)));
            return (T)Convert.ChangeType(mData[key], typeof(T));
        }
        throw new Exception("Requested key doesn' t exist - Requested key: " + key);
    }

    public string GetData(string key, string defaultData)
    {
        if (mData.ContainsKey(key))
        {
            return mData[key].ToString();
        }
        return defaultData;
    }

    public int GetData(string key, int defaultData)
    {
        if (mData.ContainsKey(key))
        {
            return Convert.ToInt32(mData[key]);
        }
        return defaultData;
    }

    /// <summary>
    /// Removes the data from local storage.
    /// </summary>
    /// <param name="key">Key.</param>
    public void RemoveData(string key)
    {
        if (mData.ContainsKey(key))
        {
            mData.Remove(key);
        }
    }

    /// <summary>
    /// Determines if key exists in local data
    /// </summary>
    /// <returns><c>true</c> if data contains key.</returns>
    /// <param name="key">Key.</param>
    public bool HasData(string key)
    {
        return mData.ContainsKey(key);
    }
}
