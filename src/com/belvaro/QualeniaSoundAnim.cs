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
            GameObject obj = new GameObject("Sound " + clip.name);
            AudioSource source = obj.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.pitch = pitch;
            source.outputAudioMixerGroup = group;
            source.Play();
            Object.Destroy(obj, clip.length);
        }
    }
}
