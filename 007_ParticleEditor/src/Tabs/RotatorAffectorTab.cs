/*
 * Edits one Rotator affector through four independent text boxes, one per value. Each box has its
 * own TextChanged handler that maps it to a fixed attribute name and passes it to RaiseChanged.
 * RaiseChanged stamps the affector's index from the base tab and raises TheEvent if anyone
 * subscribes. The Set methods load values from outside, and since a TextBox raises TextChanged
 * when its text changes, they report the loaded value too.
 */
using System;
using System.Windows.Forms;

namespace ParticleEditor.Tabs
{
    /// <summary>
    /// Editor tab for one Rotator affector: the start and end of its rotation speed range and of
    /// its initial rotation range, in degrees.
    /// </summary>
    public class RotatorAffectorTab : BasicTab
    {
        public delegate void AffectorChangedHandler(object sender, AffectorChangedArgs args);
        public event AffectorChangedHandler TheEvent;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox speedStart_text;
        private System.Windows.Forms.TextBox speedEnd_text;
        private System.Windows.Forms.TextBox rangeStart_text;
        private System.Windows.Forms.TextBox rangeEnd_text;

        public RotatorAffectorTab(ushort index) : base(index)
        {
            InitializeComponent();
            affectorType = AffectorTabType.ATT_ROTATOR;
        }

        public void SetSpeedRangeStart(string value)
        {
            // Setting the same text again raises no event, as TextChanged fires only on a change.
            speedStart_text.Text = value;
        }
        public void SetSpeedRangeEnd(string value)
        {
            speedEnd_text.Text = value;
        }
        public void SetRangeStart(string value)
        {
            rangeStart_text.Text = value;
        }
        public void SetRangeEnd(string value)
        {
            rangeEnd_text.Text = value;
        }

        private void speedStart_TextChanged(object sender, EventArgs e)
        {
            // Boxes and attributes pair one to one: speed start, speed end, rotation start,
            // rotation end. The text is passed on as typed, with no parsing and no ordering
            // between a start and its end.
            RaiseChanged("rotation_speed_range_start", speedStart_text.Text);
        }
        private void speedEnd_TextChanged(object sender, EventArgs e)
        {
            RaiseChanged("rotation_speed_range_end", speedEnd_text.Text);
        }
        private void rangeStart_TextChanged(object sender, EventArgs e)
        {
            RaiseChanged("rotation_range_start", rangeStart_text.Text);
        }
        private void rangeEnd_TextChanged(object sender, EventArgs e)
        {
            RaiseChanged("rotation_range_end", rangeEnd_text.Text);
        }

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

        /// <summary>
        /// Labels and boxes sit in rows 26 pixels apart starting at y 46, with tab order speed
        /// start, speed end, rotation start, rotation end.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.speedStart_text = new System.Windows.Forms.TextBox();
            this.speedEnd_text = new System.Windows.Forms.TextBox();
            this.rangeStart_text = new System.Windows.Forms.TextBox();
            this.rangeEnd_text = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 49);
            this.label1.Text = "Rotation Speed Start:";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(5, 75);
            this.label2.Text = "Rotation Speed End:";
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(5, 101);
            this.label3.Text = "Rotation Start:";
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(5, 127);
            this.label4.Text = "Rotation End:";
            this.speedStart_text.Location = new System.Drawing.Point(150, 46);
            this.speedStart_text.Size = new System.Drawing.Size(132, 20);
            this.speedStart_text.TabIndex = 1;
            this.speedStart_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.speedStart_text.TextChanged += new System.EventHandler(this.speedStart_TextChanged);
            this.speedEnd_text.Location = new System.Drawing.Point(150, 72);
            this.speedEnd_text.Size = new System.Drawing.Size(132, 20);
            this.speedEnd_text.TabIndex = 2;
            this.speedEnd_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.speedEnd_text.TextChanged += new System.EventHandler(this.speedEnd_TextChanged);
            this.rangeStart_text.Location = new System.Drawing.Point(150, 98);
            this.rangeStart_text.Size = new System.Drawing.Size(132, 20);
            this.rangeStart_text.TabIndex = 3;
            this.rangeStart_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.rangeStart_text.TextChanged += new System.EventHandler(this.rangeStart_TextChanged);
            this.rangeEnd_text.Location = new System.Drawing.Point(150, 124);
            this.rangeEnd_text.Size = new System.Drawing.Size(132, 20);
            this.rangeEnd_text.TabIndex = 4;
            this.rangeEnd_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.rangeEnd_text.TextChanged += new System.EventHandler(this.rangeEnd_TextChanged);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.speedStart_text);
            this.Controls.Add(this.speedEnd_text);
            this.Controls.Add(this.rangeStart_text);
            this.Controls.Add(this.rangeEnd_text);
            this.Name = "RotatorAffectorTab";
            this.Size = new System.Drawing.Size(290, 387);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
