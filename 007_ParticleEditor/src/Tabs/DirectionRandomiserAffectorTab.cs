/*
 * Edits one DirectionRandomiser affector through two free text boxes and a check box. Each control
 * forwards its value through a shared RaiseChanged helper, which stamps the affector's index from
 * the base tab and raises TheEvent. The Set methods load values into the controls. TextChanged and
 * CheckedChanged fire only on real changes, so loading also raises TheEvent for each value that
 * differs from what is shown.
 */
using System;
using System.Windows.Forms;

namespace ParticleEditor.Tabs
{
    /// <summary>
    /// Editor tab for one DirectionRandomiser affector: "randomness", "scope" and
    /// "keep_velocity" ("true" or "false").
    /// </summary>
    public class DirectionRandomiserAffectorTab : BasicTab
    {
        public delegate void AffectorChangedHandler(object sender, AffectorChangedArgs args);
        public event AffectorChangedHandler TheEvent;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox randomness_text;
        private System.Windows.Forms.TextBox scope_text;
        private System.Windows.Forms.CheckBox keepVelocity_check;

        public DirectionRandomiserAffectorTab(ushort index) : base(index)
        {
            InitializeComponent();
            affectorType = AffectorTabType.ATT_DIRECTIONRANDOMISER;
        }

        public void SetRandomness(string value)
        {
            randomness_text.Text = value;
        }
        public void SetScope(string value)
        {
            scope_text.Text = value;
        }
        public void SetKeepVelocity(string value)
        {
            // Only the exact, case-sensitive text "true" checks the box; "True", "1" or an empty
            // string all leave it unchecked, and if the state is unchanged no event follows.
            keepVelocity_check.Checked = value == "true";
        }

        private void randomness_TextChanged(object sender, EventArgs e)
        {
            RaiseChanged("randomness", randomness_text.Text);
        }
        private void scope_TextChanged(object sender, EventArgs e)
        {
            RaiseChanged("scope", scope_text.Text);
        }
        private void keepVelocity_CheckedChanged(object sender, EventArgs e)
        {
            // The bool is turned back into the lower-case "true" or "false" that SetKeepVelocity
            // reads.
            RaiseChanged("keep_velocity", keepVelocity_check.Checked ? "true" : "false");
        }

        /// <summary>
        /// Text is passed on as typed, so a value that is not a number still reaches subscribers.
        /// </summary>
        private void RaiseChanged(string attribute, string value)
        {
            AffectorChangedArgs args = new AffectorChangedArgs();
            args.AffectorIndex = affectorIndex;
            args.AffectorAttribute = attribute;
            args.value = value;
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
            this.randomness_text = new System.Windows.Forms.TextBox();
            this.scope_text = new System.Windows.Forms.TextBox();
            this.keepVelocity_check = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 49);
            this.label1.Text = "Randomness:";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(5, 75);
            this.label2.Text = "Scope:";
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(5, 101);
            this.label3.Text = "Keep Velocity:";
            this.randomness_text.Location = new System.Drawing.Point(150, 46);
            this.randomness_text.Size = new System.Drawing.Size(132, 20);
            this.randomness_text.TabIndex = 1;
            this.randomness_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.randomness_text.TextChanged += new System.EventHandler(this.randomness_TextChanged);
            this.scope_text.Location = new System.Drawing.Point(150, 72);
            this.scope_text.Size = new System.Drawing.Size(132, 20);
            this.scope_text.TabIndex = 2;
            this.scope_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.scope_text.TextChanged += new System.EventHandler(this.scope_TextChanged);
            this.keepVelocity_check.AutoSize = true;
            this.keepVelocity_check.Location = new System.Drawing.Point(267, 101);
            this.keepVelocity_check.Size = new System.Drawing.Size(15, 14);
            this.keepVelocity_check.TabIndex = 3;
            this.keepVelocity_check.CheckedChanged += new System.EventHandler(this.keepVelocity_CheckedChanged);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.randomness_text);
            this.Controls.Add(this.scope_text);
            this.Controls.Add(this.keepVelocity_check);
            this.Name = "DirectionRandomiserAffectorTab";
            this.Size = new System.Drawing.Size(290, 387);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
