using UnityEngine;

public class HelperFunctions : MonoBehaviour
{
    public static float RotationToTarget(Vector2 target, Vector2 myPos, float myRot, float rotationSpeed, float dt)
    {
        float deltaX = target.x - myPos.x;
        float deltaY = target.y - myPos.y;
        // Subtracting 90 measures the angle from the up direction, so a target straight above
        // gives 0.
        float targetAngle = Mathf.Atan2(deltaY, deltaX) * Mathf.Rad2Deg - 90.0f;

        // MoveTowardsAngle handles wraparound and limits the step to rotationSpeed times dt
        // degrees.
        return Mathf.MoveTowardsAngle(myRot, targetAngle, dt * rotationSpeed);
    } 

    public static float AngleToTarget(Vector2 target, Vector2 myPos)
    {
        target.x = target.x - myPos.x;
        target.y = target.y - myPos.y;

        // No 90 degree offset here, so the result is measured from the x axis.
        return Mathf.Atan2(target.y, target.x) * Mathf.Rad2Deg;
    }
}
