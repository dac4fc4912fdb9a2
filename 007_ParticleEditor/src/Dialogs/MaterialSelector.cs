/*
 * Modal list picker filled from a resource map iterator of material names, with the current
 * material preselected; OK or a double click copies the selection into SelectedText.
 */
using System;
using System.Windows.Forms;
using Mogre;

namespace ParticleEditor
{
    /// <summary>
    /// Lists the loaded materials with the current one preselected; SelectedText holds the chosen
    /// material name after OK (or a double click on it).
    /// </summary>
    public class MaterialSelector : Form
    {
        public string SelectedText = "";

        private ListBox materialList;
        private Button okButton;
        private Button cancelButton;

        public MaterialSelector()
        {
            InitializeComponent();
        }

        public void Populate(ResourceManager.ResourceMapIterator it, string currentMaterial)
        {
            // Each call appends every name the iterator still yields, so a second call would list
            // the names twice.
            while (it.MoveNext())
                materialList.Items.Add(it.Current.Name);
            // Selection is set by value after all names are in, because the sorted list orders
            // items by name rather than by insert order.
            materialList.SelectedItem = currentMaterial;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            SelectedText = materialList.SelectedItem == null ? "" : materialList.SelectedItem.ToString();
        }

        private void materialList_DoubleClick(object sender, EventArgs e)
        {
            // Copies the selection before setting DialogResult, which ends the modal dialog with
            // an OK result.
            okButton_Click(sender, e);
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.materialList = new System.Windows.Forms.ListBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.materialList.Location = new System.Drawing.Point(12, 12);
            this.materialList.Size = new System.Drawing.Size(240, 290);
            this.materialList.Sorted = true;
            this.materialList.TabIndex = 0;
            this.materialList.DoubleClick += new System.EventHandler(this.materialList_DoubleClick);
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
            this.Controls.Add(this.materialList);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "MaterialSelector";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Material";
            this.ResumeLayout(false);
        }
    }
}
