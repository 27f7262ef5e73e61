/*
 * One book entry that keeps a fish id and raises Clicked with it when OnClicked is called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GGJ2019.Scenes.Book
{
    public class Icon : MonoBehaviour
    {
        /// <summary>
        /// Starts with an empty handler so Invoke works when nothing has subscribed.
        /// </summary>
        public event Action<int> Clicked = _ => { };

        [SerializeField]
        private Image image;

        private int fishId;

        public void Initialize(Fish fish)
        {
            this.fishId = fish.FishId;
        }

        public void SetSprite(Sprite sprite)
        {
            this.image.sprite = sprite;
        }

        public void OnClicked()
        {
            this.Clicked.Invoke(this.fishId);
        }
    }
}
