/*
 * Mixes three music layers through exposed AudioMixer parameters, all set to FullVolume at Start.
 * Each Increase method tweens its own layer to FullVolume and the other two to DippedVolume over
 * EaseTime. The matching Decrease method raises only the other two, because its own layer is
 * already full. Each Start…Event method runs an Increase, then calls the matching Decrease by name
 * after EventTime seconds.
 */
using UnityEngine;
using UnityEngine.Audio;
using DG.Tweening;

public class MusicManagerBehaviour : MonoBehaviour
{
    public AudioMixer MainAudioMixer;

    public float FullVolume;
    public float DippedVolume;
    public float EaseTime;
    public float EventTime;

	// Use this for initialization
	void Start () {
		// These names must match the mixer's exposed parameters; SetFloat changes nothing for a
		// name that is not exposed.
		MainAudioMixer.SetFloat("ElectronicVolume", FullVolume);
        MainAudioMixer.SetFloat("OrchestraVolume", FullVolume);
        MainAudioMixer.SetFloat("PercussionVolume", FullVolume);
    }
	
    public void StartElectronicEvent()
    {
        IncreaseElectronic();
        // Invoke looks the method up by name, so renaming a Decrease method stops the delayed
        // call. Each event schedules its own call, and overlapping events do not cancel each
        // other's.
        Invoke("DecreaseElectronic",EventTime);
    }

    public void StartOrchestraEvent()
    {
        IncreaseOrchestra();
        Invoke("DecreaseOrchestra", EventTime);
    }

    public void StartPercussionEvent()
    {
        IncreasePercussion();
        Invoke("DecreasePercussion", EventTime);
    }


    public void IncreaseElectronic()
    {
        MainAudioMixer.DOSetFloat("ElectronicVolume", FullVolume, EaseTime).SetEase(Ease.OutExpo);
        MainAudioMixer.DOSetFloat("OrchestraVolume", DippedVolume, EaseTime).SetEase(Ease.OutExpo);
        MainAudioMixer.DOSetFloat("PercussionVolume", DippedVolume, EaseTime).SetEase(Ease.OutExpo);
    }

    public void IncreaseOrchestra()
    {
        MainAudioMixer.DOSetFloat("OrchestraVolume", FullVolume, EaseTime).SetEase(Ease.OutExpo);
        MainAudioMixer.DOSetFloat("ElectronicVolume", DippedVolume, EaseTime).SetEase(Ease.OutExpo);
        MainAudioMixer.DOSetFloat("PercussionVolume", DippedVolume, EaseTime).SetEase(Ease.OutExpo);
    }

    public void IncreasePercussion()
    {
        MainAudioMixer.DOSetFloat("PercussionVolume", FullVolume, EaseTime).SetEase(Ease.OutExpo);
        MainAudioMixer.DOSetFloat("ElectronicVolume", DippedVolume, EaseTime).SetEase(Ease.OutExpo);
        MainAudioMixer.DOSetFloat("OrchestraVolume", DippedVolume, EaseTime).SetEase(Ease.OutExpo);
    }

    /// <summary>
    /// After an electronic event the orchestra and percussion layers return from DippedVolume to
    /// FullVolume, restoring the even mix.
    /// </summary>
    public void DecreaseElectronic()
    {
        MainAudioMixer.DOSetFloat("OrchestraVolume", FullVolume, EaseTime).SetEase(Ease.OutExpo);
        MainAudioMixer.DOSetFloat("PercussionVolume", FullVolume, EaseTime).SetEase(Ease.OutExpo);
    }

    public void DecreaseOrchestra()
    {
        MainAudioMixer.DOSetFloat("ElectronicVolume", FullVolume, EaseTime).SetEase(Ease.OutExpo);
        MainAudioMixer.DOSetFloat("PercussionVolume", FullVolume, EaseTime).SetEase(Ease.OutExpo);
    }

    public void DecreasePercussion()
    {
        MainAudioMixer.DOSetFloat("ElectronicVolume", FullVolume, EaseTime).SetEase(Ease.OutExpo);
        MainAudioMixer.DOSetFloat("OrchestraVolume", FullVolume, EaseTime).SetEase(Ease.OutExpo);
    }
}
