// Stand-in for the Rewired input manager: a plain device fed by the host (Press/Release of named actions).
using System.Collections.Generic;

namespace Rewired
{
    /// <summary>
    /// Entry point of the input system. Host API: Press(action), Release(action), ReleaseAll().
    /// Every player reads the same actions.
    /// </summary>
    public static class ReInput
    {
        public class PlayerHelper
        {
            private readonly Dictionary<int, Player> players = new Dictionary<int, Player>();

            public Player GetPlayer(int playerId)
            {
                if (!players.TryGetValue(playerId, out Player player))
                {
                    player = new Player();
                    players[playerId] = player;
                }
                return player;
            }
        }

        internal class ActionState
        {
            public bool Held;
            // Time.frameCount at the last press/release; Down/Up show during the frame after it, so a
            // press and release between two frames is a tap with both.
            public int PressFrame = -10;
            public int ReleaseFrame = -10;
        }

        internal static readonly Dictionary<string, ActionState> Actions = new Dictionary<string, ActionState>();

        public static PlayerHelper players { get; } = new PlayerHelper();

        public static void Press(string action)
        {
            Set(action, true);
        }

        public static void Release(string action)
        {
            Set(action, false);
        }

        /// <summary>
        /// Releases every held action (Up in the next frame) and forgets the rest, so no old Down
        /// or Up shows later.
        /// </summary>
        public static void ReleaseAll()
        {
            foreach (string action in new List<string>(Actions.Keys))
            {
                if (Actions[action].Held)
                {
                    Set(action, false);
                }
                else
                {
                    Actions.Remove(action);
                }
            }
        }

        private static void Set(string action, bool held)
        {
            if (!Actions.TryGetValue(action, out ActionState state))
            {
                state = new ActionState();
                Actions[action] = state;
            }
            if (state.Held == held)
            {
                return;
            }
            state.Held = held;
            if (held)
            {
                state.PressFrame = UnityEngine.Time.frameCount;
            }
            else
            {
                state.ReleaseFrame = UnityEngine.Time.frameCount;
            }
        }
    }
}
