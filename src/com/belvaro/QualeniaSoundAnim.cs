using UnityEngine;
using UnityEngine.Audio;

namespace com.belvaro
{
    public class QualeniaSoundAnim
    {
        /// <summary>
        /// Plays a clip once on its own source, which goes away when the clip has played.
        /// </summary>
        public static void PlaySound(AudioClip clip, float volume, AudioMixerGroup group, float pitch)
        {
            if (clip == null)
            {
                return;
            }
            GameObject soundObject = new GameObject("Sound " + clip.name);
            AudioSource source = soundObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.pitch = pitch;
            source.outputAudioMixerGroup = group;
            source.Play();
            Object.Destroy(soundObject, clip.length);
        }
    }
}
