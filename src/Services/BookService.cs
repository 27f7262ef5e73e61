/*
 * Adds a caught fish id to the saved collection and writes it out; an id already present is
 * skipped without saving.
 */
using CFW;
using UnityEngine;

namespace GGJ2019.Services
{
    public class BookService : CFW.SingletonMonoBehaviour<BookService>
    {
        public void Add(int fishId)
        {
            // The property returns a struct copy, but the copy shares the FishIds list, so Add
            // changes the data that Save serializes.
            var saveData = SaveService.Instance.SaveData;
            var duplicate = saveData.FishIds.Exists(i => i == fishId);
            if (duplicate)
            {
                return;
            }
            saveData.FishIds.Add(fishId);

            SaveService.Instance.Save();
        }
    }
}
