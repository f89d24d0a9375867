//The States A Drone Can Be In

public enum DroneState
{
    NoThreat,
    SeekHome,
    EngageHostile
}
