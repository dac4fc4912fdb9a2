/*
 * Modal text prompt where Enter acts as OK and Escape as Cancel through AcceptButton and
 * CancelButton; only the OK path copies the text into EffectName.
 */
using System;
using System.Windows.Forms;

namespace ParticleEditor
{
    /// <summary>
    /// Asks for the name of a new, empty effect; EffectName holds the typed name after OK.
    /// </summary>
    public class EffectNameDialog : Form
    {
        public string EffectName = "";

        private Label label1;
        private TextBox nameBox;
        private Button okButton;
        private Button cancelButton;

        public EffectNameDialog()
        {
            InitializeComponent();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Surrounding spaces are dropped, so a name made only of spaces comes back empty.
            EffectName = nameBox.Text.Trim();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.nameBox = new System.Windows.Forms.TextBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 15);
            this.label1.Text = "Effect Name:";
            this.nameBox.Location = new System.Drawing.Point(90, 12);
            this.nameBox.Size = new System.Drawing.Size(160, 20);
            this.nameBox.TabIndex = 0;
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(94, 44);
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(175, 44);
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(262, 79);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.nameBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "EffectNameDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Create New Effect";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
