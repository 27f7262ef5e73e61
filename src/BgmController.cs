/*
 * Plays one of the inspector-assigned clips by index through a single audio source; an index past
 * the end of the array is ignored.
 */
using UnityEngine;

namespace GGJ2019
{
    public class BgmController : CFW.SingletonMonoBehaviour<BgmController>
    {

        [SerializeField] private AudioClip[] bgms;

        [SerializeField] private AudioSource audio;

        public void SetBgm(int index)
        {
            if (bgms.Length <= index)
            {
                return;
            }
            audio.clip = bgms[index];
            audio.Play();
        }

    }
}
