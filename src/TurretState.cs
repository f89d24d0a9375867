//The States A Turret Can Be In

public enum TurretState
{
    NoTarget,
    Target
}
