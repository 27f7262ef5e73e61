/*
 * Tracks score and fish count and ends the round. Initialize sets the target for the chosen
 * difficulty. Every interval seconds, Update counts scene objects tagged "Fish"; once the count
 * reaches the target, it shows the clear animation and moves to the Ending scene 5 seconds later.
 * AddScore and SetQuantity each redraw their label.
 */
using System.Collections;
using CFW;
using GGJ2019.Scenes.Ending;
using UnityEngine;
using UnityEngine.UI;

namespace GGJ2019
{
    public class ScoreService : CFW.SingletonMonoBehaviour<ScoreService>
    {
        [SerializeField]
        private Text scoreText;

        [SerializeField]
        private Text quantityText;

        [SerializeField]
        private int maxQuantityEasy = 10;

        [SerializeField]
        private int maxQuantityNormal = 30;

        [SerializeField]
        private int maxQuantityHard = 50;

        [SerializeField]
        private float interval = 5f;

        [SerializeField]
        private GameObject clearAnimation;

        /// <summary>
        /// -1 means no difficulty has been chosen, so Update stays idle until Initialize runs.
        /// </summary>
        private int maxQuantity = -1;

        private int score;

        private int quantity;

        private float elapsed;

        /// <summary>
        /// Set when the goal is met, so the clear sequence starts once.
        /// </summary>
        private bool isPlayed = false;

        public void Initialize(Difficulty difficulty)
        {

            switch (difficulty)
            {
                case Difficulty.Easy:
                    this.maxQuantity = this.maxQuantityEasy;
                    break;
                case Difficulty.Normal:
                    this.maxQuantity = this.maxQuantityNormal;
                    break;
                case Difficulty.Hard:
                    this.maxQuantity = this.maxQuantityHard;
                    break;
            }
            // Adding 0 redraws the score label without changing the score, which is not reset
            // here.
            AddScore(0);
            SetQuantity(0);
        }

        private void Update()
        {
            if (isPlayed)
            {
                return;
            }

            if (maxQuantity < 0)
            {
                return;
            }

            this.elapsed += Time.deltaTime;
            if (this.elapsed < this.interval)
            {
                return;
            }
            // Keeps the remainder. Example: with a 5-second interval, a check at 5.2 s leaves 0.2
            // toward the next check.
            this.elapsed -= this.interval;

            // Counts tagged fish present right now, not a running total, so objects destroyed
            // elsewhere drop out of it.
            var result = GameObject.FindGameObjectsWithTag("Fish");
            SetQuantity(result.Length);
            if (this.quantity < this.maxQuantity)
            {
                return;
            }

            this.isPlayed = true;
            StartCoroutine(PlayClearAnimation());
        }

        IEnumerator PlayClearAnimation()
        {
            clearAnimation.gameObject.SetActive(true);
            yield return new WaitForSeconds(5f);
            SceneService.Instance.Move(new Ending.Context());
        }

        public void AddScore(int score)
        {
            this.score += score;
            this.scoreText.text = string.Format("Score:{0}", this.score);
        }

        public void SetQuantity(int quantity)
        {
            this.quantity = quantity;
            this.quantityText.text = string.Format("{0}/{1}", this.quantity, this.maxQuantity);
        }

    }
}
