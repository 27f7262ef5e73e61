/*
 * One fish record, built from a CSV row dictionary keyed by column name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GGJ2019
{
    [Serializable]
    public class Fish
    {
        public int FishId;
        public string Name;
        public string ImageId;
        public int Rarity;
        public string Description;

        public Fish(Dictionary<string, object> raw)
        {
            // Each key must be present, and fish_id and rarity must parse as integers; otherwise
            // the constructor throws.
            FishId = int.Parse(raw["fish_id"].ToString());
            Name = raw["name"].ToString();
            ImageId = raw["image_id"].ToString();
            Rarity = int.Parse(raw["rarity"].ToString());
            Description = raw["description"].ToString();
        }

    }
}
