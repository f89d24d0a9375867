/*
 * Plays the game's audio: layered music, a separate track that replaces the layers after a fade,
 * and pooled one-shot sound effects. Start creates the six effect pools and finds the player ship,
 * so no effect may be played before it runs. The positional overloads use that ship's position to
 * set volume by distance and stereo pan by horizontal offset. Mute and a damage-driven low-pass
 * cutoff go through exposed mixer parameters.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour {

  public AudioMixer MainAudioMixer;

  /// <summary>
  /// Cutoff range used by SetLowPassFromDamage: the max applies at zero damage and the min at full
  /// damage.
  /// </summary>
  public float LowPassMaxFreq;
  public float LowPassMinFreq;

  #region Music
  public AudioSource[] MusicLayers;
  public AudioSource Cycle28Music;

  public float FadeOutTime;
  #endregion //Music

  #region Sound Effects

  public GameObject MediumLaserPrefab;
  public int MediumLaserPoolNum;
  private FastPool mediumLaserPool;

  public GameObject SmallLaserPrefab;
  public int SmallLaserPoolNum;
  private FastPool smallLaserPool;

  public GameObject TurretLaserPrefab;
  public int TurretLaserPoolNum;
  private FastPool turretLaserPool;

  public GameObject ExplosionPrefab;
  public int ExplosionPoolNum;
  private FastPool explosionPool;

  public GameObject DingPrefab;
  public int DingPoolNum;
  private FastPool dingPool;

  public GameObject ImpactPrefab;
  public int ImpactPoolNum;
  private FastPool impactPool;

  #endregion //Sound Effects

  private GameObject lastSound;
  private Transform playerTransform;
  /// <summary>
  /// Scratch value shared by GetVolumeScale and GetPanStereo; each call overwrites it before
  /// reading it.
  /// </summary>
  private float tFloat;

  private void Start() {

    mediumLaserPool = FastPoolManager.GetPool(MediumLaserPoolNum, MediumLaserPrefab, true);
    smallLaserPool = FastPoolManager.GetPool(SmallLaserPoolNum, SmallLaserPrefab, true);
    turretLaserPool = FastPoolManager.GetPool(TurretLaserPoolNum, TurretLaserPrefab, true);
    explosionPool = FastPoolManager.GetPool(ExplosionPoolNum, ExplosionPrefab, true);
    dingPool = FastPoolManager.GetPool(DingPoolNum, DingPrefab, true);
    impactPool = FastPoolManager.GetPool(ImpactPoolNum, ImpactPrefab, true);

    playerTransform = GameObject.Find("PlayerShip").GetComponent<Transform>();

  }

  public void MuteSoundEffects() {
    // Sets the exposed mixer parameter to -80 dB; nothing in this class raises it again.
    MainAudioMixer.SetFloat("EffectsVolume", -80f);
  }

  public void StartCycle28Music() {
    // The guard makes repeat calls do nothing while the track plays. The layers tween to zero
    // volume but are not stopped, and PlayDelayed starts the track as that tween ends.
    if (!Cycle28Music.isPlaying) {
      for (int i = 0; i < MusicLayers.Length; i++) {
        MusicLayers[i].DOFade(0f, FadeOutTime).SetEase(Ease.OutQuad);
      }
      Cycle28Music.PlayDelayed(FadeOutTime);
    }
  }

  public void StartMusic() {
    for (int i = 0; i < MusicLayers.Length; i++) {
      MusicLayers[i].Play();
    }
  }

  public void PauseMusic() {
    for (int i = 0; i < MusicLayers.Length; i++) {
      MusicLayers[i].Pause();
    }
  }

  public void UnPauseMusic() {
    for (int i = 0; i < MusicLayers.Length; i++) {
      MusicLayers[i].UnPause();
    }
  }


  #region Play Sound Effect

  public void PlaySmallLaser() {
    lastSound = smallLaserPool.FastInstantiate();
    lastSound.GetComponent<OneFireAudioBehaviour>().Play();
  }

  /// <summary>
  /// Positional overloads lower the volume with distance from the player and pan by horizontal
  /// offset; the plain overloads skip that scaling.
  /// </summary>
  public void PlaySmallLaser(Vector2 pos) {
    lastSound = smallLaserPool.FastInstantiate();
    lastSound.GetComponent<OneFireAudioBehaviour>().PlayAtScaledVolume(GetVolumeScale(pos), GetPanStereo(pos));
  }

  public void PlayMediumLaser() {
    lastSound = mediumLaserPool.FastInstantiate();
    lastSound.GetComponent<OneFireAudioBehaviour>().Play();
  }

  public void PlayMediumLaser(Vector2 pos) {
    lastSound = mediumLaserPool.FastInstantiate();
    lastSound.GetComponent<OneFireAudioBehaviour>().PlayAtScaledVolume(GetVolumeScale(pos), GetPanStereo(pos));
  }

  public void PlayTurretLaser() {
    lastSound = turretLaserPool.FastInstantiate();
    lastSound.GetComponent<OneFireAudioBehaviour>().Play();
  }

  public void PlayTurretLaser(Vector2 pos) {
    lastSound = turretLaserPool.FastInstantiate();
    lastSound.GetComponent<OneFireAudioBehaviour>().PlayAtScaledVolume(GetVolumeScale(pos), GetPanStereo(pos));
  }

  public void PlayExplosion() {
    lastSound = explosionPool.FastInstantiate();
    lastSound.GetComponent<OneFireAudioBehaviour>().Play();
  }

  public void PlayExplosion(Vector2 pos) {
    lastSound = explosionPool.FastInstantiate();
    lastSound.GetComponent<OneFireAudioBehaviour>().PlayAtScaledVolume(GetVolumeScale(pos), GetPanStereo(pos));
  }

  public void PlayImpact() {
    lastSound = impactPool.FastInstantiate();
    lastSound.GetComponent<OneFireAudioBehaviour>().Play();
  }

  public void PlayImpact(Vector2 pos) {
    lastSound = impactPool.FastInstantiate();
    lastSound.GetComponent<OneFireAudioBehaviour>().PlayAtScaledVolume(GetVolumeScale(pos), GetPanStereo(pos));
  }

  public void PlayDingAtPitch(float pitch) {
    lastSound = dingPool.FastInstantiate();
    lastSound.GetComponent<OneFireAudioBehaviour>().Play(pitch);
  }

  #endregion //Play Sound Effect

  #region Set Pitch/Volume/Pan

  public void SetLowPassFromDamage(float damage) {
    // Linear map from damage to cutoff. With a min of 1000 and a max of 5000, damage 0.25 gives
    // 0.75 × 4000 + 1000 = 4000. The input is not clamped.
    SetEffectsLowPassFreq((1f - damage) * (LowPassMaxFreq - LowPassMinFreq) + LowPassMinFreq);
  }

  private void SetEffectsLowPassFreq(float effectsLowPassFreq) {
    MainAudioMixer.SetFloat("EffectsLowPassFreq", effectsLowPassFreq);
  }

  private float GetVolumeScale(Vector2 pos) {
    // Falls linearly from 1 at the player to 0 at one screen diagonal. With a diagonal of 20 world
    // units, a sound 5 units away gets 1 - 5/20 = 0.75.
    tFloat = Vector2.Distance(pos, playerTransform.position);
    tFloat = 1f - tFloat / CameraFollow2D.ScreenDiagInWorld;
    return tFloat;
  }

  private float GetPanStereo(Vector2 pos) {
    // The offset is divided by half the diagonal and then clamped to -1..1. With a diagonal of 20,
    // a sound 5 units to the right gives 0.5, and one 15 units to the left gives -1.5, clamped to
    // -1.
    tFloat = pos.x - playerTransform.position.x;
    tFloat /= 0.5f * CameraFollow2D.ScreenDiagInWorld;
    tFloat = Mathf.Clamp(tFloat, -1f, 1f);
    return tFloat;
  }

  #endregion //Set Pitch/Volume/Pan
}
