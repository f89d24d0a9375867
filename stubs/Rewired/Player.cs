// Stand-in for the Rewired input manager: a plain device fed by the host (Press/Release of named actions).
namespace Rewired
{
    /// <summary>
    /// One player's view of the actions: GetAxis is 1 while held, else 0; GetButtonDown/GetButtonUp
    /// are true during the one frame after the press/release.
    /// </summary>
    public class Player
    {
        internal Player()
        {
        }

        public float GetAxis(string actionName)
        {
            return GetButton(actionName) ? 1f : 0f;
        }

        public bool GetButton(string actionName)
        {
            return ReInput.Actions.TryGetValue(actionName, out ReInput.ActionState state) && state.Held;
        }

        public bool GetButtonDown(string actionName)
        {
            return ReInput.Actions.TryGetValue(actionName, out ReInput.ActionState state) && UnityEngine.Time.frameCount == state.PressFrame + 1;
        }

        public bool GetButtonUp(string actionName)
        {
            return ReInput.Actions.TryGetValue(actionName, out ReInput.ActionState state) && UnityEngine.Time.frameCount == state.ReleaseFrame + 1;
        }
    }
}
