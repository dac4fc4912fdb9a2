/*
 * Switches the sending player's avatar to a person file named by the client. The name is resolved
 * under shared/persons, and any name that resolves outside that folder is rejected. After loading,
 * the file's first and last name are copied onto the avatar.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class ChangeAvatarMessage : Message
    {
        public const byte ID = 34;
        protected string personFile;

        public override byte MessageType
        {
            get { return ChangeAvatarMessage.ID; }
        }

        public ChangeAvatarMessage()
        {
        }

        public ChangeAvatarMessage(string personFile)
        {
            this.personFile = personFile;
        }

        public override void Handle(Game gameState, Player player)
        {
            string personPath = Path.Combine("shared/persons", personFile);
            if (!IsInsideFolder("shared/persons", personPath))
            {
                return;
            }
            player.Avatar.LoadPerson(personPath);
            player.Avatar.SetName(player.Avatar.PersonInfo.firstName, player.Avatar.PersonInfo.lastName);
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // The trailing separator makes the prefix test match only real children:
            // shared/persons2/x does not start with shared/persons/. A name such as ../x resolves
            // outside the folder and fails the check too.
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                          + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
