/*
 * Shows one ColourFader affector's four channel values in four text boxes and reports every edit
 * through TheEvent, tagged with the affector's index from the base tab and the channel's parameter
 * name. The Set methods fill the boxes from outside. A TextBox raises TextChanged when its text
 * changes, so the Set methods raise TheEvent too, and a listener hears loaded values as well as
 * typed ones.
 */
using System;
using System.Windows.Forms;

namespace ParticleEditor.Tabs
{
    /// <summary>
    /// Editor tab for one ColourFader affector: the per-second change of each channel, "red",
    /// "green", "blue" and "alpha", one box each.
    /// </summary>
    public class ColourFaderAffectorTab : BasicTab
    {
        public delegate void AffectorChangedHandler(object sender, AffectorChangedArgs args);
        public event AffectorChangedHandler TheEvent;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox red_text;
        private System.Windows.Forms.TextBox green_text;
        private System.Windows.Forms.TextBox blue_text;
        private System.Windows.Forms.TextBox alpha_text;

        public ColourFaderAffectorTab(ushort index) : base(index)
        {
            InitializeComponent();
            affectorType = AffectorTabType.ATT_COLOURFADER;
        }

        public void SetRedValue(string value)
        {
            red_text.Text = value;
        }
        public void SetGreenValue(string value)
        {
            green_text.Text = value;
        }
        public void SetBlueValue(string value)
        {
            blue_text.Text = value;
        }
        public void SetAlphaValue(string value)
        {
            alpha_text.Text = value;
        }

        /// <summary>
        /// Shared by the four boxes; each box's Tag holds its parameter name.
        /// </summary>
        private void Channel_TextChanged(object sender, EventArgs e)
        {
            AffectorChangedArgs args = new AffectorChangedArgs();
            args.AffectorIndex = affectorIndex;
            // The name comes from the box's Tag, which InitializeComponent sets; a box wired to
            // this handler without a string Tag would send a null attribute.
            args.AffectorAttribute = (string)((TextBox)sender).Tag;
            args.value = ((TextBox)sender).Text;
            if (TheEvent != null)
                TheEvent(this, args);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The boxes sit 46 pixels apart starting at x 104, each 40 wide, with tab order red,
        /// green, blue, alpha.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.red_text = new System.Windows.Forms.TextBox();
            this.green_text = new System.Windows.Forms.TextBox();
            this.blue_text = new System.Windows.Forms.TextBox();
            this.alpha_text = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 49);
            this.label1.Text = "Fade R G B A:";
            this.red_text.Location = new System.Drawing.Point(104, 46);
            this.red_text.Size = new System.Drawing.Size(40, 20);
            this.red_text.TabIndex = 1;
            this.red_text.Tag = "red";
            this.red_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.red_text.TextChanged += new System.EventHandler(this.Channel_TextChanged);
            this.green_text.Location = new System.Drawing.Point(150, 46);
            this.green_text.Size = new System.Drawing.Size(40, 20);
            this.green_text.TabIndex = 2;
            this.green_text.Tag = "green";
            this.green_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.green_text.TextChanged += new System.EventHandler(this.Channel_TextChanged);
            this.blue_text.Location = new System.Drawing.Point(196, 46);
            this.blue_text.Size = new System.Drawing.Size(40, 20);
            this.blue_text.TabIndex = 3;
            this.blue_text.Tag = "blue";
            this.blue_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.blue_text.TextChanged += new System.EventHandler(this.Channel_TextChanged);
            this.alpha_text.Location = new System.Drawing.Point(242, 46);
            this.alpha_text.Size = new System.Drawing.Size(40, 20);
            this.alpha_text.TabIndex = 4;
            this.alpha_text.Tag = "alpha";
            this.alpha_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.alpha_text.TextChanged += new System.EventHandler(this.Channel_TextChanged);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.red_text);
            this.Controls.Add(this.green_text);
            this.Controls.Add(this.blue_text);
            this.Controls.Add(this.alpha_text);
            this.Name = "ColourFaderAffectorTab";
            this.Size = new System.Drawing.Size(290, 387);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
