/*
 * Scrolls the staff roll up at 40 units per second until its local y reaches 576, or until skip is
 * pressed, then loads the Bootstrap scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GGJ2019.Scenes.Ending
{
    public class Ending : CFW.SceneBase
    {
        public class Context : CFW.SceneBase.SceneContext
        {
        }

        [SerializeField]
        private Transform staffRoll;

        /// <summary>
        /// Once set, further scrolling stops and the scene load cannot repeat from Update.
        /// </summary>
        private bool finished = false;

        private void Update()
        {

            if (finished)
            {
                return;
            }

            var position = this.staffRoll.localPosition;
            position.y += 40f * Time.deltaTime;
            this.staffRoll.localPosition = position;

            // Example: starting at y 0, the roll takes 576 / 40 = 14.4 seconds to finish.
            if (position.y < 576)
            {
                return;
            }

            FinishScroll();
        }

        private void FinishScroll()
        {
            finished = true;
            SceneManager.LoadScene("Bootstrap");
        }

        public void OnClickSkipButton()
        {
            FinishScroll();
        }

    }
}
