using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Lists the screen's resolutions in its dropdown and applies the one the player picks.
/// </summary>
public class ScreenResolutionDropdownBehaviour : MonoBehaviour
{
    public TMP_Dropdown ResolutionDropdown;

    private List<Resolution> resolutions = new List<Resolution>();
    private bool refilling;

    void Start()
    {
        ResetResolutionOptions();
        ResolutionDropdown.onValueChanged.AddListener(SetResolution);
    }

    /// <summary>
    /// Can run before Start (the fullscreen toggle calls it from its listener).
    /// </summary>
    public void ResetResolutionOptions()
    {
        //Refill With One Option Per Size
        resolutions.Clear();
        List<string> options = new List<string>();
        int current = 0;
        foreach (Resolution res in Screen.resolutions)
        {
            // Sizes repeat once per refresh rate; only the first is kept.
            if (resolutions.Exists(r => r.width == res.width && r.height == res.height))
            {
                continue;
            }
            if (res.width == Screen.width && res.height == Screen.height)
            {
                current = resolutions.Count;
            }
            resolutions.Add(res);
            options.Add(res.width + " x " + res.height);
        }

        //Select The Current Size Without Applying It Again
        refilling = true;
        ResolutionDropdown.ClearOptions();
        ResolutionDropdown.AddOptions(options);
        ResolutionDropdown.value = current;
        refilling = false;
    }

    private void SetResolution(int index)
    {
        if (refilling || index < 0 || index >= resolutions.Count)
        {
            return;
        }
        Screen.SetResolution(resolutions[index].width, resolutions[index].height, Screen.fullScreen);
    }
}
