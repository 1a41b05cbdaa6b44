/*
 * AudioManager keeps one looping source for the music, made in Awake, and adds one source per
 * distinct effect clip the first time that clip plays, reusing it after that. Both PlaySFX
 * overloads lead to Play, which does the clip lookup, the restart rule and the volume. Effects
 * given by name are loaded from Resources once and then cached. Stop, pause and fade act only on
 * sources that already exist, and a new fade stops the one still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using com.kleberswf.lib.core;

namespace GARRETRA
{
    /// <summary>
    /// A sound as the scenes set it: the clip, or a path to fetch it from, and its volume.
    /// </summary>
    [Serializable]
    public class AudioDetail
    {
        public AudioClip Clip;
        public string AudioPath;
        [Range(0f, 1f)]
        public float Volume = 1f;
    }

    /// <summary>
    /// Plays the background music and the sound effects: one source for the music, one source per playing
    /// effect. Named effects (e.g. "select") are clips under Resources/SFX.
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        /// <summary>
        /// Prefix of the Resources path; with the name "select" the clip is loaded from SFX/select.
        /// </summary>
        private const string SFXPath = "SFX/";

        private AudioSource _bgm;
        /// <summary>
        /// Keyed by clip, so two AudioDetails with the same clip share one source and the last
        /// volume set.
        /// </summary>
        private readonly Dictionary<AudioClip, AudioSource> _sfx = new Dictionary<AudioClip, AudioSource>();
        /// <summary>
        /// The load result is cached even when it is null, so a name with no clip is looked up in
        /// Resources only once.
        /// </summary>
        private readonly Dictionary<string, AudioClip> _namedClips = new Dictionary<string, AudioClip>();
        private Coroutine _fade;

        protected override void Awake()
        {
            base.Awake();
            // The music source is made here, so PlayBGM, StopAll, Pause and FadeBGM all need Awake
            // to have run first.
            _bgm = gameObject.AddComponent<AudioSource>();
            _bgm.loop = true;
        }

        public void PlayBGM(AudioClip clip)
        {
            _bgm.clip = clip;
            _bgm.Play();
        }

        public void PlaySFX(string sfxName, bool restart = true)
        {
            AudioClip clip;
            if (!_namedClips.TryGetValue(sfxName, out clip))
            {
                clip = Resources.Load<AudioClip>(SFXPath + sfxName);
                // A failed load is stored as null; Play then returns without making a source.
                _namedClips[sfxName] = clip;
            }
            Play(clip, 1f, restart);
        }

        public void PlaySFX(AudioDetail audio, bool restart = true)
        {
            if (audio == null || audio.Clip == null)
                return;
            Play(audio.Clip, audio.Volume, restart);
        }

        /// <summary>With restart off, an effect that is still playing goes on instead of starting over.</summary>
        private void Play(AudioClip clip, float volume, bool restart)
        {
            if (clip == null)
                return;

            AudioSource source;
            if (!_sfx.TryGetValue(clip, out source))
            {
                source = gameObject.AddComponent<AudioSource>();
                source.clip = clip;
                _sfx[clip] = source;
            }
            // With restart off and the clip still playing, the call is ignored entirely, including
            // its new volume.
            if (source.isPlaying && !restart)
                return;

            source.volume = volume;
            source.Play();
        }

        public bool IsPlaying(string sfxName)
        {
            AudioClip clip;
            AudioSource source;
            // False for a name never passed to PlaySFX(string), or whose clip failed to load.
            return _namedClips.TryGetValue(sfxName, out clip) && clip != null && _sfx.TryGetValue(clip, out source) && source.isPlaying;
        }

        public void StopSFX(AudioDetail audio)
        {
            AudioSource source;
            if (audio != null && audio.Clip != null && _sfx.TryGetValue(audio.Clip, out source))
                source.Stop();
        }

        public void StopAllSFX()
        {
            foreach (AudioSource source in _sfx.Values)
                source.Stop();
        }

        public void StopAll()
        {
            StopAllSFX();
            _bgm.Stop();
        }

        public void Pause()
        {
            _bgm.Pause();
            // Pause stops the effects as well as the music, while UnPause resumes only the music.
            foreach (AudioSource source in _sfx.Values)
                source.Pause();
        }

        public void UnPause()
        {
            _bgm.UnPause();
        }

        /// <summary>Brings the music's volume to the target over the duration, then calls back.</summary>
        public void FadeBGM(float volume, float duration, UnityAction onComplete)
        {
            // Stopping the running fade keeps two fades from writing the volume in the same frame;
            // the onComplete of the stopped fade is never called.
            if (_fade != null)
                StopCoroutine(_fade);
            _fade = StartCoroutine(DoFadeBGM(volume, duration, onComplete));
        }

        private IEnumerator DoFadeBGM(float volume, float duration, UnityAction onComplete)
        {
            float from = _bgm.volume;
            float time = 0f;
            // Example: a fade from 1 to 0 over 2 s at 0.5 s per frame gives 0.75, 0.5, 0.25 and
            // then 0. With a zero or negative duration the loop never runs.
            while (time < duration)
            {
                time += Time.deltaTime;
                _bgm.volume = Mathf.Lerp(from, volume, time / duration);
                yield return null;
            }
            // Needed for the case where the loop never ran, such as a zero duration.
            _bgm.volume = volume;
            // Cleared before the callback runs, so a FadeBGM started from onComplete keeps its new
            // handle.
            _fade = null;

            if (onComplete != null)
                onComplete();
        }
    }
}
