/*
 * Runs one cast-and-catch round from a hold-and-release button. While the button is held, the
 * slider swings up and down. On release, Fishing grades the slider's distance from 0.5 into an
 * evaluation, shows a matching feedback prefab, casts the float and starts a random wait. After
 * the wait, a catch prompt stays up for extension seconds; clicking it scores, spawns a fish
 * through FishSpawner and may start a fever, during which each release gives a Perfect at once
 * with no wait. The isWait flag blocks new presses until ResetWait clears it.
 */
using GGJ2019;
using UnityEngine;
using UnityEngine.UI;

namespace GGJ2019
{
    public class ButtonCreateFish : MonoBehaviour
    {
        
        [SerializeField] private Transform parentCanvasObject;
    
        [SerializeField] private Slider PowerGuage;

        [SerializeField] private Transform normalPrefab;
        [SerializeField] private Transform goodPrefab;
        [SerializeField] private Transform greatPrefab;
        [SerializeField] private Transform perfectPrefab;

        [SerializeField] private Fisher fisher;

        [SerializeField] private GameObject feverGuage;

        private float power = 0.0f;

        /// <summary>
        /// Running velocity that SmoothDamp reads and updates by ref across frames; OnButtonUp does
        /// not reset it, so a new charge starts from the last velocity.
        /// </summary>
        private float velocity = 0.0f;

        /// <summary>
        /// Seconds the catch prompt stays up after fishHitTime before the round resets on its own.
        /// </summary>
        [SerializeField]
        private float extension = 1.0f;

        [SerializeField]
        private float fishHitTimeMin = 1.0f;

        [SerializeField]
        private float fishHitTimeMax = 30.0f;

        [SerializeField]
        private GameObject fishingButton;

        [SerializeField]
        private GameObject exclamation;

        /// <summary>
        /// Seconds since the cast; compared against fishHitTime and fishHitTime + extension in
        /// Update.
        /// </summary>
        private float waitingTime = 0f;

        private float fishHitTime = 0f;
        
        private bool isWait = false;

        System.Random rand = new System.Random();

        public bool isCharge = false;

        /// <summary>
        /// Swing direction of the gauge; it flips near each end in ChargePower and is set back to
        /// upward on release.
        /// </summary>
        private bool isUpGuage = true;

        private bool fever = false;

        /// <summary>
        /// Grade of the last release, kept until the player clicks the catch prompt.
        /// </summary>
        private FishSpawner.Evaluation evaluation;

        private void Start()
        {
            exclamation.SetActive(false);
            fishingButton.SetActive(false);
        }

        void Update () {
    
            if (isCharge) {
                ChargePower();
            }

            if (!isWait) return;

            waitingTime += Time.deltaTime;
            // The reset check comes first so an ignored prompt closes. Example: with a hit time of
            // 12 s and extension 1, Hit runs every frame from 12 to 13 s, then ResetWait ends the
            // round.
            if (waitingTime > fishHitTime + extension)
            {
                ResetWait();
            }
            else if (waitingTime > fishHitTime)
            {
                Hit();
            }

        }

        /// <summary>
        /// Smooths toward 1 or 0 with a 0.5 s smooth time and a cap of 3 units per second.
        /// Smoothing only approaches its target gradually, so the direction flips at 0.999 and
        /// 0.001 rather than at the exact ends.
        /// </summary>
        void ChargePower () {
            if (isUpGuage) {
                power = Mathf.SmoothDamp(PowerGuage.value, 1.0f, ref velocity, 0.5f, 3.0f);
            } else {
                power = Mathf.SmoothDamp(PowerGuage.value, 0.0f, ref velocity, 0.5f, 3.0f);
            }
            PowerGuage.value = power;
            
            if (power >= 0.999f) {
                isUpGuage = false;
            } else if (power <= 0.001f) {
                isUpGuage = true;
            }
        }

        /// <summary>
        /// Fishing runs before the gauge is zeroed because it grades the current PowerGuage.value.
        /// </summary>
        public void OnButtonUp () {
            if (isWait) return;

            Fishing();
            isCharge = false;
            PowerGuage.value = 0.0f;
            power = 0.0f;
            isUpGuage = true;

            // During fever the float is not recast.
            if (fever) return;

            fisher.StartFishing();
        }

        public void OnButtonDown () {
            if (isWait) return;
            
            isCharge = true;
        }

        void Fishing()
        {

            // Fever skips grading and the wait: it awards 100 at once, shows the prompt
            // immediately, and the click in OnClickFishingButton awards the Perfect score again.
            if (fever)
            {
                Instantiate(perfectPrefab, parentCanvasObject.transform);
                ScoreService.Instance.AddScore(100);
                evaluation = FishSpawner.Evaluation.Perfect;
                exclamation.SetActive(true);
                fishingButton.SetActive(true);
                return;
            }

            // Grades by distance from 0.5: outside 0.25–0.75 is Normal, outside 0.4–0.6 is Good,
            // outside 0.475–0.525 is Great, and anything else is Perfect. Example: 0.58 passes the
            // first two tests but exceeds 0.525, so it is Great.
            if (PowerGuage.value > 0.75 || PowerGuage.value < 0.25)
            {
                Instantiate(normalPrefab, parentCanvasObject.transform);
                evaluation = FishSpawner.Evaluation.Normal;
            }
            else if (PowerGuage.value > 0.6 || PowerGuage.value < 0.4)
            {
                Instantiate(goodPrefab, parentCanvasObject.transform);
                evaluation = FishSpawner.Evaluation.Good;
            }
            else if (PowerGuage.value > 0.525 || PowerGuage.value < 0.475)
            {
                Instantiate(greatPrefab, parentCanvasObject.transform);
                evaluation = FishSpawner.Evaluation.Great;
            }
            else
            {
                Instantiate(perfectPrefab, parentCanvasObject.transform);
                evaluation = FishSpawner.Evaluation.Perfect;
            }

            StartWait();
        }

        private void StartWait()
        {
            // The float overload of Range draws a hit time between min and max seconds, inclusive.
            fishHitTime = UnityEngine.Random.Range(fishHitTimeMin, fishHitTimeMax);
            isWait = true;
        }

        /// <summary>
        /// Score and spawn come before the fever check, so fever catches also count. Only a
        /// non-fever Perfect can roll for fever, and that catch then reels in and resets.
        /// </summary>
        public void OnClickFishingButton()
        {
            GetScore(evaluation);
            FishSpawner.Instance.Spawn(evaluation);
            if (fever)
            {
                this.fishingButton.SetActive(false);
                this.exclamation.SetActive(false);
                return;
            }

            if (evaluation == FishSpawner.Evaluation.Perfect)
            {
                CheckFever();
            }

            fisher.PullFloat();
            ResetWait();
        }

        private void Hit()
        {
            this.exclamation.SetActive(true);
            this.fishingButton.SetActive(true);
        }

        private void ResetWait()
        {
            isWait = false;
            waitingTime = 0;
            fishHitTime = 0;
            this.fishingButton.SetActive(false);
            this.fisher.PullFloat();
            this.exclamation.SetActive(false);
        }

        /// <summary>
        /// Normal, and any value not listed, falls to the default of 5 points.
        /// </summary>
        private void GetScore(FishSpawner.Evaluation evaluation)
        {
            switch (evaluation)
            {
                case FishSpawner.Evaluation.Good:
                    ScoreService.Instance.AddScore(30);
                    break;
                case FishSpawner.Evaluation.Great:
                    ScoreService.Instance.AddScore(75);
                    break;
                case FishSpawner.Evaluation.Perfect:
                    ScoreService.Instance.AddScore(100);
                    break;
                default:
                    ScoreService.Instance.AddScore(5);
                    break;
            }
        }

        private void CheckFever()
        {
            // The integer Range excludes 10, so fever starts on 1 draw in 10.
            if(UnityEngine.Random.Range(0, 10) == 0)
            {
                StartFever();
            }
        }

        private void StartFever()
        {
            BgmController.Instance.SetBgm(1);
            fever = true;
            feverGuage.SetActive(true);
            // Invoke finds StopFever by name; fever music plays at index 1 until the call 45
            // seconds later.
            Invoke("StopFever", 45f);
        }

        private void StopFever()
        {
            fever = false;
            feverGuage.SetActive(false);
            BgmController.Instance.SetBgm(0);
        }

    }
}
