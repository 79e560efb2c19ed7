using UnityEngine;

/// <summary>
/// Wraps one AudioSource so the environment sound manager can route, play and stop it; Play does
/// not restart a source that is already playing.
/// </summary>
public class AudioSourceBehaviour : MonoBehaviour
{
    public AudioSource audioSource;

    public void Init(AudioSource audioSource)
    {
        this.audioSource = audioSource;
    }

    public void Play()
    {
        if (!audioSource.isPlaying)
        {
            audioSource.Play();
        }
    }

    public void Stop()
    {
        audioSource.Stop();
    }
}
