using UnityEngine;

/// <summary>
/// Plays a clip on a new object at a position. The object removes itself when the clip ends, unless
/// it loops.
/// </summary>
public class PlaySound : MonoBehaviour
{
    private AudioSource _source;

    public static void SoundPlay(AudioClip clip, float volume, bool loop, float spatialBlend, int priority, Vector3 position)
    {
        GameObject sound = new GameObject(clip.name);

        sound.transform.position = position;

        AudioSource source = sound.AddComponent<AudioSource>();

        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        source.spatialBlend = spatialBlend;
        source.priority = priority;
        source.Play();

        sound.AddComponent<PlaySound>()._source = source;
    }

    void Update ()
    {
        if (!_source.isPlaying)
        {
            Destroy(_source.gameObject);
        }
    }
}
