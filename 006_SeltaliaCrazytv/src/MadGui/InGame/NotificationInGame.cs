using System;
using Mogre;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.Client.Visualization;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.MadGui.InGame
{
	/// <summary>
	/// The class for inGame notification controls such as floating money
	/// </summary>
	public class NotificationInGame : InGameControl
	{
		private static int notificationCounter = 0;

		private float moveXPerSecond;
		private float moveYPerSecond;
		private float fadePerSecond;

		private Vector2 orgOffset2D;

		private long creationTime;

		/// <summary>
		/// Floats up from the bound position and fades out in two seconds; the name gets a running
		/// number so several notifications can show at once.
		/// </summary>
		public NotificationInGame(string name, Size size, ILocatable boundObject)
			: base(name + "_notification_" + notificationCounter++, string.Empty, size, boundObject)
		{
			moveYPerSecond = -20;
			fadePerSecond = 0.5f;
			orgOffset2D = Offset2D;
			creationTime = Game.Instance.Time.GameTime;
		}

		public float MoveXPerSecond
		{
			get { return moveXPerSecond; }
			set { moveXPerSecond = value; }
		}

		public float MoveYPerSecond
		{	
			get { return moveYPerSecond; }
			set { moveYPerSecond = value; }
		}

		public float FadePerSecond
		{
			get { return fadePerSecond; }
			set { fadePerSecond = value; }
		}

		public override void Update()
		{
			// Game time is in milliseconds, so 1500 ms gives 1.5 s. With FadePerSecond at 0.5 the
			// opacity is then 0.25, and it reaches 0 after 2 s.
			long deltaTime = Game.Instance.Time.GameTime - this.creationTime;
			float seconds = (float)deltaTime / 1000.0f;
			float opacity = System.Math.Max(0, 1 - fadePerSecond * seconds);
			
			Vector2 moveOffset = new Vector2(moveXPerSecond * seconds, moveYPerSecond * seconds);
			realOpacity = 1.0f * opacity;

			// A fully faded notification removes itself through the game mode and skips the base
			// update.
			if (opacity <= 0.0f)
			{
				ClientMain.ModeGame.HideInGameOf(this.boundObject);
				return;
			}

			// The offset is always computed from the original offset, so the drift never builds up
			// from frame to frame.
			Offset2D = orgOffset2D + moveOffset;
			base.Update();
		}
	}
}
