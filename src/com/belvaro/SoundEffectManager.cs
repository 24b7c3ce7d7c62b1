/*
 * Holds one named sound effect's clip, mixer group, volume and pitch for SoundEffectsController to
 * look up.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace com.belvaro
{
    public class SoundEffectManager : MonoBehaviour
    {
        public SoundEffectName effectName;
        public AudioClip audioClip;
        public AudioMixerGroup mixer;
        public float volume = 1f;
        public float pitch = 1f;
    }
}
