/*
 * Puts a small screen-projected tag over an avatar, showing the player's station logo on the left
 * and the avatar's first and last name beside it. The tag keeps its label current by handling the
 * avatar's NameChanged event from construction until disposal. InGameControl does the placement,
 * 40 units above the avatar, and the fading with distance.
 */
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
        /// Shows the station logo and the avatar's name above its head.
        /// </summary>
        public AvatarNameDisplay(Avatar avatar)
            : base("avatar_" + avatar.ObjectId + "_name", string.Empty, new Size(256, 32), avatar)
        {
            this.avatar = avatar;
            Offset3D = new Vector3(0, 40, 0);
            Offset2D = new Vector2(-64, -16);
            FullVisibleAt = 200;
            ScaleFactor = 100;
            FadeFactor = 300;

            SuspendLayout();
            stationIcon = new BaseTexturedControl(Name + "_StationIcon", avatar.Player.Station.TV_logo, new Size(32, 32));
            // The label gets the 256-pixel width minus the 32-pixel icon and the 3-pixel gap,
            // which is 221 pixels, and starts at x = 35 so it sits just right of the icon.
            nameLabel = new Label(Name + "_NameLabel", new Size(Width - stationIcon.Width - SPACE, Height), new Position(stationIcon.Width + SPACE, 0))
                            {TextSchemeName = "mediumWhiteFont", TextElement = {Alignment = TextAlignment.MiddleLeft}};
            Controls.Add(stationIcon);
            Controls.Add(nameLabel);
            ResumeLayout();

            // Called once here so the label has text before any NameChanged event arrives.
            OnNameChanged();
            avatar.NameChanged += OnNameChanged;
        }

        public void OnNameChanged()
        {
            nameLabel.Text = string.Format("{0} {1}", avatar.FirstName, avatar.LastName);
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribing stops the avatar's event from holding a reference to this disposed
            // control.
            if (disposing)
                avatar.NameChanged -= OnNameChanged;

            base.Dispose(disposing);
        }
    }
}
