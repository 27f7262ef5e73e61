/*
 * Menu scene. Each difficulty button sets ScoreService's target count and sets the animator's
 * State parameter to 1; the menu button adds the Book scene, and reset clears saved data.
 */
using GGJ2019.Services;
using UnityEngine;
using CFW;

namespace GGJ2019.Scenes.Game
{
    public class Game : SceneBase
    {

        /// <summary>
        /// Integer animator parameter shared by all three difficulty buttons.
        /// </summary>
        private const string STATE_KEY = "State";

        [SerializeField]
        private Animator animator;

        public class Context : SceneBase.SceneContext { }

        public void OnMenuClicked()
        {
            CFW.SceneService.Instance.Add(new GGJ2019.Scenes.Book.Book.Context());
        }

        public void OnEasyButtonClicked()
        {
            ScoreService.Instance.Initialize(Difficulty.Easy);
            this.animator.SetInteger(STATE_KEY, 1);
        }

        public void OnNormalButtonClicked()
        {
            ScoreService.Instance.Initialize(Difficulty.Normal);
            this.animator.SetInteger(STATE_KEY, 1);
        }

        public void OnHardButtonClicked()
        {
            ScoreService.Instance.Initialize(Difficulty.Hard);
            this.animator.SetInteger(STATE_KEY, 1);
        }

        public void OnResetButtonClicked()
        {
            // Wipes all PlayerPrefs and reloads, so the book empties.
            SaveService.Instance.ResetSaveData();
        }
    }

}
