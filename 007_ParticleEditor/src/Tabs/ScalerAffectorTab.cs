/*
 * Edits the rate of one Scaler affector in a single text box and reports each change through
 * TheEvent, with the affector's index from the base tab and the attribute "rate".
 */
using System;
using System.Windows.Forms;

namespace ParticleEditor.Tabs
{
    /// <summary>
    /// Editor tab for one Scaler affector: its "rate" (size change per second).
    /// </summary>
    public class ScalerAffectorTab : BasicTab
    {
        public delegate void AffectorChangedHandler(object sender, AffectorChangedArgs args);
        public event AffectorChangedHandler TheEvent;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox rate_text;

        public ScalerAffectorTab(ushort index) : base(index)
        {
            InitializeComponent();
            affectorType = AffectorTabType.ATT_SCALER;
        }

        public void SetRate(string value)
        {
            // TextChanged fires when the text changes, so loading a rate here also reports it;
            // loading the same text again reports nothing.
            rate_text.Text = value;
        }

        private void rate_TextChanged(object sender, EventArgs e)
        {
            AffectorChangedArgs args = new AffectorChangedArgs();
            args.AffectorIndex = affectorIndex;
            args.AffectorAttribute = "rate";
            args.value = rate_text.Text;
            // The text goes out as typed, so an empty or partial entry such as "-" is reported
            // too.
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
            this.rate_text = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 49);
            this.label1.Name = "label1";
            this.label1.Text = "Rate:";
            this.rate_text.Location = new System.Drawing.Point(150, 46);
            this.rate_text.Name = "rate_text";
            this.rate_text.Size = new System.Drawing.Size(132, 20);
            this.rate_text.TabIndex = 1;
            this.rate_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.rate_text.TextChanged += new System.EventHandler(this.rate_TextChanged);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.rate_text);
            this.Name = "ScalerAffectorTab";
            this.Size = new System.Drawing.Size(290, 387);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
