// Stand-in for the Seltalia.Network library (not the real library): Steam matchmaking answered locally; the player comes from configuration.
using System;
using System.Text;

namespace Seltalia.Network
{
    public partial class SteamNetwork : Network
    {
        public enum SteamInitResult { OK, STEAM_NOT_AVAILABLE, STEAM_FILE_CORRELATION_ERROR }

        // Name and id of the signed-in player; the id defaults to a hash of the name, so it stays the same between runs.
        public static string PlayerName = Environment.GetEnvironmentVariable("SELTALIA_NET_NAME");
        public static string PlayerId = Environment.GetEnvironmentVariable("SELTALIA_NET_ID");

        public SteamInitResult InitResult { get; private set; }

        public override bool Init()
        {
            InitResult = SteamInitResult.OK;
            return true;
        }

        public override void SignIn()
        {
            string name = string.IsNullOrEmpty(PlayerName) ? Environment.UserName : PlayerName;
            ulong id;
            if (!ulong.TryParse(PlayerId, out id) || id == 0)
            {
                id = 14695981039346656037UL;
                foreach (byte b in Encoding.UTF8.GetBytes(name)) id = (id ^ b) * 1099511628211UL;
            }
            SignedIn(id == 0 ? 1 : id, name);
        }
    }
}
