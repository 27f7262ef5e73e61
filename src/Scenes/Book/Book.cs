/*
 * Collection scene listing each fish id in save data as a clickable icon; clicking one fills the
 * detail panel with its icon, name and description. Game's menu adds it, and the close button
 * removes it through the scene service.
 */
using System.Collections;
using System.Collections.Generic;
using GGJ2019;
using GGJ2019.Services;
using UnityEngine;
using UnityEngine.UI;

namespace GGJ2019.Scenes.Book
{
    public class Book : CFW.SceneBase
    {
        public class Context : CFW.SceneBase.SceneContext
        {
        }

        [SerializeField]
        private Image iconImage;

        [SerializeField]
        private Text nameText;

        [SerializeField]
        private Text descriptionText;

        [SerializeField]
        private Transform content;

        [SerializeField]
        private Icon iconPrefab;

        public override IEnumerator OnSceneLoaded(CFW.SceneBase.SceneContext context)
        {
            // Clears earlier icons first so reopening the scene does not list fish twice.
            var icons = content.GetComponentsInChildren<Icon>();
            foreach (var icon in icons)
            {
                Destroy(icon.gameObject);
            }
            var fishIds = SaveService.Instance.SaveData.FishIds;
            foreach (var fishId in fishIds)
            {
                // Each saved id must exist in DataProvider's loaded table for these lookups to
                // succeed.
                var fish = DataProvider.Instance.GetFish(fishId);
                var instance = Instantiate(iconPrefab, content);
                // The icon reports only its fish id, and OnIconClicked looks the fish up again.
                instance.Clicked += OnIconClicked;
                instance.Initialize(fish);
                var icon = DataProvider.Instance.GetIcon(fish.ImageId);
                instance.SetSprite(icon);
            }
            // The detail panel stays blank until an icon is clicked.
            nameText.text = string.Empty;
            descriptionText.text = string.Empty;

            yield break;
        }

        public void OnCloseButtonClicked()
        {
            CFW.SceneService.Instance.Remove(this);
        }

        private void OnIconClicked(int fishId)
        {
            var fish = DataProvider.Instance.GetFish(fishId);
            iconImage.sprite = DataProvider.Instance.GetIcon(fish.ImageId);
            nameText.text = fish.Name;
            descriptionText.text = fish.Description;
        }
    }
}
