using System;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.Client.Modes;
using Seltalia.MogreUtil.Application;

namespace Seltalia.Crazytv
{
    /// <summary>
    /// Entry point of the game and global access to the running application, its settings, renderer,
    /// window and modes.
    /// </summary>
    public static class ClientMain
    {
        public static ClientApp App { get; private set; }

        public static Ogre Ogre { get { return App == null ? null : App.Ogre; } }
        public static CrazyTvModeProxy ModeProxy { get { return App == null ? null : App.ModeProxy; } }
        public static CrazyTvAppData AppData { get { return App == null ? null : App.AppData; } }
        public static MainForm MainForm { get { return App == null ? null : App.MainForm; } }

        /// <summary>
        /// The game mode, or null while none is registered.
        /// </summary>
        public static ModeGame ModeGame
        {
            get { return ModeProxy != null && ModeProxy.Exists<ModeGame>() ? ModeProxy.GetMode<ModeGame>() : null; }
        }

        [STAThread]
        public static void Main(string[] args)
        {
            App = new ClientApp(args);
            App.Run();
        }
    }
}
