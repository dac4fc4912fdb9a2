/*
 * Shows a bug report form as its own mode and sends the filled-in report over HTTP. Before
 * switching here, the proxy stores a PNG screenshot in ScreenshotEx and the mode to return to in
 * ReturnMode. Enter shows the popup, and its send and cancel handlers delete it and switch back to
 * ReturnMode. Sending builds a BugReportRequest, which collects the title, text, severity,
 * screenshot and the user's log file as URL-encoded form fields. It then posts them asynchronously
 * and logs the answer or any error.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Net;
using Miyagi.Core;
using Mogre;
using Seltalia.Crazytv.MadGui;
using System.IO;
using Seltalia.MogreUtil.Application;
using Seltalia.Util.LogSystem;
using LogSystem = Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.Client.Modes
{
    /// <summary>
    /// Shows a bug report dialog that lets the user fill out the fields and optionally a screenshot
    /// gets attached after confirmation.
    /// </summary>
    public class ModeBugReport : ModeGui
    {
        /// <summary>
        /// The form shown by Enter; ReportBug reads its fields.
        /// </summary>
        private BugReportPopup popup;
        
        /// <summary>
        /// PNG bytes from EncodeScreenshot, or null when there is no screenshot.
        /// </summary>
        internal byte[] ScreenshotEx { get; set; }
        /// <summary>
        /// Mode type that ReportBug and CancelReport switch back to; it has to be set before this
        /// mode is entered.
        /// </summary>
        internal Type ReturnMode { get; set; }

        public ModeBugReport(ModeProxy proxy)
            : base (proxy)
		{
		}

        /// <summary>
        /// Load the MyGUI-parts of this mode
        /// </summary>
        protected override void Enter()
        {
            // The GUI is kept across visits and created only the first time.
            if (MyGui == null)
            {
                MyGui = GuiManager.Singleton.CreateGui("BugReportGui");
            }

			MyGui.ZOrderTree = true;
			MyGui.ZOrder = 0;
            popup = BugReportPopup.CreatePopup("bug_report_popup");
            // ShowPopup centers the popup again with the same calculation.
            popup.Position = CalculateCenteredPopupPosition(popup);
            popup.SendClicked += ReportBug;
            popup.CancelClicked += CancelReport;
            ShowPopup(popup);
            base.Enter();
        }

        private void ReportBug()
        {
            // The fields are read before DeletePopup disposes the popup.
            BugReportRequest request = new BugReportRequest(popup.Summary, popup.Description, popup.Severity, ScreenshotEx);
            DeletePopup(popup);
            Logging.Info("Beginning to send bug report");
            // Returns as soon as the request stream is asked for; the upload and response run on a
            // callback thread, so the mode switch below does not wait for them.
            request.StartRequest();
            ModeProxy.SetMode(ReturnMode);
        }

        private void CancelReport()
        {
            DeletePopup(popup);
            ModeProxy.SetMode(ReturnMode);
        }

        protected override void Leave()
        {
            base.Leave();
        }

        public override void Update(long time)
        {
            // Only the GUI is updated; no game or camera work runs while the form is open.
            GuiManager.Singleton.Update(true);
        }

        public override void Dispose()
        {
        }

        //
        // ----- Input Bindings -----
        //
        #region Input Bindings
        public override void MouseDown(System.Windows.Forms.MouseEventArgs ev)
        {
            GuiManager.Singleton.InputManager.InjectMousePressed(InputSystem.ToMouseButton(ev.Button));
        }

        public override void MouseUp(System.Windows.Forms.MouseEventArgs ev)
        {
            GuiManager.Singleton.InputManager.InjectMouseReleased(InputSystem.ToMouseButton(ev.Button));
        }

        public override void MouseMove(System.Windows.Forms.MouseEventArgs ev, int dX, int dY)
        {
            GuiManager.Singleton.InputManager.InjectMouseMoved(ev.X, ev.Y, ev.Button == System.Windows.Forms.MouseButtons.Left || ev.Button == System.Windows.Forms.MouseButtons.Right);
        }

        public override void MouseWheel(System.Windows.Forms.MouseEventArgs ev)
        {
            GuiManager.Singleton.InputManager.InjectMouseWheelMoved(ev.Delta);
        }

        public override void KeyDown(System.Windows.Forms.KeyEventArgs ev)
        {
            // Buildin action bindings override hotkeyEvents
            if (ev.KeyCode == Keys.Escape)
            {
                // Escape cancels before the key reaches the GUI, so it closes the form even while
                // a text field has focus.
                CancelReport();
                ev.Handled = true;
                return;
            }

            GuiManager.Singleton.InputManager.InjectKeyPressed(InputSystem.ToKeyEvent(ev));
        }

        public override void KeyUp(System.Windows.Forms.KeyEventArgs ev)
        {
            GuiManager.Singleton.InputManager.InjectKeyReleased(InputSystem.ToKeyEvent(ev));
        }
        #endregion Input Bindings
    }


    /// <summary>
    /// A bug report. When all is filled in (including a text) then StartRequest can be called to
    /// initiate a HTTP request to the bug tracker.
    /// </summary>
    public class BugReportRequest
    {
        /// <summary>
        /// Kept so ProcessRequest can finish the request and Dispose can abort it.
        /// </summary>
        private HttpWebRequest req;
        /// <summary>
        /// Raised on the callback thread after the response is read or an error is logged.
        /// </summary>
        public event Action RequestFinished;
        private string URL = ClientMain.AppData.Config.Get("BugReport.url", "http://bugtracker.example/mudtv/bugreport.php");
        /// <summary>
        /// Form fields by name, with values already URL-encoded; each name is added at most once.
        /// </summary>
        private Dictionary<string, byte[]> postData = new Dictionary<string, byte[]>();

        /// <summary>
        /// Encodes the screenshot as a png
        /// </summary>
        /// <param name="screenshot">The screenshot to encode</param>
        /// <returns></returns>
        public static byte[] EncodeScreenshot(Image screenshot)
        {
            if (screenshot == null)
            {
                return null;
            }

            // Encodes the image as PNG and copies the encoded stream into a managed array through
            // a pinned pointer. Any exception, including the one from indexing an empty array when
            // the stream size is 0, is logged and gives null.
            try
            {
                using (var target = screenshot.Encode("png"))
                {
                    var pngDataStream = target.Target;
                    var output = new byte[pngDataStream.Size];
                    unsafe
                    {
                        fixed (byte* output2 = &output[0])
                        {
                            pngDataStream.Read((void*)output2, pngDataStream.Size);
                        }
                    }

                    return output;
                }
            }
            catch (Exception e)
            {
                LogSystem.Logging.Error(e);
                return null;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="title">The title</param>
        /// <param name="text">A text</param>
        /// <param name="severity"></param>
        /// <param name="screenshotData">A screenshot or null</param>
        public BugReportRequest(string title, string text, string severity, byte[] screenshotData)
        {
            if (screenshotData != null)
            {
                // The screenshot bytes are URL-encoded so they can travel as a form value.
                postData.Add("blob_shot", System.Web.HttpUtility.UrlEncodeToBytes(screenshotData));
            }

            if (title == null)
                title = string.Empty;
            if (text == null)
                text = string.Empty;

            try
            {
                string logFile = null;
                // Flushing first makes the file read below contain the latest log entries.
                LogSystem.Logging.Flush();
                // FileShare.ReadWrite allows opening the file while another handle has it open for
                // writing.
                using (StreamReader reader = new StreamReader(new FileStream(Path.Combine(ClientMain.AppData.FullUserApplicationDataPath, "log.txt"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.UTF8))
                {
                    logFile = reader.ReadToEnd();
                }

                if (logFile != null)
                {
                    postData.Add("blob_log", System.Web.HttpUtility.UrlEncodeToBytes(logFile));
                }
            }
            catch (Exception e)
            {
                // A missing or unreadable log does not stop the report; the exception text is
                // appended to the description instead.
                text += "\\r\\n\\r\\nException when trying to read the logfile, " + e.ToString();
            }

            postData.Add("short_desc", System.Web.HttpUtility.UrlEncodeToBytes(title));
            postData.Add("long_desc", System.Web.HttpUtility.UrlEncodeToBytes(text));

            if (severity != null)
            {
                postData.Add("severity", System.Web.HttpUtility.UrlEncodeUnicodeToBytes(severity));
            }
        
            // The title and text are logged locally as well.
            LogSystem.Logging.Info("Bug report '{0}':\r\n{1}", title, text);
        }

        /// <summary>
        /// Initiate a HTTP request that sends the message to the tracker.
        /// </summary>
        public void StartRequest()
        {
            LogSystem.Logging.Info("Preparing post request");

            req = (HttpWebRequest)WebRequest.Create(URL);
            req.Method = "POST";

            int contentLength = 0;
            foreach (var x in postData)
            {
                // Each field takes its name, an equals sign, its value and a separating ampersand;
                // the last ampersand is not sent, hence the decrement. The names are ASCII, so
                // their lengths count bytes. Example: short_desc with a 3-byte value and long_desc
                // with 5 bytes gives (10 + 2 + 3) + (9 + 2 + 5) - 1 = 30, the length of
                // short_desc=abc&long_desc=hello.
                contentLength += x.Key.Length + 2 + x.Value.Length;
            }
            if (contentLength > 0)
            {
                contentLength--;
            }
            req.ContentLength = contentLength;

            req.ContentType = "application/x-www-form-urlencoded";
            // ProcessRequest continues on a callback thread once the stream is available.
            req.BeginGetRequestStream(ProcessRequest, null);
        }

        private void ProcessRequest(IAsyncResult r)
        {
            LogSystem.Logging.Info("Sending bug data ... ");

            try
            {
            using (Stream postStream = req.EndGetRequestStream(r))
            {
                // Turns true after the first pair, so an ampersand goes before every later pair.
                bool first = false;
                byte[] bytes;
                foreach (var x in postData)
                {
                    if (first)
                    {
                        bytes = System.Text.Encoding.ASCII.GetBytes("&");
                        postStream.Write(bytes, 0, bytes.Length);
                    }
                    else
                    {
                        first = true;
                    }
                    
                    bytes = System.Text.Encoding.ASCII.GetBytes(x.Key);
                    postStream.Write(bytes, 0, bytes.Length);
                    bytes = System.Text.Encoding.ASCII.GetBytes("=");
                    postStream.Write(bytes, 0, bytes.Length);
                    // Values are written as they are, because the constructor already URL-encoded
                    // them.
                    postStream.Write(x.Value, 0, x.Value.Length);
                }
            }

            // This call blocks on the callback thread. A failure of the request, here or while
            // writing, is logged, and the request finishes all the same.
            HttpWebResponse response = (HttpWebResponse)req.GetResponse();
            // The server's answer is only logged.
            string answer = new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd();
            LogSystem.Logging.Info("... bug report request finished: '{0}'", answer);
            }
            catch (Exception e)
            {
                LogSystem.Logging.Error(e);
            }

            // Raised whether the request succeeded or failed.
            if (RequestFinished != null)
            {
                RequestFinished();
            }
        }

        public void Dispose()
        {
            if (req != null)
            {
                // Aborts a request that may still be running; the field is cleared afterwards, so
                // a second call does nothing.
                req.Abort();
            }

            req = null;
        }
    }
}
