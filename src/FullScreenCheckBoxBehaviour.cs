using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Keeps the fullscreen toggle and the real screen mode in sync in both directions.
/// </summary>
public class FullScreenCheckBoxBehaviour : MonoBehaviour
{

    public Toggle FullScreenT;
    public ScreenResolutionDropdownBehaviour ResDropDown;

    // Start is called before the first frame update
    void Start()
    {
        //This is used to listen to a change in value (in toggle) (Underlying variable is FullScreenT
        FullScreenT.onValueChanged.AddListener(delegate
        {

            //Sets fullscreen to be true or false, depending on the new updated value of (underlying) FullScreenT 
            Screen.fullScreen = FullScreenT.isOn;

            //The list of valid resolutions for the screen may now have changed (for example to non-scaling things).
            //Just to be safe, then, we must reset the options available to the player.
            ResDropDown.ResetResolutionOptions();

        });
    }

    /// <summary>
    /// Setting isOn here can fire onValueChanged if the value differs, which writes the same mode
    /// back and resets the resolution options.
    /// </summary>
    private void OnEnable()
    {
        //Set the value of the toggle to be whatever the fullscreen is on event
        FullScreenT.isOn = Screen.fullScreen;
    }
}
