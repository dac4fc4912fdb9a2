namespace Seltalia.Crazytv.MadGui.InGame
{
    using Miyagi.Controls;
    using Miyagi.Core;

    using Mogre;
    using Seltalia.Crazytv.GameActions.ServerToClient;
    using Seltalia.Crazytv.GameState;
    using Seltalia.Crazytv.GameSystem.Network;

    public class AvatarNameDisplay : InGameControl
    {
        private const int SPACE = 3;

        private BaseTexturedControl stationIcon;
        private Label nameLabel;

        [Network(isNetworked = false)]
        private Avatar avatar;

        /// <summary>
        /// Runs when the avatar's NameChanged event fires; shows first and last name separated by a
        /// space.
        /// </summary>
        public void OnNameChanged()
        {
            nameLabel.Text = string.Format("{0} {1}", avatar.FirstName, avatar.LastName);
        }

        protected override void Dispose(bool disposing)
        {
            // Unhooks from the avatar so the event does not keep this control alive or call into a
            // disposed label.
            if (disposing)
                avatar.NameChanged -= OnNameChanged;

            base.Dispose(disposing);
        }
    }
}
