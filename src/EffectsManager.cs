/*
 * Spawns pooled explosion and debris particle effects, shakes the camera more the closer an
 * explosion is to it, plays explosion sounds and can briefly slow game time. Start resets the time
 * scale and builds both pools and the wait object, so the spawn methods and Sleep rely on it
 * having run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectsManager : MonoBehaviour
{
    public SoundManager Sm;
    public CameraFollow2D Cf;

    public float SleepDuration;

    public GameObject SmallExplosion;
    public int SmallExplosionNum;
    public float SmallExplosionShake;

    public GameObject DebrisEffect;
    public int DebrisEffectNum;

    /// <summary>
    /// The slowdown factor used by Sleep, which also scales the wait length built in Start.
    /// </summary>
    private float timeDelayScale = 0.1f;

    private FastPool smallExplosionPool;
    private FastPool debrisEffectPool;

    private GameObject lastEffect;

    private WaitForSeconds sleepWait;

    private Vector3 v3Temp;
    private float screenShakeCoefficient;

    // Use this for initialization
    void Start ()
    {
        Time.timeScale = 1f;

        smallExplosionPool = FastPoolManager.GetPool(SmallExplosionNum, SmallExplosion, true);
        debrisEffectPool = FastPoolManager.GetPool(DebrisEffectNum, DebrisEffect, true);

        // The wait runs in scaled time, so multiplying by the slowdown factor keeps the real pause
        // near SleepDuration; for example, SleepDuration 0.5 gives WaitForSeconds(0.05), which
        // lasts about 0.5 real seconds at timeScale 0.1.
        sleepWait = new WaitForSeconds(SleepDuration * timeDelayScale);
    }

    public void Sleep()
    {
        StartCoroutine(SleepCoroutine());
    }

    IEnumerator SleepCoroutine()
    {
        Time.timeScale = timeDelayScale;
        yield return sleepWait;
        Time.timeScale = 1F;
    }

    public void SetOffManyExplosions(Transform[] tr)
    {
        for (int i = 0; i < tr.Length; i++)
        {
            SetOffSmallExplosion(tr[i].position);

            v3Temp.x = tr[i].position.x - Cf.Cam.transform.position.x;
            v3Temp.y = tr[i].position.y - Cf.Cam.transform.position.y;
            v3Temp.z = tr[i].position.z - Cf.Cam.transform.position.z;

            screenShakeCoefficient = 1f - (Vector3.Magnitude(v3Temp) / CameraFollow2D.ScreenDiagInWorld);
            screenShakeCoefficient = Mathf.Max(0, screenShakeCoefficient);
            Cf.AddShake(screenShakeCoefficient * SmallExplosionShake);

            Sm.PlayExplosion(tr[i].position);
        }
    }

    public void SetOffSmallExplosion(Vector3 pos)
    {
        lastEffect = smallExplosionPool.FastInstantiate(pos, Quaternion.identity, null);
        lastEffect.GetComponent<ParticleOneShotDestroy>().FireParticles(true);

        v3Temp.x = pos.x - Cf.Cam.transform.position.x;
        v3Temp.y = pos.y - Cf.Cam.transform.position.y;
        v3Temp.z = pos.z - Cf.Cam.transform.position.z;

        // Shake falls off linearly with distance from the camera and is clamped at zero, so at
        // half the screen diagonal the coefficient is 0.5, and at or beyond the full diagonal it
        // is 0.
        screenShakeCoefficient = 1f - (Vector3.Magnitude(v3Temp) / CameraFollow2D.ScreenDiagInWorld);
        screenShakeCoefficient = Mathf.Max(0, screenShakeCoefficient);
        Cf.AddShake(screenShakeCoefficient * SmallExplosionShake);

        Sm.PlayExplosion(pos);
    }

    public void SetOffDebrisEffect(Vector3 pos, Quaternion rot, float speed)
    {
        lastEffect = debrisEffectPool.FastInstantiate(pos, rot, null);
        lastEffect.GetComponent<ParticleOneShotDestroy>().SetParticleVelocity(speed);
        lastEffect.GetComponent<ParticleOneShotDestroy>().FireParticles(true);
    }
}
