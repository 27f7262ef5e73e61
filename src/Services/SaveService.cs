/*
 * Stores the caught-fish id list as JSON under one PlayerPrefs key.
 */
using System.Collections.Generic;
using CFW;
using UnityEngine;

namespace GGJ2019.Services
{
    [System.Serializable]
    public struct SaveData
    {
        public List<int> FishIds;
    }

    public class SaveService : SingletonMonoBehaviour<SaveService>
    {

        private const string SaveDataKey = "savedata";

        /// <summary>
        /// A struct property hands out copies, but every copy shares the same FishIds list.
        /// </summary>
        public SaveData SaveData { get; private set; }

        public void ResetSaveData()
        {
            // DeleteAll clears every PlayerPrefs key, not only the save key.
            PlayerPrefs.DeleteAll();
            this.Load();
        }

        public void Load()
        {
            // When nothing has been saved, the "{}" default deserializes to a default SaveData.
            var source = PlayerPrefs.GetString(SaveDataKey, "{}");
            // Only an explicitly stored empty string leaves the current SaveData unchanged.
            if (string.IsNullOrEmpty(source))
            {
                return;
            }

            this.SaveData = JsonUtility.FromJson<SaveData>(source);
        }

        public void Save()
        {
            var source = JsonUtility.ToJson(this.SaveData);
            PlayerPrefs.SetString(SaveDataKey, source);
            PlayerPrefs.Save();
        }

    }
}
