/*
 * Shows a dialog where the user writes a bug summary and description, then sends them with the
 * screenshot given to the constructor as a BugReportRequest marked "critical". Send starts the
 * request and a background loop that animates a spinner in the window title. When the request
 * raises RequestFinished, the loop flag is cleared and the form closes. Cancel clears the same
 * flag, unhooks the handler from any started request and closes at once. Texts come from the
 * localisation table when ClientMain.AppData and its Loc are set; otherwise the designer defaults
 * stay.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;

using Seltalia.Crazytv;
using Seltalia.Crazytv.Client.Modes;

namespace Seltalia {
    public class BugReport : Form {
        private int throbberIndex = 0;
        /// <summary>
        /// Spinner frames for the title; throbberIndex changes only inside the action run on the UI
        /// thread.
        /// </summary>
        private char[] throbber = new char[] { '|', '/', '-', '\\' };
        /// <summary>
        /// Polled by the loop in AnimateThrobber and cleared from the UI thread; volatile so the
        /// loop sees the cleared value instead of a cached one.
        /// </summary>
        private volatile bool runThrobber = true;

        /// <summary>
        /// Handed unchanged to the request; the form never reads it.
        /// </summary>
        private byte[] screenshotData;
        private BugReportRequest request;

        private IContainer components;
        private Label shortdescLabel;
        private Label longdescLabel;
        private TextBox summaryTextBox;
        private TextBox descriptionTextBox;
        private Button cancelButton;
        private Button sendButton;
        private TextBox infoTextBox;

        /// <summary>
        /// InitializeComponent must run first, since the localised texts go into the controls it
        /// creates.
        /// </summary>
        public BugReport (byte[] screenshotData) {
            this.screenshotData = screenshotData;
            this.InitializeComponent();

            if (ClientMain.AppData != null && ClientMain.AppData.Loc != null) {
                var loc = ClientMain.AppData.Loc;

                this.shortdescLabel.Text = loc["bug_report_shortdesc"];
                this.longdescLabel.Text = loc["bug_report_longdesc"];
                this.infoTextBox.Text = loc["bug_report_crashinfo"];

                this.Text = loc["bug_report_caption"];
                this.sendButton.Text = loc["bug_report_send"];
                this.cancelButton.Text = loc["bug_report_cancel"];
            }
        }

        private void sendButton_Click (object sender, EventArgs e) {
            // Disabled first so a second click cannot start another request; it is not re-enabled,
            // as the form closes when the request ends.
            this.sendButton.Enabled = false;

            BugReportRequest request =
                new BugReportRequest(this.ShortDesc, this.LongDesc, "critical", this.screenshotData);
            // The handler is attached before StartRequest so a request that finishes quickly still
            // reaches it, and the request is kept so Cancel can detach it.
            request.RequestFinished += this.RequestFinished;
            this.request = request;

            // Reset because an earlier Cancel may have cleared it.
            this.runThrobber = true;
            this.AnimateThrobber();
            request.StartRequest();
        }

        /// <summary>
        /// The loop runs on a BackgroundWorker thread and updates the title through Invoke, since
        /// controls may only be touched on their creating thread. Every 200 ms the index advances,
        /// e.g. from 3 to (3 + 1) % 4 = 0, so frames cycle |, /, -, \ and repeat.
        /// </summary>
        private void AnimateThrobber () {
            BackgroundWorker backgroundWorker = new BackgroundWorker();

            backgroundWorker.DoWork += (o, args) => {
                MethodInvoker action = delegate {
                    try {
                        this.throbberIndex = (this.throbberIndex + 1) % this.throbber.Length;
                        this.Text = ((ClientMain.AppData != null && ClientMain.AppData.Loc != null) ? ClientMain.AppData.Loc["bug_report_sending"] : "Sending bug report") + " " + this.throbber[this.throbberIndex];
                    }
                    catch (Exception) { }
                };

                // Invoke waits until the UI thread has run the action, so updates never pile up;
                // the loop ends at its first check after runThrobber is cleared.
                while (this.runThrobber) {
                    this.Invoke(action);
                    Thread.Sleep(200);
                }
            };

            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Close goes through Invoke so it runs on the form's own thread, whichever thread raises
        /// the event.
        /// </summary>
        private void RequestFinished () {
            this.runThrobber = false;

            this.Invoke(new MethodInvoker(this.Close));
        }

        /// <summary>
        /// The internal setters let code in the same assembly fill the fields before the form is
        /// shown.
        /// </summary>
        public string ShortDesc {
            get { return this.summaryTextBox.Text; }
            internal set { this.summaryTextBox.Text = value; }
        }

        public string LongDesc {
            get { return this.descriptionTextBox.Text; }
            internal set { this.descriptionTextBox.Text = value; }
        }

        private void cancelButton_Click (object sender, EventArgs e) {
            // Unhooking RequestFinished stops a request that ends later from reaching this already
            // closed form.
            this.runThrobber = false;
            if (this.request != null) {
                this.request.RequestFinished -= this.RequestFinished;
            }

            this.Close();
        }

        /// <summary>
        /// Releases the designer container, if one exists, before the base form's own resources.
        /// </summary>
        protected override void Dispose (bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places the controls with layout suspended, then resumes and performs layout
        /// once at the end.
        /// </summary>
        private void InitializeComponent () {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BugReport));
            this.shortdescLabel = new Label();
            this.longdescLabel = new Label();
            this.summaryTextBox = new TextBox();
            this.descriptionTextBox = new TextBox();
            this.cancelButton = new Button();
            this.sendButton = new Button();
            this.infoTextBox = new TextBox();
            this.SuspendLayout();
            // 
            // shortdescLabel
            // 
            this.shortdescLabel.AutoSize = true;
            this.shortdescLabel.Location = new System.Drawing.Point(12, 101);
            this.shortdescLabel.Name = "shortdescLabel";
            this.shortdescLabel.Size = new System.Drawing.Size(53, 13);
            this.shortdescLabel.TabIndex = 0;
            this.shortdescLabel.Text = "Summary:";
            // 
            // longdescLabel
            // 
            this.longdescLabel.AutoSize = true;
            this.longdescLabel.Location = new System.Drawing.Point(12, 127);
            this.longdescLabel.Name = "longdescLabel";
            this.longdescLabel.Size = new System.Drawing.Size(63, 13);
            this.longdescLabel.TabIndex = 1;
            this.longdescLabel.Text = "Description:";
            // 
            // summaryTextBox
            // 
            this.summaryTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // Anchored top, left and right, so it widens with the form but keeps its height.
            this.summaryTextBox.Location = new System.Drawing.Point(117, 98);
            this.summaryTextBox.Name = "summaryTextBox";
            this.summaryTextBox.Size = new System.Drawing.Size(343, 20);
            this.summaryTextBox.TabIndex = 2;
            // 
            // descriptionTextBox
            // 
            this.descriptionTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // Anchored on all four sides, so it takes any extra space when the form is resized.
            this.descriptionTextBox.Location = new System.Drawing.Point(15, 146);
            this.descriptionTextBox.Multiline = true;
            this.descriptionTextBox.Name = "descriptionTextBox";
            this.descriptionTextBox.Size = new System.Drawing.Size(445, 293);
            this.descriptionTextBox.TabIndex = 4;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // Because the form's CancelButton is set to this button below, Escape also raises its
            // Click.
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(385, 457);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 6;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            // 
            // sendButton
            // 
            this.sendButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.sendButton.Location = new System.Drawing.Point(304, 457);
            this.sendButton.Name = "sendButton";
            this.sendButton.Size = new System.Drawing.Size(75, 23);
            this.sendButton.TabIndex = 5;
            this.sendButton.Text = "Send";
            this.sendButton.UseVisualStyleBackColor = true;
            this.sendButton.Click += new EventHandler(this.sendButton_Click);
            // 
            // infoTextBox
            // 
            this.infoTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // Borderless, disabled and read-only so it reads as plain text; its resource text is
            // replaced by the localised crash text when available.
            this.infoTextBox.BorderStyle = BorderStyle.None;
            this.infoTextBox.Cursor = Cursors.Default;
            this.infoTextBox.Enabled = false;
            this.infoTextBox.Location = new System.Drawing.Point(15, 12);
            this.infoTextBox.Multiline = true;
            this.infoTextBox.Name = "infoTextBox";
            this.infoTextBox.ReadOnly = true;
            this.infoTextBox.Size = new System.Drawing.Size(445, 80);
            this.infoTextBox.TabIndex = 7;
            this.infoTextBox.Text = resources.GetString("infoTextBox.Text");
            // 
            // BugReport
            // 
            this.AcceptButton = this.sendButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(472, 492);
            this.Controls.Add(this.infoTextBox);
            this.Controls.Add(this.sendButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.descriptionTextBox);
            this.Controls.Add(this.summaryTextBox);
            this.Controls.Add(this.longdescLabel);
            this.Controls.Add(this.shortdescLabel);
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.MinimumSize = new System.Drawing.Size(320, 280);
            this.Name = "BugReport";
            this.Text = "Bug Report";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
