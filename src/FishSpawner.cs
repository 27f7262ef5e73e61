/*
 * Turns a catch grade into a fish. Spawn draws a rarity using weights configured per evaluation,
 * picks a random fish of that rarity from DataProvider and shows its name. It then spawns the
 * fish's prefab below the water near the spawn point, throws it toward the target point with
 * Calculater and records it in the book.
 */
using System.Linq;
using GGJ2019.Services;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace GGJ2019
{
    public class FishSpawner : CFW.SingletonMonoBehaviour<FishSpawner>
    {
        [SerializeField] private Text resultText;
        
        [SerializeField] private Transform spawnPoint;
        [SerializeField] private Transform targetPoint;

        /// <summary>
        /// LotRarity uses the first entry whose Evaluation matches; First throws when none does.
        /// </summary>
        [SerializeField] private EvaluationRarityRates[] evaluationRarityRatesList;

        /// <summary>
        /// Half-width of the random x and z scatter for spawned fish.
        /// </summary>
        [SerializeField] private float value;

        [Serializable] public class EvaluationRarityRates
        {
            
            public Evaluation Evaluation;

            public RarityRatesPair[] rarityRatesPair;

            [Serializable] public class RarityRatesPair {
                /// <summary>
                /// Kept as text and parsed with int.Parse in Spawn, so it must be numeric.
                /// </summary>
                public string Rarity;
                public int Rates;
            }

        }

        public enum Evaluation
        {
            Normal,
            Good,
            Great,
            Perfect,
        }

        public void Spawn(Evaluation evaluation)
        {
            var rarity = LotRarity(evaluation);
            var fishList = DataProvider.Instance.GetFishesByRarity(int.Parse(rarity));
            // The integer Range excludes Count, so any index can come up; at least one fish of the
            // drawn rarity must exist.
            var result = UnityEngine.Random.Range(0, fishList.Count);
            var fish = fishList[result];

            resultText.text = fish.Name;

            var go = DataProvider.Instance.GetPrefab(fish.ImageId);
            // Falls back to the "can02" prefab when the fish's image key has none.
            go = go != null ? go : DataProvider.Instance.GetPrefab("can02");
            var instance = Instantiate(go, spawnPoint);
            // Setting the world position after Instantiate overrides the parent's placement: y is
            // -5, x is within ±value, and z is 20±value.
            instance.transform.position = new Vector3(GetRandom(), -5f, GetRandom() + 20); 
            Fishing(instance);

            BookService.Instance.Add(fish.FishId);
        }

        string LotRarity(Evaluation evaluation)
        {
            var container = evaluationRarityRatesList.First(element => element.Evaluation == evaluation);
            var sum = container.rarityRatesPair.Select(element => element.Rates).Sum();
            // Weighted draw. Example: rates 70, 25, 5 sum to 100; a draw of 80 becomes 10 after
            // the first pair and -15 after the second, so the second rarity wins. Draws from 0 to
            // 69 pick the first.
            var rate = UnityEngine.Random.Range(0, sum);
            foreach(var pair in container.rarityRatesPair)
            {
                rate -= pair.Rates;
                if(rate < 0)
                {
                    return pair.Rarity;
                }
            }
            // Reached when every rate is zero: the draw stays at 0 and does not go below, so the
            // first rarity is used.
            return container.rarityRatesPair[0].Rarity;
        }

        void Fishing(GameObject fish)
        {

            // A 70° launch gives a high arc; the prefab needs a Rigidbody.
            var velocity = Calculater.CalculateVelocity(fish.transform.position, targetPoint.position, 70f);
            var rigidbody = fish.GetComponent<Rigidbody>();
            // Scaling by mass makes the impulse change velocity by exactly the computed vector.
            rigidbody.AddForce(velocity * rigidbody.mass, ForceMode.Impulse);
            // A random torque of up to ±90 on each axis makes the fish tumble.
            rigidbody.AddTorque(new Vector3(GetRandomRange(90f), GetRandomRange(90f), GetRandomRange(90f)));

        }

        private float GetRandom() {
            return UnityEngine.Random.Range(-value, value);
        }

        private float GetRandomRange(float value) {
            return UnityEngine.Random.Range(-value, value);
        }
    }
}
