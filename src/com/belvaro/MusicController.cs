/*
 * Plays background music through one AudioSource: the intro track first if set, then clips picked
 * at random from the playlist, each run by a PlayMusic coroutine that calls PlayNext when its
 * track ends. Music volume, effects volume and the paused flag are stored preferences, and Start
 * pushes the volumes into the mixer's exposed parameters. Pausing holds both the playing track and
 * any pending start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

namespace com.belvaro
{
    [Serializable]
    public class MusicInfo
    {
        public string id;
        public AudioClip clip;
        public float volume = 1F;
    }

    public class MusicController : MonoBehaviour
    {
        public MusicInfo introMusic;
        public MusicInfo[] musicClips;
        public AudioSource source;
        public AudioMixer mixer;

        private static MusicController _instance;

        /// <summary>
        /// Searched for in the scene and cached once found; while none exists, each access searches
        /// again and returns null.
        /// </summary>
        public static MusicController Instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<MusicController>();
                return _instance;
            }
        }


        #region Music Vars

        private PrefBool _mPaused = new PrefBool("sound.musicPaused", false, false);
        /// <summary>
        /// Volumes are stored as mixer parameter values and start at 0.
        /// </summary>
        private PrefFloat _musicVolume = new PrefFloat("sound.musicVolume", false, 0f);

        private PrefFloat _sfxVolume = new PrefFloat("sound.sfxVolume", false, 0f);


        public float MusicVolume {
            get {
                
                return _musicVolume.Value;
            }
            set {
                _musicVolume.Value = value;
                mixer.SetFloat("musicVolume", value);

            }
        }

        public float SfxVolume {
            get {
                return _sfxVolume.Value;

            }
            set {
                _sfxVolume.Value = value;
                mixer.SetFloat("sfxVolume", value);
            }
        }

        public void Start() {
            // Init the sound
            MusicVolume = _musicVolume.Value;
            SfxVolume = _sfxVolume.Value;

            if (introMusic != null)
            {
                StartCoroutine(PlayMusic(introMusic));
            }
            else if (musicClips.Length > 0)
            {

                PlayNext();
            }
        }

        public void PlayOverride(AudioClip clip)
        {
            PlayOverride(clip, 1f);
        }

        /// <summary>
        /// The override replaces the current track; when it ends, its PlayNext returns to the
        /// playlist.
        /// </summary>
        public void PlayOverride(AudioClip inclip, float invol)
        {
            // The playing track's routine stops, so only the override's PlayNext resumes the playlist.
            StopAllCoroutines();
            StartCoroutine(PlayMusic(new MusicInfo()
            {
                id = "override",
                clip = inclip,
                volume = invol
            }));
        }

        private void PlayNext()
        {

            // A lone clip is replayed each time it ends.
            if (musicClips.Length == 1)
            {
                StartCoroutine(PlayMusic(musicClips[0]));

            }
            else if (musicClips.Length > 1)
            {
                // Random picks repeat until one differs from the entry whose clip is loaded, so
                // with two clips they alternate; after an override no entry matches and any pick
                // is taken.
                var prev = musicClips.FirstOrDefault(x => x.clip == source.clip);
                while (true)
                {
                    var next = musicClips[UnityEngine.Random.Range(0, musicClips.Length)];
                    if (next != prev)
                    {
                        StartCoroutine(PlayMusic(next));
                        break;
                    }
                }
            }
        }

        private IEnumerator PlayMusic(MusicInfo music)
        {
            // While paused nothing starts; the music starts once unpaused.
            while (_mPaused.Value)
            {
                yield return null;
            }
            source.Stop();

            source.clip = music.clip;
            source.volume = music.volume;

            source.Play();
            if (music.clip != null)
            {
                // Time spent paused counts toward this wait; the loop below then holds until the
                // source stops and music is unpaused.
                yield return new WaitForSeconds(music.clip.length);
            }

            while (source.isPlaying || _mPaused.Value)
            {
                //wait for music to finish, or to be unpaused
                yield return null;
            }


            PlayNext();

        }

        /// <summary>
        /// The paused flag is stored under sound.musicPaused, so PlayMusic will not start a track
        /// until UnPause clears it.
        /// </summary>
        public void Pause()
        {
            source.Pause();
            _mPaused.Value = true;
        }

        public void UnPause()
        {
            _mPaused.Value = false;
            source.UnPause();
        }

        #endregion
    }

}
