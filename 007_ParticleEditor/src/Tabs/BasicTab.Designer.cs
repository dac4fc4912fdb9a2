namespace ParticleEditor.Tabs
{
    partial class BasicTab
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.removeAffectorButton = new System.Windows.Forms.Button();
            this.aff_index_label = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // removeAffectorButton
            // 
            this.removeAffectorButton.Location = new System.Drawing.Point(8, 8);
            this.removeAffectorButton.Name = "removeAffectorButton";
            this.removeAffectorButton.Size = new System.Drawing.Size(97, 23);
            this.removeAffectorButton.TabIndex = 0;
            this.removeAffectorButton.Text = "RemoveAffector";
            this.removeAffectorButton.UseVisualStyleBackColor = true;
            this.removeAffectorButton.Click += new System.EventHandler(this.removeAffector_Click);
            // 
            // aff_index_label
            // 
            this.aff_index_label.AutoSize = true;
            this.aff_index_label.Location = new System.Drawing.Point(111, 13);
            this.aff_index_label.Name = "aff_index_label";
            this.aff_index_label.Size = new System.Drawing.Size(33, 13);
            this.aff_index_label.TabIndex = 1;
            this.aff_index_label.Text = "Index";
            // 
            // BasicTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.aff_index_label);
            this.Controls.Add(this.removeAffectorButton);
            this.Name = "BasicTab";
            this.Size = new System.Drawing.Size(174, 47);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button removeAffectorButton;
        private System.Windows.Forms.Label aff_index_label;
    }
}
