namespace Seltalia.DevTools
{
	/// <summary>
	/// Switches the frame rate display: a DevText in the top left corner, showing the frames per
	/// second averaged over half a second.
	/// </summary>
	public static class DevToolsManager
	{
		private static DevText fpsText;
		private static int frames;
		private static float time;

		public static bool ShowFps
		{
			set
			{
				if (value == (fpsText != null))
					return;
				if (value)
				{
					fpsText = new DevText();
					frames = 0;
					time = 0;
					fpsText.UpdateMethod = UpdateFps;
				}
				else
				{
					fpsText.Dispose();
					fpsText = null;
				}
			}
		}

		private static void UpdateFps(float timeSinceLastFrame)
		{
			frames++;
			time += timeSinceLastFrame;
			if (time < 0.5f)
				return;
			fpsText.Text = string.Format("FPS: {0:0.0}", frames / time);
			frames = 0;
			time = 0;
		}
	}
}
