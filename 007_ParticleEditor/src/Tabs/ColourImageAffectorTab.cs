/*
 * Shows the image file name of one ColourImage affector and reports it through TheEvent under the
 * attribute "image", with the affector's index. The box is read-only, so its text changes only
 * through Browse or SetImageName, and each change that alters the text raises TheEvent.
 */
using System;
using System.Windows.Forms;

namespace ParticleEditor.Tabs
{
    /// <summary>
    /// Editor tab for one ColourImage affector: its "image", a texture file name picked with
    /// Browse (the file's name only, as the resource system finds it by name).
    /// </summary>
    public class ColourImageAffectorTab : BasicTab
    {
        public delegate void AffectorChangedHandler(object sender, AffectorChangedArgs args);
        public event AffectorChangedHandler TheEvent;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox image_text;
        private System.Windows.Forms.Button browseButton;

        public ColourImageAffectorTab(ushort index) : base(index)
        {
            InitializeComponent();
            affectorType = AffectorTabType.ATT_COLOURIMAGE;
        }

        public void SetImageName(string value)
        {
            image_text.Text = value;
        }

        public void browseButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openDialog = new OpenFileDialog();
            // On cancel the box keeps its name and nothing is reported. SafeFileName drops the
            // folder, so picking textures\fire.png stores fire.png.
            if (openDialog.ShowDialog() == DialogResult.OK)
                image_text.Text = openDialog.SafeFileName;
            // The dialog is disposed whichever button closed it.
            openDialog.Dispose();
        }

        private void image_TextChanged(object sender, EventArgs e)
        {
            AffectorChangedArgs args = new AffectorChangedArgs();
            args.AffectorIndex = affectorIndex;
            args.AffectorAttribute = "image";
            args.value = image_text.Text;
            // Subscribers get the name exactly as shown; the code makes no check that the file
            // exists.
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
            this.image_text = new System.Windows.Forms.TextBox();
            this.browseButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 49);
            this.label1.Text = "Image:";
            this.image_text.Location = new System.Drawing.Point(60, 46);
            this.image_text.ReadOnly = true;
            this.image_text.Size = new System.Drawing.Size(146, 20);
            this.image_text.TabIndex = 1;
            this.image_text.TextChanged += new System.EventHandler(this.image_TextChanged);
            this.browseButton.Location = new System.Drawing.Point(212, 45);
            this.browseButton.Size = new System.Drawing.Size(70, 22);
            this.browseButton.TabIndex = 2;
            this.browseButton.Text = "Browse...";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.image_text);
            this.Controls.Add(this.browseButton);
            this.Name = "ColourImageAffectorTab";
            this.Size = new System.Drawing.Size(290, 387);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
