/*
 * Emits a burst from a ParticleSystem and can flash an attached sprite for flashShowTime seconds.
 * It returns the object to its FastPool once the particle system is no longer alive.
 * SetParticleVelocity makes particles start at a random speed between half and the full given
 * speed.
 */
using UnityEngine;

public class ParticleOneShotDestroy : MonoBehaviour
{
    static float flashShowTime = 0.05f;
    public int NumParticlesToEmit = 200;

    public int PoolNum;
    public GameObject MyPrefab;

    public ParticleSystem ps;    

    public ParticleSystem.MainModule main;
    public ParticleSystem.MinMaxCurve minMaxCurve;
    
    private SpriteRenderer mySprite;
    private float timeSinceFire = 0.0f;
    private FastPool myPool;

    // Use this for initialization
    void Start()
    {
        myPool = FastPoolManager.GetPool(PoolNum, MyPrefab, true);
        main = ps.main;
         if (gameObject.GetComponent<SpriteRenderer>())
        {
            mySprite = gameObject.GetComponent<SpriteRenderer>();
            mySprite.enabled = true;
        }
    }

    public void SetParticleVelocity(float speed)
    {
        main = ps.main;

        // MinMaxCurve is a struct, so the copy is edited and then assigned back; speed 8 sets the
        // bounds to 4 and 8.
        minMaxCurve = main.startSpeed;
        minMaxCurve.constantMin = 0.5f * speed;
        minMaxCurve.constantMax = speed;
        main.startSpeed = minMaxCurve;
    }

    public void FireParticles(bool randomise)
    {
        if (randomise == true)
        {
            // The integer Random.Range excludes its maximum, so the count runs from 10 up to
            // NumParticlesToEmit - 1.
            ps.Emit(Random.Range(10, NumParticlesToEmit));
        }
        else
        {
            ps.Emit(NumParticlesToEmit);
        }

        if (mySprite)
        {
            mySprite.enabled = true;
            // Resetting the timer makes each burst restart the flash, even if the sprite was
            // already showing.
            timeSinceFire = 0;
        }
    }

	// Update is called once per frame
	void Update () {
        if (ps)
        {
            // Checked every frame, so the object goes back to the pool on the first frame the
            // system reports no live particles.
            if (!ps.IsAlive())
            {
                Kill();
            }
            else if (mySprite)
            {
                timeSinceFire = timeSinceFire + Time.deltaTime;
                // The sprite is hidden on the first frame after more than 0.05 s have passed since
                // the last burst.
                if (timeSinceFire > flashShowTime)
                {
                    mySprite.enabled = false;
                }
            }
        }
	}

    private void Kill()
    {
             myPool.FastDestroy(gameObject);
    }
}
