/*
 * Modal list picker that the caller fills through AddItem before showing it; the list sorts
 * entries alphabetically, whatever order they are added in.
 */
using System;
using System.Windows.Forms;

namespace ParticleEditor
{
    /// <summary>
    /// Lists the loaded particle templates; EffectName holds the chosen one after OK (or a double
    /// click on it).
    /// </summary>
    public class EffectSelector : Form
    {
        public string EffectName = "";

        private ListBox effectList;
        private Button okButton;
        private Button cancelButton;

        public EffectSelector()
        {
            InitializeComponent();
        }

        public void AddItem(string name)
        {
            effectList.Items.Add(name);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // With nothing selected, OK still closes the dialog with an OK result but leaves
            // EffectName empty, so an OK result alone does not mean a name was chosen.
            EffectName = effectList.SelectedItem == null ? "" : effectList.SelectedItem.ToString();
        }

        private void effectList_DoubleClick(object sender, EventArgs e)
        {
            // Reuses the OK handler to copy the selection, then setting DialogResult closes the
            // modal form as if OK had been pressed.
            okButton_Click(sender, e);
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.effectList = new System.Windows.Forms.ListBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.effectList.Location = new System.Drawing.Point(12, 12);
            this.effectList.Size = new System.Drawing.Size(240, 290);
            this.effectList.Sorted = true;
            this.effectList.TabIndex = 0;
            this.effectList.DoubleClick += new System.EventHandler(this.effectList_DoubleClick);
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(96, 310);
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(177, 310);
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(264, 345);
            this.Controls.Add(this.effectList);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "EffectSelector";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Create Effect From Template";
            this.ResumeLayout(false);
        }
    }
}
