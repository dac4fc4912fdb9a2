namespace ParticleEditor.Tabs
{
    partial class DeflectorPlaneAffectorTab
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.PointX = new System.Windows.Forms.TextBox();
            this.PointZ = new System.Windows.Forms.TextBox();
            this.PointY = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.NormalX = new System.Windows.Forms.TextBox();
            this.NormalZ = new System.Windows.Forms.TextBox();
            this.NormalY = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.bounce_text = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.showDeflector = new System.Windows.Forms.CheckBox();
            this.wiredRB = new System.Windows.Forms.RadioButton();
            this.transparentRB = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.planeSizeTB = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // PointX
            // 
            this.PointX.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.PointX.Location = new System.Drawing.Point(150, 43);
            this.PointX.Name = "PointX";
            this.PointX.Size = new System.Drawing.Size(40, 20);
            this.PointX.TabIndex = 1;
            this.PointX.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.PointX.TextChanged += new System.EventHandler(this.PointTextChanged);
            // 
            // PointZ
            // 
            this.PointZ.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.PointZ.Location = new System.Drawing.Point(242, 43);
            this.PointZ.Name = "PointZ";
            this.PointZ.Size = new System.Drawing.Size(40, 20);
            this.PointZ.TabIndex = 3;
            this.PointZ.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.PointZ.TextChanged += new System.EventHandler(this.PointTextChanged);
            // 
            // PointY
            // 
            this.PointY.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.PointY.Location = new System.Drawing.Point(196, 43);
            this.PointY.Name = "PointY";
            this.PointY.Size = new System.Drawing.Size(40, 20);
            this.PointY.TabIndex = 2;
            this.PointY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.PointY.TextChanged += new System.EventHandler(this.PointTextChanged);
            // 
            // label9
            // 
            this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(5, 46);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(64, 13);
            this.label9.TabIndex = 135;
            this.label9.Text = "Plane Point:";
            // 
            // NormalX
            // 
            this.NormalX.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.NormalX.Location = new System.Drawing.Point(150, 69);
            this.NormalX.Name = "NormalX";
            this.NormalX.Size = new System.Drawing.Size(40, 20);
            this.NormalX.TabIndex = 4;
            this.NormalX.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NormalX.TextChanged += new System.EventHandler(this.NormalTextChanged);
            // 
            // NormalZ
            // 
            this.NormalZ.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.NormalZ.Location = new System.Drawing.Point(242, 69);
            this.NormalZ.Name = "NormalZ";
            this.NormalZ.Size = new System.Drawing.Size(40, 20);
            this.NormalZ.TabIndex = 6;
            this.NormalZ.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NormalZ.TextChanged += new System.EventHandler(this.NormalTextChanged);
            // 
            // NormalY
            // 
            this.NormalY.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.NormalY.Location = new System.Drawing.Point(196, 69);
            this.NormalY.Name = "NormalY";
            this.NormalY.Size = new System.Drawing.Size(40, 20);
            this.NormalY.TabIndex = 5;
            this.NormalY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NormalY.TextChanged += new System.EventHandler(this.NormalTextChanged);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 72);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(73, 13);
            this.label1.TabIndex = 139;
            this.label1.Text = "Plane Normal:";
            // 
            // bounce_text
            // 
            this.bounce_text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.bounce_text.Location = new System.Drawing.Point(150, 95);
            this.bounce_text.Name = "bounce_text";
            this.bounce_text.Size = new System.Drawing.Size(132, 20);
            this.bounce_text.TabIndex = 7;
            this.bounce_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.bounce_text.TextChanged += new System.EventHandler(this.bounce_TextChanged);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(5, 98);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 13);
            this.label2.TabIndex = 143;
            this.label2.Text = "Bounce:";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(5, 123);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(113, 13);
            this.label3.TabIndex = 145;
            this.label3.Text = "Show Deflector Plane:";
            // 
            // showDeflector
            // 
            this.showDeflector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.showDeflector.AutoSize = true;
            this.showDeflector.Checked = true;
            this.showDeflector.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showDeflector.Location = new System.Drawing.Point(267, 123);
            this.showDeflector.Name = "showDeflector";
            this.showDeflector.Size = new System.Drawing.Size(15, 14);
            this.showDeflector.TabIndex = 8;
            this.showDeflector.UseVisualStyleBackColor = true;
            this.showDeflector.CheckedChanged += new System.EventHandler(this.showDeflector_CheckedChanged);
            // 
            // wiredRB
            // 
            this.wiredRB.AutoSize = true;
            this.wiredRB.Location = new System.Drawing.Point(6, 19);
            this.wiredRB.Name = "wiredRB";
            this.wiredRB.Size = new System.Drawing.Size(90, 17);
            this.wiredRB.TabIndex = 10;
            this.wiredRB.TabStop = true;
            this.wiredRB.Text = "wired Material";
            this.wiredRB.UseVisualStyleBackColor = true;
            this.wiredRB.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // transparentRB
            // 
            this.transparentRB.AutoSize = true;
            this.transparentRB.Location = new System.Drawing.Point(127, 19);
            this.transparentRB.Name = "transparentRB";
            this.transparentRB.Size = new System.Drawing.Size(118, 17);
            this.transparentRB.TabIndex = 11;
            this.transparentRB.TabStop = true;
            this.transparentRB.Text = "transparent Material";
            this.transparentRB.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.wiredRB);
            this.groupBox1.Controls.Add(this.transparentRB);
            this.groupBox1.Location = new System.Drawing.Point(8, 169);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(274, 43);
            this.groupBox1.TabIndex = 149;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Plane Material";
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(5, 146);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(60, 13);
            this.label4.TabIndex = 150;
            this.label4.Text = "Plane Size:";
            // 
            // planeSizeTB
            // 
            this.planeSizeTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.planeSizeTB.Location = new System.Drawing.Point(213, 143);
            this.planeSizeTB.Name = "planeSizeTB";
            this.planeSizeTB.Size = new System.Drawing.Size(69, 20);
            this.planeSizeTB.TabIndex = 9;
            this.planeSizeTB.Text = "500";
            this.planeSizeTB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.planeSizeTB.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // normalizeButton1
            // 
            this.normalizeButton1.Location = new System.Drawing.Point(94, 69);
            this.normalizeButton1.Name = "normalizeButton1";
            this.normalizeButton1.Size = new System.Drawing.Size(50, 20);
            this.normalizeButton1.TabIndex = 151;
            this.normalizeButton1.Text = "Norm";
            this.normalizeButton1.UseVisualStyleBackColor = true;
            // 
            // DeflectorPlaneAffectorTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.normalizeButton1);
            this.Controls.Add(this.planeSizeTB);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.showDeflector);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.bounce_text);
            this.Controls.Add(this.NormalZ);
            this.Controls.Add(this.NormalX);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.NormalY);
            this.Controls.Add(this.PointY);
            this.Controls.Add(this.PointX);
            this.Controls.Add(this.PointZ);
            this.Name = "DeflectorPlaneAffectorTab";
            this.Size = new System.Drawing.Size(290, 387);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox PointX;
        private System.Windows.Forms.TextBox PointZ;
        private System.Windows.Forms.TextBox PointY;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox NormalX;
        private System.Windows.Forms.TextBox NormalZ;
        private System.Windows.Forms.TextBox NormalY;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox bounce_text;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox showDeflector;
        private System.Windows.Forms.RadioButton wiredRB;
        private System.Windows.Forms.RadioButton transparentRB;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox planeSizeTB;
        private global::ParticleEditor.CustomControls.NormalizeButton normalizeButton1;
    }
}
