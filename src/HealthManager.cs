/*
 * Tracks a ship's whole-number health and derives a damage fraction that drives smoke particle
 * rates. Integer damage and healing apply at once, while float amounts build up in separate
 * remainders until they make a whole point. Every change ends by recomputing CurrentDamagePercent
 * and the emitters. One damage overload also knocks a surviving ship back along the projectile's
 * velocity through its ShipMovementBehaviour.
 */
using UnityEngine;

// attached to any ship that can take damage

public class HealthManager : MonoBehaviour
{
    [Tooltip("The maximum health of the ship")]
    public int MaxHealth;
    [Tooltip("The current health of the ship")]
    public int CurrentHealth;
    [Tooltip("The percentage of damage taken by this ship")]
    public float CurrentDamagePercent;

    public ParticleSystem[] SmokeEmitters;

    private ShipMovementBehaviour Sm;
    private ParticleSystem.EmissionModule pEm;
    private float particlePerSystem;
    private float fractionHealth;
    private float fractionHeal;
    private float knockBackScale;
    private Vector2 v2Temp;
    
    private void Start()
    {
        Sm = gameObject.GetComponent<ShipMovementBehaviour>();
        CurrentHealth = MaxHealth;
        if (SmokeEmitters.Length > 0)
        {
            // A total of 150 particles per second at full damage is split across the emitters.
            // Example: three emitters get 50 each.
            particlePerSystem = 150.0f / SmokeEmitters.Length;
        }
        else
        {
            particlePerSystem = 0.0f;
        }
        fractionHealth = 0.0f;
        fractionHeal = 0.0f;
        SetParticleEmmisions();
    }

    public void ResetHealth()
    {
        CurrentHealth = MaxHealth;
        fractionHealth = 0.0f;
        fractionHeal = 0.0f;
        // Always 0 here, since health was just set to MaxHealth.
        CurrentDamagePercent = (MaxHealth - CurrentHealth) / (float)MaxHealth;
        SetParticleEmmisions();
    }

    public void TakeDamage(int damage)
    {
        CurrentHealth -= damage;
        // Health stops at zero; the ship behaviours treat zero or less as dead.
        CurrentHealth = Mathf.Max(0, CurrentHealth);
        CurrentDamagePercent = (MaxHealth - CurrentHealth) / (float)MaxHealth;
        SetParticleEmmisions();
    }

    public void TakeDamage(int damage, Vector2 projectileVelocity)
    {
        CurrentHealth -= damage;
        CurrentHealth = Mathf.Max(0, CurrentHealth);
        CurrentDamagePercent = (MaxHealth - CurrentHealth) / (float)MaxHealth;
        SetParticleEmmisions();

        // Only ships that survive the hit are knocked back.
        if (CurrentHealth > 0)
        {
            // knockback
            knockBackScale = damage / (float)MaxHealth;
            v2Temp.x = projectileVelocity.x * knockBackScale * Time.fixedDeltaTime;
            v2Temp.y = projectileVelocity.y * knockBackScale * Time.fixedDeltaTime;
            if (Sm)
            {
                Sm.AddVelocity(v2Temp, Time.fixedDeltaTime);
            }
        }
    }

    public void TakeDamage(float damage)
    {
        fractionHealth += damage;
        // Strictly greater than 1, so a point is only removed once the remainder passes 1.
        // Example: 0.4 per call gives 0.4, then 0.8, then 1.2, which removes 1 point and keeps
        // 0.2.
        if (fractionHealth > 1.0f)
        {
            CurrentHealth -= Mathf.FloorToInt(fractionHealth);
            fractionHealth -= Mathf.FloorToInt(fractionHealth);
        }
        CurrentHealth = Mathf.Max(0, CurrentHealth);
        CurrentDamagePercent = (MaxHealth - CurrentHealth) / (float)MaxHealth;
        SetParticleEmmisions();
    }

    public void Heal(int heal)
    {
        CurrentHealth += heal;
        CurrentHealth = Mathf.Min(MaxHealth, CurrentHealth);
        CurrentDamagePercent = (MaxHealth - CurrentHealth) / (float)MaxHealth;
        SetParticleEmmisions();
    }

    public void Heal(float heal)
    {
        fractionHeal += heal;
        // Converts at most one point per call and leaves any larger remainder for later calls.
        if (fractionHeal > 1.0f)
        {
            CurrentHealth += 1;
            fractionHeal -= 1;
        }

        CurrentHealth = Mathf.Min(MaxHealth, CurrentHealth);
        CurrentDamagePercent = (MaxHealth - CurrentHealth) / (float)MaxHealth;
        SetParticleEmmisions();
    }

    public void SetParticleEmmisions() {
        // base the emitter rate on the damage. Ships only smoke once more than a quarter of their health is gone
        for (int i = 0; i < SmokeEmitters.Length; i++)
        {
            pEm = SmokeEmitters[i].emission;
            // Example: with 50 per emitter and 60 percent damage, each emitter gives 30 per
            // second; at 25 percent damage or less they emit nothing.
            if (CurrentDamagePercent > 0.25f)
            {
                pEm.rateOverTime = particlePerSystem * CurrentDamagePercent;
            }
            else
            {
                pEm.rateOverTime = 0f;
            }
        }
    }
}
