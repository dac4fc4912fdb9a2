/*
 * Modal picker for an emitter type from a fixed drop-down list; after an OK result the caller
 * reads EmitterToAdd, which stays empty after Cancel or closing the window.
 */
using System;
using System.Windows.Forms;

namespace ParticleEditor
{
    /// <summary>
    /// Asks for the type of emitter to add to the selected effect; EmitterToAdd holds the chosen
    /// OGRE emitter type after OK.
    /// </summary>
    public class AddEmitterDialog : Form
    {
        public string EmitterToAdd = "";

        private ComboBox typeCombo;
        private Button okButton;
        private Button cancelButton;

        public AddEmitterDialog()
        {
            InitializeComponent();
            // With the first type preselected and the list not editable, SelectedItem is never
            // null when OK is pressed.
            typeCombo.SelectedIndex = 0;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            EmitterToAdd = typeCombo.SelectedItem.ToString();
        }

        private void InitializeComponent()
        {
            this.typeCombo = new System.Windows.Forms.ComboBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.typeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.typeCombo.Items.AddRange(new object[] { "Point", "Box", "Cylinder", "Ellipsoid", "HollowEllipsoid", "Ring" });
            this.typeCombo.Location = new System.Drawing.Point(12, 12);
            this.typeCombo.Size = new System.Drawing.Size(200, 21);
            this.typeCombo.TabIndex = 0;
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(56, 44);
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(137, 44);
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(224, 79);
            this.Controls.Add(this.typeCombo);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "AddEmitterDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add Emitter";
            this.ResumeLayout(false);
        }
    }
}
