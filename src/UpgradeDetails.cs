using UnityEngine;
using TMPro;
using DG.Tweening;

/// <summary>
/// Holds the sprite, name and description shown for one upgrade option.
/// </summary>
public class UpgradeDetails : MonoBehaviour
{
    public Sprite UpgradeSprite;
    public string UpgradeName;
    public string UpgradeDescription;
}
