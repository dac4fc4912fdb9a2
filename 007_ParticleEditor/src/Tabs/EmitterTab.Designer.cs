namespace ParticleEditor.Tabs
{
    partial class EmitterTab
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
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.AngleValue = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.Acolor = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.emission_text = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.velocity_text = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.velocity_min_text = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.velocity_max_text = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.ttl_text = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.ttl_min_text = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.ttl_max_text = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.duration_text = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.duration_min_text = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.duration_max_text = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.repeat_delay_text = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.repeat_delay_min_text = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.repeat_delay_max_text = new System.Windows.Forms.TextBox();
            this.Gcolor = new System.Windows.Forms.TextBox();
            this.Bcolor = new System.Windows.Forms.TextBox();
            this.Rcolor = new System.Windows.Forms.TextBox();
            this.RcolStart = new System.Windows.Forms.TextBox();
            this.BcolStart = new System.Windows.Forms.TextBox();
            this.GcolStart = new System.Windows.Forms.TextBox();
            this.AcolStart = new System.Windows.Forms.TextBox();
            this.RcolEnd = new System.Windows.Forms.TextBox();
            this.BcolEnd = new System.Windows.Forms.TextBox();
            this.GcolEnd = new System.Windows.Forms.TextBox();
            this.AcolEnd = new System.Windows.Forms.TextBox();
            this.DirX = new System.Windows.Forms.TextBox();
            this.DirZ = new System.Windows.Forms.TextBox();
            this.DirY = new System.Windows.Forms.TextBox();
            this.PosX = new System.Windows.Forms.TextBox();
            this.PosZ = new System.Windows.Forms.TextBox();
            this.PosY = new System.Windows.Forms.TextBox();
            this.colorButton = new System.Windows.Forms.Button();
            this.colorRangeStartButton = new System.Windows.Forms.Button();
            this.colorRangeEndButton = new System.Windows.Forms.Button();
            this.EmitterTypeCombobox = new System.Windows.Forms.ComboBox();
            this.EmitterTypeLabel = new System.Windows.Forms.Label();
            this.BoxWidthText = new System.Windows.Forms.TextBox();
            this.BoxHeightLabel = new System.Windows.Forms.Label();
            this.BoxWidthLabel = new System.Windows.Forms.Label();
            this.BoxDepthLabel = new System.Windows.Forms.Label();
            this.BoxDepthText = new System.Windows.Forms.TextBox();
            this.BoxHeightText = new System.Windows.Forms.TextBox();
            this.RemoveButton = new System.Windows.Forms.Button();
            this.EmitterPointSizeLabel = new System.Windows.Forms.Label();
            this.VisEmitScaleText = new System.Windows.Forms.TextBox();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(0, 0);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(100, 20);
            this.textBox1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 81);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(37, 13);
            this.label1.TabIndex = 78;
            this.label1.Text = "Angle:";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 13);
            this.label2.TabIndex = 79;
            this.label2.Text = "EmitterConfig:";
            // 
            // AngleValue
            // 
            this.AngleValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.AngleValue.Location = new System.Drawing.Point(292, 78);
            this.AngleValue.Name = "AngleValue";
            this.AngleValue.Size = new System.Drawing.Size(65, 20);
            this.AngleValue.TabIndex = 4;
            this.AngleValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.AngleValue.TextChanged += new System.EventHandler(this.AngleValue_TextChanged);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 106);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(34, 13);
            this.label3.TabIndex = 81;
            this.label3.Text = "Color:";
            // 
            // Acolor
            // 
            this.Acolor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Acolor.Location = new System.Drawing.Point(317, 103);
            this.Acolor.Name = "Acolor";
            this.Acolor.Size = new System.Drawing.Size(40, 20);
            this.Acolor.TabIndex = 9;
            this.Acolor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Acolor.TextChanged += new System.EventHandler(this.color_TextChanged);
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 133);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(94, 13);
            this.label5.TabIndex = 83;
            this.label5.Text = "Color Range Start:";
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 159);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(91, 13);
            this.label4.TabIndex = 85;
            this.label4.Text = "Color Range End:";
            // 
            // label9
            // 
            this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(3, 185);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(52, 13);
            this.label9.TabIndex = 87;
            this.label9.Text = "Direction:";
            // 
            // label8
            // 
            this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(3, 211);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(77, 13);
            this.label8.TabIndex = 89;
            this.label8.Text = "Emission Rate:";
            // 
            // emission_text
            // 
            this.emission_text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.emission_text.Location = new System.Drawing.Point(292, 208);
            this.emission_text.Name = "emission_text";
            this.emission_text.Size = new System.Drawing.Size(65, 20);
            this.emission_text.TabIndex = 23;
            this.emission_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.emission_text.TextChanged += new System.EventHandler(this.emission_text_TextChanged);
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 237);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(47, 13);
            this.label7.TabIndex = 91;
            this.label7.Text = "Position:";
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(3, 263);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(47, 13);
            this.label6.TabIndex = 93;
            this.label6.Text = "Velocity:";
            // 
            // velocity_text
            // 
            this.velocity_text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.velocity_text.Location = new System.Drawing.Point(292, 260);
            this.velocity_text.Name = "velocity_text";
            this.velocity_text.Size = new System.Drawing.Size(65, 20);
            this.velocity_text.TabIndex = 27;
            this.velocity_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.velocity_text.TextChanged += new System.EventHandler(this.velocityTextChanged);
            // 
            // label17
            // 
            this.label17.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(3, 289);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(67, 13);
            this.label17.TabIndex = 95;
            this.label17.Text = "Velocity Min:";
            // 
            // velocity_min_text
            // 
            this.velocity_min_text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.velocity_min_text.Location = new System.Drawing.Point(292, 286);
            this.velocity_min_text.Name = "velocity_min_text";
            this.velocity_min_text.Size = new System.Drawing.Size(65, 20);
            this.velocity_min_text.TabIndex = 28;
            this.velocity_min_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.velocity_min_text.TextChanged += new System.EventHandler(this.velocity_min_TextChanged);
            // 
            // label16
            // 
            this.label16.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(3, 316);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(70, 13);
            this.label16.TabIndex = 97;
            this.label16.Text = "Velocity Max:";
            // 
            // velocity_max_text
            // 
            this.velocity_max_text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.velocity_max_text.Location = new System.Drawing.Point(292, 313);
            this.velocity_max_text.Name = "velocity_max_text";
            this.velocity_max_text.Size = new System.Drawing.Size(65, 20);
            this.velocity_max_text.TabIndex = 29;
            this.velocity_max_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.velocity_max_text.TextChanged += new System.EventHandler(this.velocity_max_TextChanged);
            // 
            // label15
            // 
            this.label15.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(3, 420);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(50, 13);
            this.label15.TabIndex = 99;
            this.label15.Text = "Duration:";
            // 
            // ttl_text
            // 
            this.ttl_text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ttl_text.Location = new System.Drawing.Point(292, 339);
            this.ttl_text.Name = "ttl_text";
            this.ttl_text.Size = new System.Drawing.Size(65, 20);
            this.ttl_text.TabIndex = 30;
            this.ttl_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ttl_text.TextChanged += new System.EventHandler(this.ttl_TextChanged);
            // 
            // label14
            // 
            this.label14.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(3, 342);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(64, 13);
            this.label14.TabIndex = 101;
            this.label14.Text = "Time to live:";
            // 
            // ttl_min_text
            // 
            this.ttl_min_text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ttl_min_text.Location = new System.Drawing.Point(292, 365);
            this.ttl_min_text.Name = "ttl_min_text";
            this.ttl_min_text.Size = new System.Drawing.Size(65, 20);
            this.ttl_min_text.TabIndex = 31;
            this.ttl_min_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ttl_min_text.TextChanged += new System.EventHandler(this.ttl_min_TextChanged);
            // 
            // label13
            // 
            this.label13.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(3, 368);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(84, 13);
            this.label13.TabIndex = 103;
            this.label13.Text = "Time to live Min:";
            // 
            // ttl_max_text
            // 
            this.ttl_max_text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ttl_max_text.Location = new System.Drawing.Point(292, 391);
            this.ttl_max_text.Name = "ttl_max_text";
            this.ttl_max_text.Size = new System.Drawing.Size(65, 20);
            this.ttl_max_text.TabIndex = 32;
            this.ttl_max_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ttl_max_text.TextChanged += new System.EventHandler(this.ttl_max_TextChanged);
            // 
            // label12
            // 
            this.label12.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(3, 394);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(87, 13);
            this.label12.TabIndex = 105;
            this.label12.Text = "Time to live Max:";
            // 
            // duration_text
            // 
            this.duration_text.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.duration_text.Location = new System.Drawing.Point(292, 417);
            this.duration_text.Name = "duration_text";
            this.duration_text.Size = new System.Drawing.Size(65, 20);
            this.duration_text.TabIndex = 33;
            this.duration_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.duration_text.TextChanged += new System.EventHandler(this.duration_TextChanged);
            // 
            // label11
            // 
            this.label11.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(3, 446);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(70, 13);
            this.label11.TabIndex = 107;
            this.label11.Text = "Duration Min:";
            // 
            // duration_min_text
            // 
            this.duration_min_text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.duration_min_text.Location = new System.Drawing.Point(292, 443);
            this.duration_min_text.Name = "duration_min_text";
            this.duration_min_text.Size = new System.Drawing.Size(65, 20);
            this.duration_min_text.TabIndex = 34;
            this.duration_min_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.duration_min_text.TextChanged += new System.EventHandler(this.duration_min_TextChanged);
            // 
            // label10
            // 
            this.label10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(3, 472);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(73, 13);
            this.label10.TabIndex = 109;
            this.label10.Text = "Duration Max:";
            // 
            // duration_max_text
            // 
            this.duration_max_text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.duration_max_text.Location = new System.Drawing.Point(292, 469);
            this.duration_max_text.Name = "duration_max_text";
            this.duration_max_text.Size = new System.Drawing.Size(65, 20);
            this.duration_max_text.TabIndex = 35;
            this.duration_max_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.duration_max_text.TextChanged += new System.EventHandler(this.duration_max_TextChanged);
            // 
            // label20
            // 
            this.label20.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(3, 498);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(75, 13);
            this.label20.TabIndex = 111;
            this.label20.Text = "Repeat Delay:";
            // 
            // repeat_delay_text
            // 
            this.repeat_delay_text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.repeat_delay_text.Location = new System.Drawing.Point(292, 495);
            this.repeat_delay_text.Name = "repeat_delay_text";
            this.repeat_delay_text.Size = new System.Drawing.Size(65, 20);
            this.repeat_delay_text.TabIndex = 36;
            this.repeat_delay_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.repeat_delay_text.TextChanged += new System.EventHandler(this.repeat_delay_TextChanged);
            // 
            // label19
            // 
            this.label19.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(3, 524);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(95, 13);
            this.label19.TabIndex = 113;
            this.label19.Text = "Repeat Delay Min:";
            // 
            // repeat_delay_min_text
            // 
            this.repeat_delay_min_text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.repeat_delay_min_text.Location = new System.Drawing.Point(292, 521);
            this.repeat_delay_min_text.Name = "repeat_delay_min_text";
            this.repeat_delay_min_text.Size = new System.Drawing.Size(65, 20);
            this.repeat_delay_min_text.TabIndex = 37;
            this.repeat_delay_min_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.repeat_delay_min_text.TextChanged += new System.EventHandler(this.repeat_delay_min_TextChanged);
            // 
            // label18
            // 
            this.label18.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(3, 550);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(98, 13);
            this.label18.TabIndex = 115;
            this.label18.Text = "Repeat Delay Max:";
            // 
            // repeat_delay_max_text
            // 
            this.repeat_delay_max_text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.repeat_delay_max_text.Location = new System.Drawing.Point(292, 547);
            this.repeat_delay_max_text.Name = "repeat_delay_max_text";
            this.repeat_delay_max_text.Size = new System.Drawing.Size(65, 20);
            this.repeat_delay_max_text.TabIndex = 38;
            this.repeat_delay_max_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.repeat_delay_max_text.TextChanged += new System.EventHandler(this.repeat_delay_max_TextChanged);
            // 
            // Gcolor
            // 
            this.Gcolor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Gcolor.Location = new System.Drawing.Point(225, 103);
            this.Gcolor.Name = "Gcolor";
            this.Gcolor.Size = new System.Drawing.Size(40, 20);
            this.Gcolor.TabIndex = 7;
            this.Gcolor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Gcolor.TextChanged += new System.EventHandler(this.color_TextChanged);
            // 
            // Bcolor
            // 
            this.Bcolor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Bcolor.Location = new System.Drawing.Point(271, 103);
            this.Bcolor.Name = "Bcolor";
            this.Bcolor.Size = new System.Drawing.Size(40, 20);
            this.Bcolor.TabIndex = 8;
            this.Bcolor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Bcolor.TextChanged += new System.EventHandler(this.color_TextChanged);
            // 
            // Rcolor
            // 
            this.Rcolor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Rcolor.Location = new System.Drawing.Point(179, 103);
            this.Rcolor.Name = "Rcolor";
            this.Rcolor.Size = new System.Drawing.Size(40, 20);
            this.Rcolor.TabIndex = 6;
            this.Rcolor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Rcolor.TextChanged += new System.EventHandler(this.color_TextChanged);
            // 
            // RcolStart
            // 
            this.RcolStart.AccessibleDescription = "";
            this.RcolStart.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.RcolStart.Location = new System.Drawing.Point(179, 130);
            this.RcolStart.Name = "RcolStart";
            this.RcolStart.Size = new System.Drawing.Size(40, 20);
            this.RcolStart.TabIndex = 11;
            this.RcolStart.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.RcolStart.TextChanged += new System.EventHandler(this.colorRangeStartTextChanged);
            // 
            // BcolStart
            // 
            this.BcolStart.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BcolStart.Location = new System.Drawing.Point(271, 130);
            this.BcolStart.Name = "BcolStart";
            this.BcolStart.Size = new System.Drawing.Size(40, 20);
            this.BcolStart.TabIndex = 13;
            this.BcolStart.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.BcolStart.TextChanged += new System.EventHandler(this.colorRangeStartTextChanged);
            // 
            // GcolStart
            // 
            this.GcolStart.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.GcolStart.Location = new System.Drawing.Point(225, 130);
            this.GcolStart.Name = "GcolStart";
            this.GcolStart.Size = new System.Drawing.Size(40, 20);
            this.GcolStart.TabIndex = 12;
            this.GcolStart.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.GcolStart.TextChanged += new System.EventHandler(this.colorRangeStartTextChanged);
            // 
            // AcolStart
            // 
            this.AcolStart.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.AcolStart.Location = new System.Drawing.Point(317, 130);
            this.AcolStart.Name = "AcolStart";
            this.AcolStart.Size = new System.Drawing.Size(40, 20);
            this.AcolStart.TabIndex = 14;
            this.AcolStart.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.AcolStart.TextChanged += new System.EventHandler(this.colorRangeStartTextChanged);
            // 
            // RcolEnd
            // 
            this.RcolEnd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.RcolEnd.Location = new System.Drawing.Point(179, 157);
            this.RcolEnd.Name = "RcolEnd";
            this.RcolEnd.Size = new System.Drawing.Size(40, 20);
            this.RcolEnd.TabIndex = 16;
            this.RcolEnd.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.RcolEnd.TextChanged += new System.EventHandler(this.colorRangeEndTextChanged);
            // 
            // BcolEnd
            // 
            this.BcolEnd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BcolEnd.Location = new System.Drawing.Point(271, 156);
            this.BcolEnd.Name = "BcolEnd";
            this.BcolEnd.Size = new System.Drawing.Size(40, 20);
            this.BcolEnd.TabIndex = 18;
            this.BcolEnd.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.BcolEnd.TextChanged += new System.EventHandler(this.colorRangeEndTextChanged);
            // 
            // GcolEnd
            // 
            this.GcolEnd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.GcolEnd.Location = new System.Drawing.Point(225, 156);
            this.GcolEnd.Name = "GcolEnd";
            this.GcolEnd.Size = new System.Drawing.Size(40, 20);
            this.GcolEnd.TabIndex = 17;
            this.GcolEnd.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.GcolEnd.TextChanged += new System.EventHandler(this.colorRangeEndTextChanged);
            // 
            // AcolEnd
            // 
            this.AcolEnd.AccessibleDescription = "";
            this.AcolEnd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.AcolEnd.Location = new System.Drawing.Point(317, 156);
            this.AcolEnd.Name = "AcolEnd";
            this.AcolEnd.Size = new System.Drawing.Size(40, 20);
            this.AcolEnd.TabIndex = 19;
            this.AcolEnd.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.AcolEnd.TextChanged += new System.EventHandler(this.colorRangeEndTextChanged);
            // 
            // DirX
            // 
            this.DirX.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DirX.Location = new System.Drawing.Point(225, 182);
            this.DirX.Name = "DirX";
            this.DirX.Size = new System.Drawing.Size(40, 20);
            this.DirX.TabIndex = 20;
            this.DirX.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.DirX.TextChanged += new System.EventHandler(this.DirTextChanged);
            // 
            // DirZ
            // 
            this.DirZ.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DirZ.Location = new System.Drawing.Point(317, 182);
            this.DirZ.Name = "DirZ";
            this.DirZ.Size = new System.Drawing.Size(40, 20);
            this.DirZ.TabIndex = 22;
            this.DirZ.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.DirZ.TextChanged += new System.EventHandler(this.DirTextChanged);
            // 
            // DirY
            // 
            this.DirY.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DirY.Location = new System.Drawing.Point(271, 182);
            this.DirY.Name = "DirY";
            this.DirY.Size = new System.Drawing.Size(40, 20);
            this.DirY.TabIndex = 21;
            this.DirY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.DirY.TextChanged += new System.EventHandler(this.DirTextChanged);
            // 
            // PosX
            // 
            this.PosX.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PosX.Location = new System.Drawing.Point(225, 234);
            this.PosX.Name = "PosX";
            this.PosX.Size = new System.Drawing.Size(40, 20);
            this.PosX.TabIndex = 24;
            this.PosX.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.PosX.TextChanged += new System.EventHandler(this.PosTextChanged);
            // 
            // PosZ
            // 
            this.PosZ.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PosZ.Location = new System.Drawing.Point(317, 234);
            this.PosZ.Name = "PosZ";
            this.PosZ.Size = new System.Drawing.Size(40, 20);
            this.PosZ.TabIndex = 26;
            this.PosZ.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.PosZ.TextChanged += new System.EventHandler(this.PosTextChanged);
            // 
            // PosY
            // 
            this.PosY.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PosY.Location = new System.Drawing.Point(271, 234);
            this.PosY.Name = "PosY";
            this.PosY.Size = new System.Drawing.Size(40, 20);
            this.PosY.TabIndex = 25;
            this.PosY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.PosY.TextChanged += new System.EventHandler(this.PosTextChanged);
            // 
            // colorButton
            // 
            this.colorButton.Location = new System.Drawing.Point(119, 103);
            this.colorButton.Name = "colorButton";
            this.colorButton.Size = new System.Drawing.Size(51, 20);
            this.colorButton.TabIndex = 5;
            this.colorButton.Text = "Color";
            this.colorButton.UseVisualStyleBackColor = true;
            this.colorButton.Click += new System.EventHandler(this.colorButton_Click);
            // 
            // colorRangeStartButton
            // 
            this.colorRangeStartButton.Location = new System.Drawing.Point(119, 130);
            this.colorRangeStartButton.Name = "colorRangeStartButton";
            this.colorRangeStartButton.Size = new System.Drawing.Size(51, 20);
            this.colorRangeStartButton.TabIndex = 10;
            this.colorRangeStartButton.Text = "Color";
            this.colorRangeStartButton.UseVisualStyleBackColor = true;
            this.colorRangeStartButton.Click += new System.EventHandler(this.colorRangeStartButton_Click);
            // 
            // colorRangeEndButton
            // 
            this.colorRangeEndButton.Location = new System.Drawing.Point(119, 157);
            this.colorRangeEndButton.Name = "colorRangeEndButton";
            this.colorRangeEndButton.Size = new System.Drawing.Size(51, 20);
            this.colorRangeEndButton.TabIndex = 15;
            this.colorRangeEndButton.Text = "Color";
            this.colorRangeEndButton.UseVisualStyleBackColor = true;
            this.colorRangeEndButton.Click += new System.EventHandler(this.colorRangeEndButton_Click);
            // 
            // EmitterTypeCombobox
            // 
            this.EmitterTypeCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.EmitterTypeCombobox.FormattingEnabled = true;
            this.EmitterTypeCombobox.Items.AddRange(new object[] {
            "Point",
            "Box",
            "Cylinder",
            "Ellipsoid",
            "HollowEllipsoid",
            "Ring"});
            this.EmitterTypeCombobox.Location = new System.Drawing.Point(225, 10);
            this.EmitterTypeCombobox.Name = "EmitterTypeCombobox";
            this.EmitterTypeCombobox.Size = new System.Drawing.Size(132, 21);
            this.EmitterTypeCombobox.TabIndex = 1;
            this.EmitterTypeCombobox.SelectedIndexChanged += new System.EventHandler(this.EmitterTypeCombobox_SelectedIndexChanged);
            // 
            // EmitterTypeLabel
            // 
            this.EmitterTypeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.EmitterTypeLabel.AutoSize = true;
            this.EmitterTypeLabel.Location = new System.Drawing.Point(185, 13);
            this.EmitterTypeLabel.Name = "EmitterTypeLabel";
            this.EmitterTypeLabel.Size = new System.Drawing.Size(34, 13);
            this.EmitterTypeLabel.TabIndex = 138;
            this.EmitterTypeLabel.Text = "Type:";
            // 
            // BoxWidthText
            // 
            this.BoxWidthText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BoxWidthText.Location = new System.Drawing.Point(292, 573);
            this.BoxWidthText.Name = "BoxWidthText";
            this.BoxWidthText.Size = new System.Drawing.Size(65, 20);
            this.BoxWidthText.TabIndex = 39;
            this.BoxWidthText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.BoxWidthText.Visible = false;
            this.BoxWidthText.TextChanged += new System.EventHandler(this.BoxWidthText_TextChanged);
            // 
            // BoxHeightLabel
            // 
            this.BoxHeightLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.BoxHeightLabel.AutoSize = true;
            this.BoxHeightLabel.Location = new System.Drawing.Point(3, 602);
            this.BoxHeightLabel.Name = "BoxHeightLabel";
            this.BoxHeightLabel.Size = new System.Drawing.Size(62, 13);
            this.BoxHeightLabel.TabIndex = 141;
            this.BoxHeightLabel.Text = "Box Height:";
            this.BoxHeightLabel.Visible = false;
            // 
            // BoxWidthLabel
            // 
            this.BoxWidthLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.BoxWidthLabel.AutoSize = true;
            this.BoxWidthLabel.Location = new System.Drawing.Point(3, 576);
            this.BoxWidthLabel.Name = "BoxWidthLabel";
            this.BoxWidthLabel.Size = new System.Drawing.Size(59, 13);
            this.BoxWidthLabel.TabIndex = 139;
            this.BoxWidthLabel.Text = "Box Width:";
            this.BoxWidthLabel.Visible = false;
            // 
            // BoxDepthLabel
            // 
            this.BoxDepthLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.BoxDepthLabel.AutoSize = true;
            this.BoxDepthLabel.Location = new System.Drawing.Point(3, 628);
            this.BoxDepthLabel.Name = "BoxDepthLabel";
            this.BoxDepthLabel.Size = new System.Drawing.Size(60, 13);
            this.BoxDepthLabel.TabIndex = 143;
            this.BoxDepthLabel.Text = "Box Depth:";
            this.BoxDepthLabel.Visible = false;
            // 
            // BoxDepthText
            // 
            this.BoxDepthText.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.BoxDepthText.Location = new System.Drawing.Point(292, 625);
            this.BoxDepthText.Name = "BoxDepthText";
            this.BoxDepthText.Size = new System.Drawing.Size(65, 20);
            this.BoxDepthText.TabIndex = 41;
            this.BoxDepthText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.BoxDepthText.Visible = false;
            this.BoxDepthText.TextChanged += new System.EventHandler(this.BoxDepthText_TextChanged);
            // 
            // BoxHeightText
            // 
            this.BoxHeightText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BoxHeightText.Location = new System.Drawing.Point(292, 599);
            this.BoxHeightText.Name = "BoxHeightText";
            this.BoxHeightText.Size = new System.Drawing.Size(65, 20);
            this.BoxHeightText.TabIndex = 40;
            this.BoxHeightText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.BoxHeightText.Visible = false;
            this.BoxHeightText.TextChanged += new System.EventHandler(this.BoxHeightText_TextChanged);
            // 
            // RemoveButton
            // 
            this.RemoveButton.Location = new System.Drawing.Point(81, 11);
            this.RemoveButton.Name = "RemoveButton";
            this.RemoveButton.Size = new System.Drawing.Size(98, 20);
            this.RemoveButton.TabIndex = 0;
            this.RemoveButton.Text = "Remove Emitter";
            this.RemoveButton.UseVisualStyleBackColor = true;
            this.RemoveButton.Click += new System.EventHandler(this.RemoveButton_Click);
            // 
            // EmitterPointSizeLabel
            // 
            this.EmitterPointSizeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.EmitterPointSizeLabel.AutoSize = true;
            this.EmitterPointSizeLabel.Location = new System.Drawing.Point(3, 43);
            this.EmitterPointSizeLabel.Name = "EmitterPointSizeLabel";
            this.EmitterPointSizeLabel.Size = new System.Drawing.Size(123, 13);
            this.EmitterPointSizeLabel.TabIndex = 147;
            this.EmitterPointSizeLabel.Text = "Visual Emitter Point Size:";
            // 
            // VisEmitScaleText
            // 
            this.VisEmitScaleText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.VisEmitScaleText.Location = new System.Drawing.Point(292, 40);
            this.VisEmitScaleText.Name = "VisEmitScaleText";
            this.VisEmitScaleText.Size = new System.Drawing.Size(65, 20);
            this.VisEmitScaleText.TabIndex = 3;
            this.VisEmitScaleText.Text = "0.1";
            this.VisEmitScaleText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // trackBar1
            // 
            this.trackBar1.Location = new System.Drawing.Point(131, 40);
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(155, 42);
            this.trackBar1.TabIndex = 2;
            this.trackBar1.Value = 4;
            this.trackBar1.Scroll += new System.EventHandler(this.trackBar1_Scroll);
            // 
            // EmitterTab
            // 
            this.AutoScroll = true;
            this.Controls.Add(this.trackBar1);
            this.Controls.Add(this.VisEmitScaleText);
            this.Controls.Add(this.EmitterPointSizeLabel);
            this.Controls.Add(this.RemoveButton);
            this.Controls.Add(this.BoxWidthText);
            this.Controls.Add(this.BoxHeightLabel);
            this.Controls.Add(this.BoxWidthLabel);
            this.Controls.Add(this.BoxDepthLabel);
            this.Controls.Add(this.BoxDepthText);
            this.Controls.Add(this.BoxHeightText);
            this.Controls.Add(this.EmitterTypeLabel);
            this.Controls.Add(this.EmitterTypeCombobox);
            this.Controls.Add(this.colorRangeEndButton);
            this.Controls.Add(this.colorRangeStartButton);
            this.Controls.Add(this.colorButton);
            this.Controls.Add(this.PosX);
            this.Controls.Add(this.PosZ);
            this.Controls.Add(this.PosY);
            this.Controls.Add(this.DirX);
            this.Controls.Add(this.DirZ);
            this.Controls.Add(this.DirY);
            this.Controls.Add(this.RcolEnd);
            this.Controls.Add(this.BcolEnd);
            this.Controls.Add(this.GcolEnd);
            this.Controls.Add(this.AcolEnd);
            this.Controls.Add(this.RcolStart);
            this.Controls.Add(this.BcolStart);
            this.Controls.Add(this.GcolStart);
            this.Controls.Add(this.AcolStart);
            this.Controls.Add(this.Rcolor);
            this.Controls.Add(this.Bcolor);
            this.Controls.Add(this.Gcolor);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.ttl_min_text);
            this.Controls.Add(this.duration_text);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.ttl_max_text);
            this.Controls.Add(this.duration_min_text);
            this.Controls.Add(this.duration_max_text);
            this.Controls.Add(this.ttl_text);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.repeat_delay_text);
            this.Controls.Add(this.velocity_max_text);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.velocity_text);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.Acolor);
            this.Controls.Add(this.velocity_min_text);
            this.Controls.Add(this.label19);
            this.Controls.Add(this.label20);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.label18);
            this.Controls.Add(this.repeat_delay_max_text);
            this.Controls.Add(this.repeat_delay_min_text);
            this.Controls.Add(this.emission_text);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.AngleValue);
            this.Controls.Add(this.label3);
            this.Name = "EmitterTab";
            this.Size = new System.Drawing.Size(363, 653);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox AngleValue;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox Acolor;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox emission_text;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox velocity_text;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox velocity_min_text;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TextBox velocity_max_text;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox ttl_text;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox ttl_min_text;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox ttl_max_text;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox duration_text;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox duration_min_text;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox duration_max_text;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.TextBox repeat_delay_text;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TextBox repeat_delay_min_text;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.TextBox repeat_delay_max_text;
        private System.Windows.Forms.TextBox Gcolor;
        private System.Windows.Forms.TextBox Bcolor;
        private System.Windows.Forms.TextBox Rcolor;
        private System.Windows.Forms.TextBox RcolStart;
        private System.Windows.Forms.TextBox BcolStart;
        private System.Windows.Forms.TextBox GcolStart;
        private System.Windows.Forms.TextBox AcolStart;
        private System.Windows.Forms.TextBox RcolEnd;
        private System.Windows.Forms.TextBox BcolEnd;
        private System.Windows.Forms.TextBox GcolEnd;
        private System.Windows.Forms.TextBox AcolEnd;
        private System.Windows.Forms.TextBox DirX;
        private System.Windows.Forms.TextBox DirZ;
        private System.Windows.Forms.TextBox DirY;
        private System.Windows.Forms.TextBox PosX;
        private System.Windows.Forms.TextBox PosZ;
        private System.Windows.Forms.TextBox PosY;
        private System.Windows.Forms.Button colorButton;
        private System.Windows.Forms.Button colorRangeStartButton;
        private System.Windows.Forms.Button colorRangeEndButton;
        private System.Windows.Forms.ComboBox EmitterTypeCombobox;
        private System.Windows.Forms.Label EmitterTypeLabel;
        private System.Windows.Forms.TextBox BoxWidthText;
        private System.Windows.Forms.Label BoxHeightLabel;
        private System.Windows.Forms.Label BoxWidthLabel;
        private System.Windows.Forms.Label BoxDepthLabel;
        private System.Windows.Forms.TextBox BoxDepthText;
        private System.Windows.Forms.TextBox BoxHeightText;
        private System.Windows.Forms.Button RemoveButton;
        private System.Windows.Forms.Label EmitterPointSizeLabel;
        private System.Windows.Forms.TextBox VisEmitScaleText;
        private System.Windows.Forms.TrackBar trackBar1;
        private CustomControls.NormalizeButton normalizeButton1;
    }
}
