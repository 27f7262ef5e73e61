/*
 * Holds the fish table, parsed from a CSV asset at Start, and an inspector table mapping keys to
 * sprites and prefabs. The spawner and the book look fish up by id, rarity and image key.
 */
using System.Collections.Generic;
using System;
using CFW;
using UnityEngine;

namespace GGJ2019.Services
{
    public class DataProvider : SingletonMonoBehaviour<DataProvider>
    {
        [SerializeField]
        private TextAsset csv;
        [SerializeField]
        private KeySpritePair[] sprites;

        [Serializable]
        public class KeySpritePair
        {
            public string Key;
            public Sprite Sprite;
            public GameObject Prefab;
        }

        /// <summary>
        /// Filled in Start, so lookups made before then see an empty list.
        /// </summary>
        private List<Fish> fishes = new List<Fish>();

        private void Start()
        {
            var reader = new CSVReader();
            var raws = reader.Read(this.csv.text);
            foreach (var raw in raws)
            {
                this.fishes.Add(new Fish(raw));
            }
        }

        public Fish GetFish(int fishId)
        {
            // Returns the first fish with that id, or null when none matches.
            return this.fishes.Find(i => i.FishId == fishId);
        }

        public List<Fish> GetFishesByRarity(int rarity)
        {
            // Returns a new list, which is empty when no fish has that rarity.
            return this.fishes.FindAll(i => i.Rarity == rarity);
        }

        public Sprite GetIcon(string key)
        {
            // The key must exist here because the pair is used directly; GetPrefab returns null
            // instead, which lets FishSpawner fall back.
            var pair = Array.Find(this.sprites, i => i.Key == key);
            return pair.Sprite;
        }

        public GameObject GetPrefab(string key)
        {
            var pair = Array.Find(this.sprites, i => i.Key == key);
            return pair != null ? pair.Prefab : null;
        }

    }
}
