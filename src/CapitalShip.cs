using UnityEngine;

/// <summary>
/// Base of the capital ships: the point a ship returns to when it is not engaging, and the warp
/// check against the capital-ship end.
/// </summary>
public class CapitalShip : MonoBehaviour
{
    //The Point The Ship Heads For When It Is Not Engaging

    public Vector2 MyWarpTarget;

    //Temporary Vector

    private Vector2 warpVec2;

    public void SetWarpTarget(Vector2 warpTarget)
    {
        MyWarpTarget.x = warpTarget.x;
        MyWarpTarget.y = warpTarget.y;
    }

    //True Once The Ship Is Close Enough To The Capital Ship End To Warp Out

    public bool CheckForWarp(Vector2 position)
    {
        warpVec2.x = position.x - GameManager.CapitalShipTarget.x;
        warpVec2.y = position.y - GameManager.CapitalShipTarget.y;

        // Squared on both sides to avoid a square root each step.
        return warpVec2.sqrMagnitude < GameManager.DistToChangeCapitalShipTarget * GameManager.DistToChangeCapitalShipTarget;
    }
}
