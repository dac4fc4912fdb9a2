/*
 * Shows the nine ColourFader2 values as text boxes and reports each edit to listeners through
 * TheEvent, tagged with the affector index and the box's parameter name. Values come in through
 * the Set methods and go out on every TextChanged, whether the user typed or a setter wrote the
 * text. The Tag strings set in InitializeComponent double as parameter names, so they must match
 * the names the receiver expects.
 */
using System;
using System.Windows.Forms;

namespace ParticleEditor.Tabs
{
    /// <summary>
    /// Editor tab for one ColourFader2 affector: per-second channel changes before ("red1" ..
    /// "alpha1") and after ("red2" .. "alpha2") the particle's remaining life drops below
    /// "state_change" seconds.
    /// </summary>
    public class ColourFader2AffectorTab : BasicTab
    {
        public delegate void AffectorChangedHandler(object sender, AffectorChangedArgs args);
        /// <summary>
        /// Raised once per changed box with the new raw text; no parsing or range check happens
        /// here.
        /// </summary>
        public event AffectorChangedHandler TheEvent;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox red1_text;
        private System.Windows.Forms.TextBox green1_text;
        private System.Windows.Forms.TextBox blue1_text;
        private System.Windows.Forms.TextBox alpha1_text;
        private System.Windows.Forms.TextBox red2_text;
        private System.Windows.Forms.TextBox green2_text;
        private System.Windows.Forms.TextBox blue2_text;
        private System.Windows.Forms.TextBox alpha2_text;
        private System.Windows.Forms.TextBox state_change_text;

        public ColourFader2AffectorTab(ushort index) : base(index)
        {
            InitializeComponent();
            affectorType = AffectorTabType.ATT_COLOURFADER2;
        }

        /// <summary>
        /// Each setter writes a box's text, which raises TextChanged and so TheEvent whenever the
        /// text differs from what is there; values loaded before a handler is attached are not
        /// echoed back.
        /// </summary>
        public void SetRed1(string value)
        {
            red1_text.Text = value;
        }
        public void SetGreen1(string value)
        {
            green1_text.Text = value;
        }
        public void SetBlue1(string value)
        {
            blue1_text.Text = value;
        }
        public void SetAlpha1(string value)
        {
            alpha1_text.Text = value;
        }
        public void SetRed2(string value)
        {
            red2_text.Text = value;
        }
        public void SetGreen2(string value)
        {
            green2_text.Text = value;
        }
        public void SetBlue2(string value)
        {
            blue2_text.Text = value;
        }
        public void SetAlpha2(string value)
        {
            alpha2_text.Text = value;
        }
        public void SetStateChange(string value)
        {
            state_change_text.Text = value;
        }

        /// <summary>
        /// Shared by all boxes; each box's Tag holds its parameter name.
        /// </summary>
        private void Value_TextChanged(object sender, EventArgs e)
        {
            // Example: typing 0.5 into the first-row red box sends AffectorAttribute "red1" and
            // value "0.5"; empty or non-numeric text is sent as it stands.
            AffectorChangedArgs args = new AffectorChangedArgs();
            args.AffectorIndex = affectorIndex;
            args.AffectorAttribute = (string)((TextBox)sender).Tag;
            args.value = ((TextBox)sender).Text;
            // The null check lets the tab work with no subscriber; edits are then simply dropped.
            if (TheEvent != null)
                TheEvent(this, args);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.red1_text = new System.Windows.Forms.TextBox();
            this.green1_text = new System.Windows.Forms.TextBox();
            this.blue1_text = new System.Windows.Forms.TextBox();
            this.alpha1_text = new System.Windows.Forms.TextBox();
            this.red2_text = new System.Windows.Forms.TextBox();
            this.green2_text = new System.Windows.Forms.TextBox();
            this.blue2_text = new System.Windows.Forms.TextBox();
            this.alpha2_text = new System.Windows.Forms.TextBox();
            this.state_change_text = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 49);
            this.label1.Text = "Fade 1 R G B A:";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(5, 75);
            this.label2.Text = "Fade 2 R G B A:";
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(5, 101);
            this.label3.Text = "State Change:";
            this.red1_text.Location = new System.Drawing.Point(104, 46);
            this.red1_text.Size = new System.Drawing.Size(40, 20);
            this.red1_text.TabIndex = 1;
            this.red1_text.Tag = "red1";
            this.red1_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.red1_text.TextChanged += new System.EventHandler(this.Value_TextChanged);
            this.green1_text.Location = new System.Drawing.Point(150, 46);
            this.green1_text.Size = new System.Drawing.Size(40, 20);
            this.green1_text.TabIndex = 2;
            this.green1_text.Tag = "green1";
            this.green1_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.green1_text.TextChanged += new System.EventHandler(this.Value_TextChanged);
            this.blue1_text.Location = new System.Drawing.Point(196, 46);
            this.blue1_text.Size = new System.Drawing.Size(40, 20);
            this.blue1_text.TabIndex = 3;
            this.blue1_text.Tag = "blue1";
            this.blue1_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.blue1_text.TextChanged += new System.EventHandler(this.Value_TextChanged);
            this.alpha1_text.Location = new System.Drawing.Point(242, 46);
            this.alpha1_text.Size = new System.Drawing.Size(40, 20);
            this.alpha1_text.TabIndex = 4;
            this.alpha1_text.Tag = "alpha1";
            this.alpha1_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.alpha1_text.TextChanged += new System.EventHandler(this.Value_TextChanged);
            this.red2_text.Location = new System.Drawing.Point(104, 72);
            this.red2_text.Size = new System.Drawing.Size(40, 20);
            this.red2_text.TabIndex = 5;
            this.red2_text.Tag = "red2";
            this.red2_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.red2_text.TextChanged += new System.EventHandler(this.Value_TextChanged);
            this.green2_text.Location = new System.Drawing.Point(150, 72);
            this.green2_text.Size = new System.Drawing.Size(40, 20);
            this.green2_text.TabIndex = 6;
            this.green2_text.Tag = "green2";
            this.green2_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.green2_text.TextChanged += new System.EventHandler(this.Value_TextChanged);
            this.blue2_text.Location = new System.Drawing.Point(196, 72);
            this.blue2_text.Size = new System.Drawing.Size(40, 20);
            this.blue2_text.TabIndex = 7;
            this.blue2_text.Tag = "blue2";
            this.blue2_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.blue2_text.TextChanged += new System.EventHandler(this.Value_TextChanged);
            this.alpha2_text.Location = new System.Drawing.Point(242, 72);
            this.alpha2_text.Size = new System.Drawing.Size(40, 20);
            this.alpha2_text.TabIndex = 8;
            this.alpha2_text.Tag = "alpha2";
            this.alpha2_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.alpha2_text.TextChanged += new System.EventHandler(this.Value_TextChanged);
            this.state_change_text.Location = new System.Drawing.Point(150, 98);
            this.state_change_text.Size = new System.Drawing.Size(132, 20);
            this.state_change_text.TabIndex = 9;
            this.state_change_text.Tag = "state_change";
            this.state_change_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.state_change_text.TextChanged += new System.EventHandler(this.Value_TextChanged);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.red1_text);
            this.Controls.Add(this.green1_text);
            this.Controls.Add(this.blue1_text);
            this.Controls.Add(this.alpha1_text);
            this.Controls.Add(this.red2_text);
            this.Controls.Add(this.green2_text);
            this.Controls.Add(this.blue2_text);
            this.Controls.Add(this.alpha2_text);
            this.Controls.Add(this.state_change_text);
            this.Name = "ColourFader2AffectorTab";
            this.Size = new System.Drawing.Size(290, 387);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
