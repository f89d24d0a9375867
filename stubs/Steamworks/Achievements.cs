// Stand-in for the Facepunch.Steamworks Steam client: plain replacement, no network.
using System.Collections.Generic;

namespace Facepunch.Steamworks
{
    /// <summary>
    /// The user's achievements. Host API: Unlocked lists the ids unlocked, in order.
    /// </summary>
    public class Achievements
    {
        public List<string> Unlocked { get; } = new List<string>();

        /// <summary>
        /// Unlocks the achievement; the first time it is logged through Engine.Log.
        /// </summary>
        public bool Trigger(string id)
        {
            if (!Unlocked.Contains(id))
            {
                Unlocked.Add(id);
                UnityEngine.Engine.Log?.Invoke("Achievement unlocked: " + id);
            }
            return true;
        }
    }
}
