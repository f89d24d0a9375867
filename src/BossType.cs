//The Bosses The BossManager Can Spawn

public enum BossType
{
    CONVOY,
    LASERARM,
    TRENCH,
    GUNSHIP
}
