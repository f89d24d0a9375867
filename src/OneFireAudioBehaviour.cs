/*
 * Plays one random clip from MyClip on a pooled object and returns the object to its FastPool once
 * the source stops. Each Play variant resets volume and pitch from the fields, or from a passed
 * pitch, and optionally adds a random offset. Some variants also scale the volume or set the
 * stereo pan. FixedUpdate releases the object on any physics step where the source is silent, so
 * Play should be called as soon as the object is taken.
 */
using UnityEngine;

public class OneFireAudioBehaviour : MonoBehaviour
{
    public float Volume;
    public float Pitch;

    public float VolumeRandomNess;
    public float PitchRandomNess;

    public bool AddRandomNess;

    public AudioClip[] MyClip;
    public AudioSource MySource;

    public GameObject MyPrefab;
    public int PoolNum;
    private FastPool myPool;

    // Use this for initialization
    void Start ()
    {
        // MyClip needs at least one clip, or indexing here and in every Play variant fails.
        MySource.clip = MyClip[0];
        myPool = FastPoolManager.GetPool(PoolNum, MyPrefab, true);
    }

    public void Play()
    {
        // The integer Random.Range excludes its maximum, so any index from 0 to Length - 1 can be
        // picked.
        MySource.clip = MyClip[Random.Range(0, MyClip.Length)];
        MySource.volume = Volume;
        MySource.pitch = Pitch;
        if (AddRandomNess == true)
        {
            // The offset is a fraction of the base value: Volume 0.8 and VolumeRandomNess 0.2 give
            // ±0.1 × 0.8, so volume lands in 0.72 to 0.88.
            MySource.volume = MySource.volume + Random.Range((-0.5f * VolumeRandomNess),(0.5f * VolumeRandomNess))*Volume;
            MySource.pitch = MySource.pitch + Random.Range((-0.5f * PitchRandomNess), (0.5f * PitchRandomNess)) * Pitch;
        }
        MySource.Play();
    }

    public void Play(float pitch)
    {
        MySource.clip = MyClip[Random.Range(0, MyClip.Length)];
        MySource.volume = Volume;
        MySource.pitch = pitch;
        if (AddRandomNess == true)
        {
            MySource.volume = MySource.volume + Random.Range((-0.5f * VolumeRandomNess), (0.5f * VolumeRandomNess)) * Volume;
            // Here the pitch offset scales with the passed pitch rather than the Pitch field.
            MySource.pitch = MySource.pitch + Random.Range((-0.5f * PitchRandomNess), (0.5f * PitchRandomNess)) * pitch;
        }
        MySource.Play();
    }

    public void PlayAtScaledVolume(float volumeScale)
    {
        MySource.clip = MyClip[Random.Range(0, MyClip.Length)];
        MySource.volume = Volume;
        MySource.pitch = Pitch;
        if (AddRandomNess == true)
        {
            MySource.volume = MySource.volume + Random.Range((-0.5f * VolumeRandomNess), (0.5f * VolumeRandomNess)) * Volume;
            MySource.pitch = MySource.pitch + Random.Range((-0.5f * PitchRandomNess), (0.5f * PitchRandomNess)) * Pitch;
        }
        // Scaling comes after the random offset: 0.72 to 0.88 with volumeScale 0.5 becomes 0.36 to
        // 0.44.
        MySource.volume = MySource.volume * volumeScale;
        MySource.Play();
    }

    public void PlayAtScaledVolume(float volumeScale,float panStereo)
    {
        MySource.clip = MyClip[Random.Range(0, MyClip.Length)];
        // panStereo is not reset by the other Play variants, so the pan stays on the source for
        // later calls.
        MySource.panStereo = panStereo;
        MySource.volume = Volume;
        MySource.pitch = Pitch;
        if (AddRandomNess == true)
        {
            MySource.volume = MySource.volume + Random.Range((-0.5f * VolumeRandomNess), (0.5f * VolumeRandomNess)) * Volume;
            MySource.pitch = MySource.pitch + Random.Range((-0.5f * PitchRandomNess), (0.5f * PitchRandomNess)) * Pitch;
        }
        MySource.volume = MySource.volume * volumeScale;
        MySource.Play();
    }

    void FixedUpdate ()
    {
        // Also true before Play has ever run, so the object is released if nothing plays on its
        // first physics step.
        if(!MySource.isPlaying)
        {
            Kill();
        }
    }

    private void Kill()
    {
        myPool.FastDestroy(gameObject);
    }
}
