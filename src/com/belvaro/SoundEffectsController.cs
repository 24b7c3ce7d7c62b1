/*
 * Plays named sound effects by finding the scene's SoundEffectManager components, indexing them by
 * effect name, and passing the chosen one's clip, volume, mixer group and pitch to
 * QualeniaSoundAnim.PlaySound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace com.belvaro
{
    public class SoundEffectsController : MonoBehaviour
    {
        private QualeniaLog mLogger = QualeniaLogger.GetLog("SoundEffectsController");
        private static SoundEffectsController _instance;

        public static SoundEffectsController Instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<SoundEffectsController>();

                return _instance;
            }
        }

        private Dictionary<SoundEffectName, SoundEffectManager> _effectsList;

        public void PlayEffect(SoundEffectName name)
        {
            mLogger.Log("[PlayEffect] " + name);
            if (name == SoundEffectName.none)
                return; // valid input "none" therefore skipping the lookup
            var se = GetEffect(name);
            if (se != null)
            {
                QualeniaSoundAnim.PlaySound(se.audioClip, se.volume, se.mixer, se.pitch);
            }
        }

        /// <summary>
        /// Builds the index on first use only, so effect components added to the scene later are
        /// never found; an unknown name logs a warning and returns null.
        /// </summary>
        private SoundEffectManager GetEffect(SoundEffectName name)
        {
            if (_effectsList == null)
            {
                InitEffects();
            }
            if (_effectsList.ContainsKey(name))
            {
                return _effectsList[name];
            }

            mLogger.LogWarning("Effect [" + name + "] is not found in SoundEffectsController");
            return null;
        }

        private void InitEffects()
        {
            _effectsList = new Dictionary<SoundEffectName, SoundEffectManager>();
            var allEffects = FindObjectsOfType<SoundEffectManager>();
            for (var i = 0; i < allEffects.Length; i++)
            {
                // Dictionary.Add throws if two components share an effect name.
                _effectsList.Add(allEffects[i].effectName, allEffects[i]);
            }
        }
    }

}
