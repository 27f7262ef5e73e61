/*
 * Bootstraps play: Start seeds Unity's random generator, loads save data and moves to the Game
 * scene. Update also counts off whole seconds unless Through has toggled wait on.
 */
using System;
using GGJ2019.Services;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GGJ2019
{
    public class Engine : MonoBehaviour
    {
        private float elapsed;

        private bool wait;

        private void Start()
        {
            Initialize();
        }

        private void Update()
        {
            if (!wait)
            {
                WaitHit();
            }
        }

        private void Initialize()
        {
            // Millisecond ranges over 0–999, so only a thousand distinct seeds arise.
            UnityEngine.Random.InitState(DateTime.Now.Millisecond);
            // Loads saves before the scene move so the book and BookService find SaveData filled.
            SaveService.Instance.Load();
            CFW.SceneService.Instance.Move(new Scenes.Game.Game.Context());
        }

        private void WaitHit()
        {
            elapsed += Time.deltaTime;
            if (elapsed < 1.0f)
            {
                return;
            }
            // Subtracting rather than zeroing keeps the leftover fraction, so ticks stay one
            // second apart.
            elapsed -= 1.0f;
            if (UnityEngine.Random.Range(0, 10) < 5)
            {
                return;
            }
            
        }

        // For debug
        public void Through()
        {
            // While wait is true, Update skips WaitHit.
            this.wait = !wait;
        }
    }
}
