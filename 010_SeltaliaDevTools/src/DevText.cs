/*
 * Shows one line of developer text on screen through a Mogre overlay text area, with an optional
 * per-frame callback. The constructor loads the monospaced dev font, creates a TextArea element
 * with a unique name, sizes it to that font and adds it to the default dev overlay at the given
 * z-order. Setting UpdateMethod hooks or unhooks the frame-started event, and the callback
 * receives the seconds since the last frame. Dispose detaches and destroys the element and unhooks
 * the frame handler.
 */
using System;
using Mogre;
using Seltalia.Util.LogSystem;

namespace Seltalia.DevTools
{
	public class DevText : IDisposable
	{
		/// <summary>
		/// Shared by all instances so each element name is unique, such as "DevText text 0" and
		/// then "DevText text 1".
		/// </summary>
		private static uint counter;
		public const ushort DEFAULT_OVERLAY_ZORDER = 225;
		private TextAreaOverlayElement textAreaOverlayElement;
		private Action<float> updateMethod;

		public DevText() : this(DEFAULT_OVERLAY_ZORDER)
		{ }

		public DevText(ushort zorder)
		{
			DevFont debugFont = DevFont.CreateByFile(DevFont.MonospacedFontFilename);

			textAreaOverlayElement =
					(TextAreaOverlayElement) OverlayManager.Singleton.CreateOverlayElement("TextArea", "DevText text " + counter++);
			textAreaOverlayElement.FontName = debugFont.Name;
			textAreaOverlayElement.MetricsMode = GuiMetricsMode.GMM_RELATIVE_PIXELS;
			textAreaOverlayElement.CharHeight = debugFont.CharHeight;
			// Height equals CharHeight, so the area holds a single line.
			textAreaOverlayElement.Height = debugFont.CharHeight;
			textAreaOverlayElement.SpaceWidth = debugFont.SpaceWidth;
			textAreaOverlayElement.Show();
			DevOverlay.AddToDefaultOverlay(textAreaOverlayElement, zorder);
		}

		~DevText()
		{
			Dispose(false);
		}

		public string Text
		{
			get { return textAreaOverlayElement.Caption; }
			set { textAreaOverlayElement.Caption = value; }
		}

		public int Top
		{
			get { return (int) textAreaOverlayElement.Top; }
			set { textAreaOverlayElement.Top = value; }
		}

		public int Left
		{
			get { return (int) textAreaOverlayElement.Left; }
			set { textAreaOverlayElement.Left = value; }
		}

		public Action<float> UpdateMethod
		{
			set { 
				Action<float> previous = updateMethod;
				updateMethod = value;
				// The handler is subscribed only when the callback goes from null to non-null, and
				// removed only on the reverse change. Swapping one callback for another therefore
				// keeps exactly one subscription.
				if (updateMethod != null && previous == null)
					Root.Singleton.FrameStarted += Update;
				else if (updateMethod == null && previous != null)
					Root.Singleton.FrameStarted -= Update;
			}
		}

		bool Update(FrameEvent evt)
		{
			updateMethod(evt.timeSinceLastFrame);
			// Returning true lets frame rendering continue.
			return true;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			// Check to see if manager still exists.
			if (Root.Singleton == null)
				return;
			try
			{
				if (textAreaOverlayElement != null)
				{
					// The element is detached from its overlay before it is destroyed.
					DevOverlay.RemoveFromParentOverlay(textAreaOverlayElement);
					OverlayManager.Singleton.DestroyOverlayElement(textAreaOverlayElement);
					textAreaOverlayElement = null;
				}

				if (updateMethod != null) 
				{
					Root.Singleton.FrameStarted -= Update;
					updateMethod = null;
				}
			}
			catch (Exception exception)
			{
				// Cleanup errors are logged, and any failure while logging is ignored, so the
				// exception does not leave Dispose or the finalizer.
				try
				{
					Logging.Error(exception);
				}
				catch (Exception) {}
			}
		}
	}
}
