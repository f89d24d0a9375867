using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class VolumeControlBehaviour : MonoBehaviour
{
    //Handles all the volume controling in the game
    public AudioMixer MainAudioMixer; //Main game master mixer

    //Sliders in the scene
    public Slider EffectsSlider;
    public Slider MusicSlider;

    //Volume storage floats
    float effectsVol;
    float musicVol;

    void Awake()
    {
        InitialiseSliderAndAudio();
    }

    void InitialiseSliderAndAudio()
    {
        //Effects slider initialisation
        EffectsSlider.maxValue = 1; 
        // Keeps the slider above 0, where Log10 would give negative infinity; 0.1 maps to -80 dB.
        EffectsSlider.minValue = 0.1f;
        // First run defaults to full volume, which is 0 dB. This key must match the one
        // SetSfxLevel writes.
        effectsVol = PlayerPrefs.GetFloat("EffectsVolumeLinear", 1);
        EffectsSlider.value = effectsVol;
        //Mixer volume set - converted to logarithmic
        MainAudioMixer.SetFloat("EffectsVolume", LinearToDB(effectsVol));
        
        //Music slider initialisation
        MusicSlider.maxValue = 1; 
        MusicSlider.minValue = 0.1f;
        musicVol = PlayerPrefs.GetFloat("MusicVolumeLinear", 1);
        MusicSlider.value = musicVol;
        //Mixer volume set - converted to logarithmic
        MainAudioMixer.SetFloat("MusicVolume", LinearToDB(musicVol));

    }

    public void SetSfxLevel(float sfxLvl)
    {
        MainAudioMixer.SetFloat("EffectsVolume", LinearToDB(sfxLvl));
        PlayerPrefs.SetFloat("EffectsVolumeLinear", sfxLvl);
        // Writes to disk right away so the level carries over to the next session.
        PlayerPrefs.Save();
    }

    public void SetMusicLevel(float musicLvl)
    {
        MainAudioMixer.SetFloat("MusicVolume", LinearToDB(musicLvl));
        PlayerPrefs.SetFloat("MusicVolumeLinear", musicLvl);
        PlayerPrefs.Save();
    }

    //Converts linear values to log base 10
    private float LinearToDB(float linear)
    {
        // Maps 1 to 0 dB and 0.1 to -80 dB; for example, 0.5 gives about -24 dB.
        return 80.0f * Mathf.Log10(linear);
    }

}
