/*
 * Collects the audio of an environment as it is about to be published, routes it to envMixerGroup,
 * and plays or stops it. On OverEnvironmentWillChange, null clears both lists. A root
 * AudioSourceBehaviour is used alone if present. Otherwise child behaviours replace the list, and
 * the remaining AudioSources are sorted: video-player sources go to videoAudioSource, and every
 * other source is wrapped in a behaviour. On OverEnvironmentChanging, everything is played or
 * stopped according to the virtual GetIfShouldPlay. Volume is driven through the mixer parameter
 * "EnvVolume".
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

namespace LorlaRo
{
    public class EnvironmentSoundManager : MonoBehaviour
    {
        public static EnvironmentSoundManager main;
        [Header("EnvironmentSoundManager")]
        public AnimationCurve volumeCurve;
        /// <summary>
        /// x and y are the mixer values that curve outputs of 0 and 1 map to.
        /// </summary>
        public Vector2 minMaxBustVolume;

        [Header("Audio")]
        public List<AudioSourceBehaviour> envAudio = new List<AudioSourceBehaviour>();
        public List<AudioSource> videoAudioSource = new List<AudioSource>();
        public AudioMixerGroup envMixerGroup;
        /// <summary>
        /// Starts at -80, the same level AdjustVolume uses for silence. RestorePreviewsVolume
        /// writes this if AdjustVolume never stored a value.
        /// </summary>
        protected float storedVolume = -80;

        public bool IsAudioActive => envAudio.Count > 0 || videoAudioSource.Count > 0;

        /// <summary>
        /// Subscribes to static events, so it works with whichever EnvironmentManager is active.
        /// OnDestroy unsubscribes.
        /// </summary>
        protected virtual void Awake()
        {
            main = this;
            EnvironmentManager.OverEnvironmentChanging += OnSelderexLiveEventEnvironmentChanging;
            EnvironmentManager.OverEnvironmentWillChange += OnSelderexLiveEventEnvironmentWillChange;
        }

        protected virtual void OnDestroy()
        {
            EnvironmentManager.OverEnvironmentChanging -= OnSelderexLiveEventEnvironmentChanging;
            EnvironmentManager.OverEnvironmentWillChange -= OnSelderexLiveEventEnvironmentWillChange;
        }

        protected void Start()
        {

            ClearEnvAudio();
        }

        /// <summary>
        /// Playback is decided only when a real environment is published. Null is handled by the
        /// will-change handler.
        /// </summary>
        protected void OnSelderexLiveEventEnvironmentChanging(OverEnvironment overEnvironment)
        {
            if (overEnvironment != null)
            {
                CheckIfPlayAllAudio();
            }
        }

        protected void OnSelderexLiveEventEnvironmentWillChange(OverEnvironment eventEnvironment)
        {
            if (eventEnvironment != null)
            {
                // This path adds one behaviour and returns without clearing the lists. Entries
                // from earlier calls stay unless a null change cleared them.
                if (eventEnvironment.audioSourceBehaviour != null)
                {
                    AddEnvAudio(eventEnvironment.audioSourceBehaviour);
                    return;
                }

                // Passing true includes inactive children.
                var audioSourceBehaviours = eventEnvironment.GetComponentsInChildren<AudioSourceBehaviour>(true);

                if (audioSourceBehaviours != null && audioSourceBehaviours.Length > 0)
                {
                    // Overwrite clears both lists first. Each behaviour is added without a play
                    // check, so playback waits for the Changing event.
                    AddEnvAudio(new List<AudioSourceBehaviour>(audioSourceBehaviours), true);
                }

                var audioSources = eventEnvironment.GetComponentsInChildren<AudioSource>(true);

                // A source already wrapped by a listed behaviour is skipped. Sources on a
                // VideoPlayer go to the video list, and all others get a behaviour.
                foreach (var audioSourceToAdd in audioSources)
                {
                    if (envAudio.Any((x) => x.audioSource == audioSourceToAdd))
                    {
                        continue;
                    }
                    if (audioSourceToAdd.GetComponent<UnityEngine.Video.VideoPlayer>() != null)
                    {
                        AddEnvVideoAudio(audioSourceToAdd);
                        continue;
                    }

                    var absCandidate = audioSourceToAdd.gameObject.GetComponent<AudioSourceBehaviour>();
                    if (absCandidate == null)
                    {
                        absCandidate = audioSourceToAdd.gameObject.AddComponent<AudioSourceBehaviour>();
                        absCandidate.Init(audioSourceToAdd);
                    }
                    AddEnvAudio(absCandidate);
                }
            }
            else
            {
                ClearEnvAudio();
            }
        }

        protected void CheckIfPlayAllAudio()
        {
            var shouldPlay = GetIfShouldPlay();
            ToggleAudio(shouldPlay);
        }

        /// <summary>
        /// The base class always plays. Subclasses can override this to gate playback.
        /// </summary>
        protected virtual bool GetIfShouldPlay()
        {
            return true;
        }

        /// <summary>
        /// Video sources are toggled only when envAudio has at least one entry. Behaviours on
        /// inactive objects are neither played nor stopped.
        /// </summary>
        public void ToggleAudio(bool isOn)
        {
            if (envAudio != null && envAudio.Count > 0)
            {
                foreach (AudioSourceBehaviour audio in envAudio)
                {
                    if (audio != null)
                    {
                        if (audio.gameObject.activeSelf && audio.gameObject.activeInHierarchy)
                        {
                            if (isOn)
                            {
                                audio.Play();
                            }
                            else
                            {
                                audio.Stop();
                            }
                        }
                    }
                }

                foreach (AudioSource videoAudio in videoAudioSource)
                {
                    if (videoAudio != null)
                    {
                        videoAudio.enabled = isOn;
                    }
                }
            }
        }

        public void ToggleAudio(bool isOn, AudioSourceBehaviour audioSourceBehaviour)
        {

            if (audioSourceBehaviour != null)
            {
                if (audioSourceBehaviour.gameObject.activeSelf && audioSourceBehaviour.gameObject.activeInHierarchy)
                {
                    if (isOn)
                    {
                        audioSourceBehaviour.Play();
                    }
                    else
                    {
                        audioSourceBehaviour.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Video audio is switched by enabling or disabling the component rather than by Play or
        /// Stop.
        /// </summary>
        public void ToggleAudio(bool isOn, AudioSource audioSource)
        {

            if (audioSource != null)
            {
                audioSource.enabled = isOn;
            }
        }

    /// <summary>
    /// The current level is saved before the new one is set, so RestorePreviewsVolume can undo it.
    /// Calling this twice saves the first adjusted level. Example: if the curve gives 0.5 and
    /// minMaxBustVolume is (-40, 0), the level becomes -20. A curve output of 0 gives -80.
    /// </summary>
    public void AdjustVolume(float normalizedVolume)
    {
        if (envMixerGroup != null)
        {
            envMixerGroup.audioMixer.GetFloat("EnvVolume", out storedVolume);
            if (volumeCurve.Evaluate(normalizedVolume) == 0)
            {
                envMixerGroup.audioMixer.SetFloat("EnvVolume", -80);
            }
            else
            {
                envMixerGroup.audioMixer.SetFloat("EnvVolume", Mathf.Lerp(minMaxBustVolume.x, minMaxBustVolume.y, volumeCurve.Evaluate(normalizedVolume)));
            }
        }
    }

    public void RestorePreviewsVolume()
    {
        if (envMixerGroup != null)
        {
            envMixerGroup.audioMixer.SetFloat("EnvVolume", storedVolume);
        }
    }

    /// <summary>
    /// The source is routed to envMixerGroup even when the behaviour was already listed.
    /// </summary>
    public void AddEnvAudio(AudioSourceBehaviour audioSourceBehaviour, bool forceCheckIfPlay = false)
    {
        if (!envAudio.Contains(audioSourceBehaviour))
        {
            envAudio.Add(audioSourceBehaviour);
        }
        audioSourceBehaviour.audioSource.outputAudioMixerGroup = envMixerGroup;
        if (forceCheckIfPlay)
        {
            var shouldPlay = GetIfShouldPlay();
            ToggleAudio(shouldPlay, audioSourceBehaviour);
        }
    }

    public void AddEnvVideoAudio(AudioSource audioSource, bool forceCheckIfPlay = false)
    {
        if (!videoAudioSource.Contains(audioSource))
        {
            videoAudioSource.Add(audioSource);
        }

        audioSource.outputAudioMixerGroup = envMixerGroup;
        if (forceCheckIfPlay)
        {
            var shouldPlay = GetIfShouldPlay();
            ToggleAudio(shouldPlay, audioSource);
        }
    }

    public void AddEnvAudio(List<AudioSourceBehaviour> audioSources, bool overwrite)
    {
        if (overwrite)
        {
            ClearEnvAudio();
        }

        foreach (AudioSourceBehaviour audioSource in audioSources)
        {
            AddEnvAudio(audioSource);
        }
    }

    public void ClearEnvAudio()
    {
        envAudio.Clear();
        videoAudioSource.Clear();
    }
}
}
