/*
 * Edits one LinearForce affector: the force vector spread over three boxes, and the application
 * mode chosen from a drop-down list. Both are reported through TheEvent with the affector's index.
 * SetForceVector parses an "x y z" string into the boxes, and SetForceApplication picks the list
 * entry. Each change they make fires the matching handler, so loading also reports values.
 */
using System;
using System.Windows.Forms;
using Mogre;

namespace ParticleEditor.Tabs
{
    /// <summary>
    /// Editor tab for one LinearForce affector: "force_vector" as three boxes joined to "x y z",
    /// and "force_application", either "add" or "average".
    /// </summary>
    public class LinearForceAffectorTab : BasicTab
    {
        public delegate void AffectorChangedHandler(object sender, AffectorChangedArgs args);
        public event AffectorChangedHandler TheEvent;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox ForceX;
        private System.Windows.Forms.TextBox ForceY;
        private System.Windows.Forms.TextBox ForceZ;
        private System.Windows.Forms.ComboBox application_combo;

        public LinearForceAffectorTab(ushort index) : base(index)
        {
            InitializeComponent();
            affectorType = AffectorTabType.ATT_LINEAR_FORCE;
        }

        public void SetForceVector(string value)
        {
            // Writing the boxes one by one fires Force_TextChanged after each, so loading "4 5 6"
            // over "1 2 3" reports "4 2 3", then "4 5 3", then "4 5 6".
            Vector3 force = StringConverter.ParseVector3(value);
            ForceX.Text = PEUtil.FloatToString(force.x);
            ForceY.Text = PEUtil.FloatToString(force.y);
            ForceZ.Text = PEUtil.FloatToString(force.z);
        }
        public void SetForceApplication(string value)
        {
            // Any text but "average" selects index 0, "add"; the index matches the item order set
            // in InitializeComponent.
            application_combo.SelectedIndex = value == "average" ? 1 : 0;
        }

        private void Force_TextChanged(object sender, EventArgs e)
        {
            // All three boxes are always sent together, joined by single spaces, whichever one
            // changed.
            RaiseChanged("force_vector", ForceX.Text + " " + ForceY.Text + " " + ForceZ.Text);
        }
        private void application_combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            RaiseChanged("force_application", application_combo.SelectedItem.ToString());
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

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.ForceX = new System.Windows.Forms.TextBox();
            this.ForceY = new System.Windows.Forms.TextBox();
            this.ForceZ = new System.Windows.Forms.TextBox();
            this.application_combo = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 49);
            this.label1.Text = "Force Vector:";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(5, 75);
            this.label2.Text = "Force Application:";
            this.ForceX.Location = new System.Drawing.Point(150, 46);
            this.ForceX.Size = new System.Drawing.Size(40, 20);
            this.ForceX.TabIndex = 1;
            this.ForceX.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ForceX.TextChanged += new System.EventHandler(this.Force_TextChanged);
            this.ForceY.Location = new System.Drawing.Point(196, 46);
            this.ForceY.Size = new System.Drawing.Size(40, 20);
            this.ForceY.TabIndex = 2;
            this.ForceY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ForceY.TextChanged += new System.EventHandler(this.Force_TextChanged);
            this.ForceZ.Location = new System.Drawing.Point(242, 46);
            this.ForceZ.Size = new System.Drawing.Size(40, 20);
            this.ForceZ.TabIndex = 3;
            this.ForceZ.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ForceZ.TextChanged += new System.EventHandler(this.Force_TextChanged);
            this.application_combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.application_combo.Items.AddRange(new object[] { "add", "average" });
            this.application_combo.Location = new System.Drawing.Point(150, 72);
            this.application_combo.Size = new System.Drawing.Size(132, 21);
            this.application_combo.TabIndex = 4;
            this.application_combo.SelectedIndexChanged += new System.EventHandler(this.application_combo_SelectedIndexChanged);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.ForceX);
            this.Controls.Add(this.ForceY);
            this.Controls.Add(this.ForceZ);
            this.Controls.Add(this.application_combo);
            this.Name = "LinearForceAffectorTab";
            this.Size = new System.Drawing.Size(290, 387);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
