/*
 * Edits a colour interpolator affector through six stops, each a time box plus four red, green,
 * blue and alpha boxes. The public setTimeN and SetColorN methods fill the boxes from strings, and
 * SetColorN first splits a colour string into its channels. Each box's TextChanged handler wraps
 * the attribute name ("timeN" or "colourN") and a value string in AffectorChangedArgs, tagged with
 * the inherited affectorIndex, and raises TheEvent. WinForms raises TextChanged for code-set text
 * too, so every setter that changes a box also echoes the value back out through TheEvent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mogre;
using Math = System.Math;

namespace ParticleEditor.Tabs
{
    /// <summary>
    /// Sets affectorType so the base tab is tagged as a colour interpolator; the stops are numbered
    /// 0 to 5 and have no add or remove logic.
    /// </summary>
    public class ColourInterpolatorAffectorTab : BasicTab
    {
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Per stop N, timeN_text holds the time and R/G/B/AcolorN hold the channels; TabIndex runs
		/// time0, then the R, G, B, A boxes of stop 0, then time1, and so on up to 30.
		/// </summary>
		private System.Windows.Forms.TextBox Rcolor0;
		private System.Windows.Forms.TextBox Bcolor0;
		private System.Windows.Forms.TextBox Gcolor0;
		private System.Windows.Forms.TextBox Acolor0;
		private System.Windows.Forms.Label color0;
		private System.Windows.Forms.TextBox time0_text;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox time1_text;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox Rcolor1;
		private System.Windows.Forms.TextBox Bcolor1;
		private System.Windows.Forms.TextBox Gcolor1;
		private System.Windows.Forms.TextBox Acolor1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox time2_text;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox Rcolor2;
		private System.Windows.Forms.TextBox Bcolor2;
		private System.Windows.Forms.TextBox Gcolor2;
		private System.Windows.Forms.TextBox Acolor2;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox time5_text;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox Rcolor5;
		private System.Windows.Forms.TextBox Bcolor5;
		private System.Windows.Forms.TextBox Gcolor5;
		private System.Windows.Forms.TextBox Acolor5;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox Rcolor4;
		private System.Windows.Forms.TextBox Bcolor4;
		private System.Windows.Forms.TextBox Gcolor4;
		private System.Windows.Forms.TextBox Acolor4;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox time3_text;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox Rcolor3;
		private System.Windows.Forms.TextBox Bcolor3;
		private System.Windows.Forms.TextBox Gcolor3;
		private System.Windows.Forms.TextBox Acolor3;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.TextBox time4_text;

		/// <summary>
		/// InitializeComponent must run first so the boxes and handler hookups exist before
		/// anything else touches them; the index goes to the base class, which supplies
		/// affectorIndex.
		/// </summary>
		public ColourInterpolatorAffectorTab( ushort index  ):base( index )
        {
            InitializeComponent();
			affectorType = AffectorTabType.ATT_COLOURINTERPOLATOR;
		}

        /// <summary>
        /// Disposes the designer container only when called from Dispose() and only if it was
        /// created, then lets the base release its controls.
        /// </summary>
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
			this.Rcolor0 = new System.Windows.Forms.TextBox();
			this.Bcolor0 = new System.Windows.Forms.TextBox();
			this.Gcolor0 = new System.Windows.Forms.TextBox();
			this.Acolor0 = new System.Windows.Forms.TextBox();
			this.color0 = new System.Windows.Forms.Label();
			this.time0_text = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.time1_text = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.Rcolor1 = new System.Windows.Forms.TextBox();
			this.Bcolor1 = new System.Windows.Forms.TextBox();
			this.Gcolor1 = new System.Windows.Forms.TextBox();
			this.Acolor1 = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.time2_text = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.Rcolor2 = new System.Windows.Forms.TextBox();
			this.Bcolor2 = new System.Windows.Forms.TextBox();
			this.Gcolor2 = new System.Windows.Forms.TextBox();
			this.Acolor2 = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.time5_text = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.Rcolor5 = new System.Windows.Forms.TextBox();
			this.Bcolor5 = new System.Windows.Forms.TextBox();
			this.Gcolor5 = new System.Windows.Forms.TextBox();
			this.Acolor5 = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.time4_text = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.Rcolor4 = new System.Windows.Forms.TextBox();
			this.Bcolor4 = new System.Windows.Forms.TextBox();
			this.Gcolor4 = new System.Windows.Forms.TextBox();
			this.Acolor4 = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.time3_text = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.Rcolor3 = new System.Windows.Forms.TextBox();
			this.Bcolor3 = new System.Windows.Forms.TextBox();
			this.Gcolor3 = new System.Windows.Forms.TextBox();
			this.Acolor3 = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// Rcolor0
			// 
			this.Rcolor0.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Rcolor0.Location = new System.Drawing.Point(180, 72);
			this.Rcolor0.Name = "Rcolor0";
			this.Rcolor0.Size = new System.Drawing.Size(40, 20);
			this.Rcolor0.TabIndex = 2;
			this.Rcolor0.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Rcolor0.TextChanged += new System.EventHandler(this.Color0_TextChanged);
			// 
			// Bcolor0
			// 
			this.Bcolor0.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Bcolor0.Location = new System.Drawing.Point(272, 72);
			this.Bcolor0.Name = "Bcolor0";
			this.Bcolor0.Size = new System.Drawing.Size(40, 20);
			this.Bcolor0.TabIndex = 4;
			this.Bcolor0.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Bcolor0.TextChanged += new System.EventHandler(this.Color0_TextChanged);
			// 
			// Gcolor0
			// 
			this.Gcolor0.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Gcolor0.Location = new System.Drawing.Point(226, 72);
			this.Gcolor0.Name = "Gcolor0";
			this.Gcolor0.Size = new System.Drawing.Size(40, 20);
			this.Gcolor0.TabIndex = 3;
			this.Gcolor0.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Gcolor0.TextChanged += new System.EventHandler(this.Color0_TextChanged);
			// 
			// Acolor0
			// 
			this.Acolor0.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Acolor0.Location = new System.Drawing.Point(316, 72);
			this.Acolor0.Name = "Acolor0";
			this.Acolor0.Size = new System.Drawing.Size(40, 20);
			this.Acolor0.TabIndex = 5;
			this.Acolor0.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Acolor0.TextChanged += new System.EventHandler(this.Color0_TextChanged);
			// 
			// color0
			// 
			this.color0.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Left)));
			this.color0.AutoSize = true;
			this.color0.Location = new System.Drawing.Point(5, 75);
			this.color0.Name = "color0";
			this.color0.Size = new System.Drawing.Size(40, 13);
			this.color0.TabIndex = 147;
			this.color0.Text = "Color0:";
			// 
			// time0_text
			// 
			this.time0_text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.time0_text.Location = new System.Drawing.Point(260, 46);
			this.time0_text.Name = "time0_text";
			this.time0_text.Size = new System.Drawing.Size(96, 20);
			this.time0_text.TabIndex = 1;
			this.time0_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.time0_text.TextChanged += new System.EventHandler(this.time0_TextChanged);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Left)));
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(5, 49);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(39, 13);
			this.label1.TabIndex = 152;
			this.label1.Text = "Time0:";
			// 
			// time1_text
			// 
			this.time1_text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.time1_text.Location = new System.Drawing.Point(262, 98);
			this.time1_text.Name = "time1_text";
			this.time1_text.Size = new System.Drawing.Size(96, 20);
			this.time1_text.TabIndex = 6;
			this.time1_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.time1_text.TextChanged += new System.EventHandler(this.time1_TextChanged);
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Left)));
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(5, 101);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(39, 13);
			this.label2.TabIndex = 159;
			this.label2.Text = "Time1:";
			// 
			// Rcolor1
			// 
			this.Rcolor1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Rcolor1.Location = new System.Drawing.Point(180, 124);
			this.Rcolor1.Name = "Rcolor1";
			this.Rcolor1.Size = new System.Drawing.Size(40, 20);
			this.Rcolor1.TabIndex = 7;
			this.Rcolor1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Rcolor1.TextChanged += new System.EventHandler(this.Color1_TextChanged);
			// 
			// Bcolor1
			// 
			this.Bcolor1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Bcolor1.Location = new System.Drawing.Point(272, 124);
			this.Bcolor1.Name = "Bcolor1";
			this.Bcolor1.Size = new System.Drawing.Size(40, 20);
			this.Bcolor1.TabIndex = 9;
			this.Bcolor1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Bcolor1.TextChanged += new System.EventHandler(this.Color1_TextChanged);
			// 
			// Gcolor1
			// 
			this.Gcolor1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Gcolor1.Location = new System.Drawing.Point(226, 124);
			this.Gcolor1.Name = "Gcolor1";
			this.Gcolor1.Size = new System.Drawing.Size(40, 20);
			this.Gcolor1.TabIndex = 8;
			this.Gcolor1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Gcolor1.TextChanged += new System.EventHandler(this.Color1_TextChanged);
			// 
			// Acolor1
			// 
			this.Acolor1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Acolor1.Location = new System.Drawing.Point(316, 124);
			this.Acolor1.Name = "Acolor1";
			this.Acolor1.Size = new System.Drawing.Size(40, 20);
			this.Acolor1.TabIndex = 10;
			this.Acolor1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Acolor1.TextChanged += new System.EventHandler(this.Color1_TextChanged);
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Left)));
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(5, 127);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(40, 13);
			this.label3.TabIndex = 154;
			this.label3.Text = "Color1:";
			// 
			// time2_text
			// 
			this.time2_text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.time2_text.Location = new System.Drawing.Point(262, 150);
			this.time2_text.Name = "time2_text";
			this.time2_text.Size = new System.Drawing.Size(96, 20);
			this.time2_text.TabIndex = 11;
			this.time2_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.time2_text.TextChanged += new System.EventHandler(this.time2_TextChanged);
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Left)));
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(5, 153);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(39, 13);
			this.label4.TabIndex = 166;
			this.label4.Text = "Time2:";
			// 
			// Rcolor2
			// 
			this.Rcolor2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Rcolor2.Location = new System.Drawing.Point(180, 176);
			this.Rcolor2.Name = "Rcolor2";
			this.Rcolor2.Size = new System.Drawing.Size(40, 20);
			this.Rcolor2.TabIndex = 12;
			this.Rcolor2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Rcolor2.TextChanged += new System.EventHandler(this.Color2_TextChanged);
			// 
			// Bcolor2
			// 
			this.Bcolor2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Bcolor2.Location = new System.Drawing.Point(272, 176);
			this.Bcolor2.Name = "Bcolor2";
			this.Bcolor2.Size = new System.Drawing.Size(40, 20);
			this.Bcolor2.TabIndex = 14;
			this.Bcolor2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Bcolor2.TextChanged += new System.EventHandler(this.Color2_TextChanged);
			// 
			// Gcolor2
			// 
			this.Gcolor2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Gcolor2.Location = new System.Drawing.Point(226, 176);
			this.Gcolor2.Name = "Gcolor2";
			this.Gcolor2.Size = new System.Drawing.Size(40, 20);
			this.Gcolor2.TabIndex = 13;
			this.Gcolor2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Gcolor2.TextChanged += new System.EventHandler(this.Color2_TextChanged);
			// 
			// Acolor2
			// 
			this.Acolor2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Acolor2.Location = new System.Drawing.Point(316, 176);
			this.Acolor2.Name = "Acolor2";
			this.Acolor2.Size = new System.Drawing.Size(40, 20);
			this.Acolor2.TabIndex = 15;
			this.Acolor2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Acolor2.TextChanged += new System.EventHandler(this.Color2_TextChanged);
			// 
			// label5
			// 
			this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Left)));
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(5, 179);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(40, 13);
			this.label5.TabIndex = 161;
			this.label5.Text = "Color2:";
			// 
			// time5_text
			// 
			this.time5_text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.time5_text.Location = new System.Drawing.Point(260, 306);
			this.time5_text.Name = "time5_text";
			this.time5_text.Size = new System.Drawing.Size(96, 20);
			this.time5_text.TabIndex = 26;
			this.time5_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.time5_text.TextChanged += new System.EventHandler(this.time5_TextChanged);
			// 
			// label6
			// 
			this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Left)));
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(5, 309);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(39, 13);
			this.label6.TabIndex = 187;
			this.label6.Text = "Time5:";
			// 
			// Rcolor5
			// 
			this.Rcolor5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Rcolor5.Location = new System.Drawing.Point(180, 332);
			this.Rcolor5.Name = "Rcolor5";
			this.Rcolor5.Size = new System.Drawing.Size(40, 20);
			this.Rcolor5.TabIndex = 27;
			this.Rcolor5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Rcolor5.TextChanged += new System.EventHandler(this.Color5_TextChanged);
			// 
			// Bcolor5
			// 
			this.Bcolor5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Bcolor5.Location = new System.Drawing.Point(272, 332);
			this.Bcolor5.Name = "Bcolor5";
			this.Bcolor5.Size = new System.Drawing.Size(40, 20);
			this.Bcolor5.TabIndex = 29;
			this.Bcolor5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Bcolor5.TextChanged += new System.EventHandler(this.Color5_TextChanged);
			// 
			// Gcolor5
			// 
			this.Gcolor5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Gcolor5.Location = new System.Drawing.Point(226, 332);
			this.Gcolor5.Name = "Gcolor5";
			this.Gcolor5.Size = new System.Drawing.Size(40, 20);
			this.Gcolor5.TabIndex = 28;
			this.Gcolor5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Gcolor5.TextChanged += new System.EventHandler(this.Color5_TextChanged);
			// 
			// Acolor5
			// 
			this.Acolor5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Acolor5.Location = new System.Drawing.Point(316, 332);
			this.Acolor5.Name = "Acolor5";
			this.Acolor5.Size = new System.Drawing.Size(40, 20);
			this.Acolor5.TabIndex = 30;
			this.Acolor5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Acolor5.TextChanged += new System.EventHandler(this.Color5_TextChanged);
			// 
			// label7
			// 
			this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Left)));
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(5, 335);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(40, 13);
			this.label7.TabIndex = 182;
			this.label7.Text = "Color5:";
			// 
			// time4_text
			// 
			this.time4_text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.time4_text.Location = new System.Drawing.Point(260, 254);
			this.time4_text.Name = "time4_text";
			this.time4_text.Size = new System.Drawing.Size(96, 20);
			this.time4_text.TabIndex = 21;
			this.time4_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.time4_text.TextChanged += new System.EventHandler(this.time4_TextChanged);
			// 
			// label8
			// 
			this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Left)));
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(5, 257);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(39, 13);
			this.label8.TabIndex = 180;
			this.label8.Text = "Time4:";
			// 
			// Rcolor4
			// 
			this.Rcolor4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Rcolor4.Location = new System.Drawing.Point(180, 280);
			this.Rcolor4.Name = "Rcolor4";
			this.Rcolor4.Size = new System.Drawing.Size(40, 20);
			this.Rcolor4.TabIndex = 22;
			this.Rcolor4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Rcolor4.TextChanged += new System.EventHandler(this.Color4_TextChanged);
			// 
			// Bcolor4
			// 
			this.Bcolor4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Bcolor4.Location = new System.Drawing.Point(272, 280);
			this.Bcolor4.Name = "Bcolor4";
			this.Bcolor4.Size = new System.Drawing.Size(40, 20);
			this.Bcolor4.TabIndex = 24;
			this.Bcolor4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Bcolor4.TextChanged += new System.EventHandler(this.Color4_TextChanged);
			// 
			// Gcolor4
			// 
			this.Gcolor4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Gcolor4.Location = new System.Drawing.Point(226, 280);
			this.Gcolor4.Name = "Gcolor4";
			this.Gcolor4.Size = new System.Drawing.Size(40, 20);
			this.Gcolor4.TabIndex = 23;
			this.Gcolor4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Gcolor4.TextChanged += new System.EventHandler(this.Color4_TextChanged);
			// 
			// Acolor4
			// 
			this.Acolor4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Acolor4.Location = new System.Drawing.Point(316, 280);
			this.Acolor4.Name = "Acolor4";
			this.Acolor4.Size = new System.Drawing.Size(40, 20);
			this.Acolor4.TabIndex = 25;
			this.Acolor4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Acolor4.TextChanged += new System.EventHandler(this.Color4_TextChanged);
			// 
			// label9
			// 
			this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Left)));
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(5, 283);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(40, 13);
			this.label9.TabIndex = 175;
			this.label9.Text = "Color4:";
			// 
			// time3_text
			// 
			this.time3_text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.time3_text.Location = new System.Drawing.Point(262, 202);
			this.time3_text.Name = "time3_text";
			this.time3_text.Size = new System.Drawing.Size(96, 20);
			this.time3_text.TabIndex = 16;
			this.time3_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.time3_text.TextChanged += new System.EventHandler(this.time3_TextChanged);
			// 
			// label10
			// 
			this.label10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Left)));
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(5, 205);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(39, 13);
			this.label10.TabIndex = 173;
			this.label10.Text = "Time3:";
			// 
			// Rcolor3
			// 
			this.Rcolor3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Rcolor3.Location = new System.Drawing.Point(180, 228);
			this.Rcolor3.Name = "Rcolor3";
			this.Rcolor3.Size = new System.Drawing.Size(40, 20);
			this.Rcolor3.TabIndex = 17;
			this.Rcolor3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Rcolor3.TextChanged += new System.EventHandler(this.Color3_TextChanged);
			// 
			// Bcolor3
			// 
			this.Bcolor3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Bcolor3.Location = new System.Drawing.Point(272, 228);
			this.Bcolor3.Name = "Bcolor3";
			this.Bcolor3.Size = new System.Drawing.Size(40, 20);
			this.Bcolor3.TabIndex = 19;
			this.Bcolor3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Bcolor3.TextChanged += new System.EventHandler(this.Color3_TextChanged);
			// 
			// Gcolor3
			// 
			this.Gcolor3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Gcolor3.Location = new System.Drawing.Point(226, 228);
			this.Gcolor3.Name = "Gcolor3";
			this.Gcolor3.Size = new System.Drawing.Size(40, 20);
			this.Gcolor3.TabIndex = 18;
			this.Gcolor3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Gcolor3.TextChanged += new System.EventHandler(this.Color3_TextChanged);
			// 
			// Acolor3
			// 
			this.Acolor3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.Acolor3.Location = new System.Drawing.Point(316, 228);
			this.Acolor3.Name = "Acolor3";
			this.Acolor3.Size = new System.Drawing.Size(40, 20);
			this.Acolor3.TabIndex = 20;
			this.Acolor3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.Acolor3.TextChanged += new System.EventHandler(this.Color3_TextChanged);
			// 
			// label11
			// 
			this.label11.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Left)));
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(5, 231);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(40, 13);
			this.label11.TabIndex = 168;
			this.label11.Text = "Color3:";
			// 
			// ColourInterpolatorAffectorTab
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.Acolor5);
			this.Controls.Add(this.time5_text);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.Rcolor5);
			this.Controls.Add(this.Bcolor5);
			this.Controls.Add(this.Gcolor5);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.Acolor4);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.time4_text);
			this.Controls.Add(this.Rcolor4);
			this.Controls.Add(this.Bcolor4);
			this.Controls.Add(this.Gcolor4);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.Acolor3);
			this.Controls.Add(this.time3_text);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.Rcolor3);
			this.Controls.Add(this.Bcolor3);
			this.Controls.Add(this.Gcolor3);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.time2_text);
			this.Controls.Add(this.Acolor2);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.Rcolor2);
			this.Controls.Add(this.Bcolor2);
			this.Controls.Add(this.Gcolor2);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.Acolor1);
			this.Controls.Add(this.time1_text);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.Rcolor1);
			this.Controls.Add(this.Bcolor1);
			this.Controls.Add(this.Gcolor1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.Acolor0);
			this.Controls.Add(this.time0_text);
			this.Controls.Add(this.Rcolor0);
			this.Controls.Add(this.Bcolor0);
			this.Controls.Add(this.Gcolor0);
			this.Controls.Add(this.color0);
			this.Name = "ColourInterpolatorAffectorTab";
			this.Size = new System.Drawing.Size(359, 368);
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion
		
		public delegate void AffectorChangedHandler( object sender, AffectorChangedArgs args );
		
		/// <summary>
		/// Null while nobody subscribes, which is why every handler checks it before raising.
		/// </summary>
		public event AffectorChangedHandler TheEvent;
		
		/// <summary>
		/// The string is placed in the box verbatim, with no parsing, so time0_TextChanged passes
		/// the same text straight back through TheEvent.
		/// </summary>
		public void setTime0( string value)
		{
			time0_text.Text = value;
		}
		
		public void SetColor0(string value)
		{
			// Each channel is displayed exactly as parsed, with no clamping here; clamping to 0..1
			// happens only when Color0_TextChanged reads the boxes back.
			Mogre.ColourValue c = Mogre.StringConverter.ParseColourValue(value);
			// Each assignment that changes a box fires Color0_TextChanged on its own, so one call
			// can raise up to four events. The earlier ones mix new and old channels: going from
			// red to green reports black (red cleared, green not yet set) before it reports green.
			Rcolor0.Text = PEUtil.FloatToString(c.r);
			Gcolor0.Text = PEUtil.FloatToString(c.g);
			Bcolor0.Text = PEUtil.FloatToString(c.b);
			Acolor0.Text = PEUtil.FloatToString(c.a);
		}
		
		/// <summary>
		/// Same pattern as setTime0, for stop 1.
		/// </summary>
		public void setTime1( string value)
		{
			time1_text.Text = value;
		}
		
		public void SetColor1(string value)
		{
			// Same split-and-display steps as SetColor0; every changed box triggers
			// Color1_TextChanged.
			Mogre.ColourValue c = Mogre.StringConverter.ParseColourValue(value);
			Rcolor1.Text = PEUtil.FloatToString(c.r);
			Gcolor1.Text = PEUtil.FloatToString(c.g);
			Bcolor1.Text = PEUtil.FloatToString(c.b);
			Acolor1.Text = PEUtil.FloatToString(c.a);
		}
		
		public void setTime2( string value)
		{
			time2_text.Text = value;
		}
		
		public void SetColor2(string value)
		{
			// Parses once and fills stop 2's four boxes, each change re-raising colour2.
			Mogre.ColourValue c = Mogre.StringConverter.ParseColourValue(value);
			Rcolor2.Text = PEUtil.FloatToString(c.r);
			Gcolor2.Text = PEUtil.FloatToString(c.g);
			Bcolor2.Text = PEUtil.FloatToString(c.b);
			Acolor2.Text = PEUtil.FloatToString(c.a);
		}
		
		public void setTime3( string value)
		{
			time3_text.Text = value;
		}
		
		public void SetColor3(string value)
		{
			// As SetColor0, for stop 3.
			Mogre.ColourValue c = Mogre.StringConverter.ParseColourValue(value);
			Rcolor3.Text = PEUtil.FloatToString(c.r);
			Gcolor3.Text = PEUtil.FloatToString(c.g);
			Bcolor3.Text = PEUtil.FloatToString(c.b);
			Acolor3.Text = PEUtil.FloatToString(c.a);
		}
		
		public void setTime4( string value)
		{
			time4_text.Text = value;
		}
		
		public void SetColor4(string value)
		{
			// As SetColor0, for stop 4.
			Mogre.ColourValue c = Mogre.StringConverter.ParseColourValue(value);
			Rcolor4.Text = PEUtil.FloatToString(c.r);
			Gcolor4.Text = PEUtil.FloatToString(c.g);
			Bcolor4.Text = PEUtil.FloatToString(c.b);
			Acolor4.Text = PEUtil.FloatToString(c.a);
		}
		
		public void setTime5( string value)
		{
			time5_text.Text = value;
		}
		
		public void SetColor5(string value)
		{
			// As SetColor0, for stop 5, the last stop.
			Mogre.ColourValue c = Mogre.StringConverter.ParseColourValue(value);
			Rcolor5.Text = PEUtil.FloatToString(c.r);
			Gcolor5.Text = PEUtil.FloatToString(c.g);
			Bcolor5.Text = PEUtil.FloatToString(c.b);
			Acolor5.Text = PEUtil.FloatToString(c.a);
		}
		

		/// <summary>
		/// Forwards the raw text without validation, so partial input such as an empty box or a
		/// trailing decimal point is passed on as typed.
		/// </summary>
		private void time0_TextChanged(object sender, EventArgs e)
		{
			AffectorChangedArgs args = new AffectorChangedArgs();
			args.AffectorIndex = affectorIndex;
			args.AffectorAttribute = "time0";
			args.value = time0_text.Text;
			
			if(TheEvent != null)
				TheEvent(this, args);
		}
		
		/// <summary>
		/// All four channel boxes of stop 0 share this handler, so editing any single channel
		/// re-sends the whole colour.
		/// </summary>
		private void Color0_TextChanged(object sender, EventArgs e)
		{
			AffectorChangedArgs args = new AffectorChangedArgs();
			args.AffectorIndex = affectorIndex;
			args.AffectorAttribute = "colour0";
			
			// Each channel is clamped to the range 0..1: typing 1.5 sends 1 and typing -0.2 sends
			// 0. The box itself keeps the typed text, so display and sent value can differ.
			Mogre.ColourValue c = new Mogre.ColourValue( Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Rcolor0.Text))),
			                                      Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Gcolor0.Text))),
			                                      Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Bcolor0.Text))),
			                                      Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Acolor0.Text))));
			
			// Builds the space-separated "r g b a" form, the same layout SetColor0 parses, so the
			// value can be fed back into SetColor0.
			args.value = PEUtil.FloatToString(c.r)+" "+PEUtil.FloatToString(c.g)+" "+PEUtil.FloatToString(c.b)+" "+PEUtil.FloatToString(c.a);
			
			if(TheEvent != null)
				TheEvent(this, args);			
		}
		
		/// <summary>
		/// Mirrors time0_TextChanged for stop 1; the attribute name string is the only link to the
		/// receiver, so it must match what subscribers expect.
		/// </summary>
		private void time1_TextChanged(object sender, EventArgs e)
		{
			AffectorChangedArgs args = new AffectorChangedArgs();
			args.AffectorIndex = affectorIndex;
			args.AffectorAttribute = "time1";
			args.value = time1_text.Text;
			
			if(TheEvent != null)
				TheEvent(this, args);
		}
		
		/// <summary>
		/// Shared by stop 1's four channel boxes; clamps and joins them exactly as
		/// Color0_TextChanged does.
		/// </summary>
		private void Color1_TextChanged(object sender, EventArgs e)
		{
			AffectorChangedArgs args = new AffectorChangedArgs();
			args.AffectorIndex = affectorIndex;
			args.AffectorAttribute = "colour1";
			
			Mogre.ColourValue c = new Mogre.ColourValue( Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Rcolor1.Text))),
			                                       Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Gcolor1.Text))),
			                                       Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Bcolor1.Text))),
			                                       Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Acolor1.Text))));
			
			args.value = PEUtil.FloatToString(c.r)+" "+PEUtil.FloatToString(c.g)+" "+PEUtil.FloatToString(c.b)+" "+PEUtil.FloatToString(c.a);
			
			if(TheEvent != null)				
				TheEvent(this, args);			
		}
		
		/// <summary>
		/// Raw-text forwarder for stop 2's time.
		/// </summary>
		private void time2_TextChanged(object sender, EventArgs e)
		{
			AffectorChangedArgs args = new AffectorChangedArgs();
			args.AffectorIndex = affectorIndex;
			args.AffectorAttribute = "time2";
			args.value = time2_text.Text;
			
			if(TheEvent != null)
				TheEvent(this, args);
		}
		
		/// <summary>
		/// Clamp-and-join handler for stop 2, reported as "colour2".
		/// </summary>
		private void Color2_TextChanged(object sender, EventArgs e)
		{
			AffectorChangedArgs args = new AffectorChangedArgs();
			args.AffectorIndex = affectorIndex;
			args.AffectorAttribute = "colour2";
			
			Mogre.ColourValue c = new Mogre.ColourValue( Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Rcolor2.Text))),
			                                       Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Gcolor2.Text))),
			                                       Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Bcolor2.Text))),
			                                       Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Acolor2.Text))));
			
			
			args.value = PEUtil.FloatToString(c.r)+" "+PEUtil.FloatToString(c.g)+" "+PEUtil.FloatToString(c.b)+" "+PEUtil.FloatToString(c.a);
			
			if(TheEvent != null)
				TheEvent(this, args);
		}
		
		/// <summary>
		/// Raw-text forwarder for stop 3's time.
		/// </summary>
		private void time3_TextChanged(object sender, EventArgs e)
		{
			AffectorChangedArgs args = new AffectorChangedArgs();
			args.AffectorIndex = affectorIndex;
			args.AffectorAttribute = "time3";
			args.value = time3_text.Text;
			
			if(TheEvent != null)
				TheEvent(this, args);
		}
		
		/// <summary>
		/// Clamp-and-join handler for stop 3, reported as "colour3".
		/// </summary>
		private void Color3_TextChanged(object sender, EventArgs e)
		{
			AffectorChangedArgs args = new AffectorChangedArgs();
			args.AffectorIndex = affectorIndex;
			args.AffectorAttribute = "colour3";
			
			Mogre.ColourValue c = new Mogre.ColourValue( Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Rcolor3.Text))),
			                                       Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Gcolor3.Text))),
			                                       Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Bcolor3.Text))),
			                                       Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Acolor3.Text))));
			
			args.value = PEUtil.FloatToString(c.r)+" "+PEUtil.FloatToString(c.g)+" "+PEUtil.FloatToString(c.b)+" "+PEUtil.FloatToString(c.a);
			
			if(TheEvent != null)
				TheEvent(this, args);
		}
		
		/// <summary>
		/// Raw-text forwarder for stop 4's time; time4_text sits between stops 3 and 5 in layout
		/// even though it is created after stop 5.
		/// </summary>
		private void time4_TextChanged(object sender, EventArgs e)
		{
			AffectorChangedArgs args = new AffectorChangedArgs();
			args.AffectorIndex = affectorIndex;
			args.AffectorAttribute = "time4";
			args.value = time4_text.Text;
			
			if(TheEvent != null)
				TheEvent(this, args);
		}
		
		/// <summary>
		/// Clamp-and-join handler for stop 4, reported as "colour4".
		/// </summary>
		private void Color4_TextChanged(object sender, EventArgs e)
		{
			AffectorChangedArgs args = new AffectorChangedArgs();
			args.AffectorIndex = affectorIndex;
			args.AffectorAttribute = "colour4";
			
			Mogre.ColourValue c = new Mogre.ColourValue( Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Rcolor4.Text))),
			                                       Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Gcolor4.Text))),
			                                       Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Bcolor4.Text))),
			                                       Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Acolor4.Text))));
			
			args.value = PEUtil.FloatToString(c.r)+" "+PEUtil.FloatToString(c.g)+" "+PEUtil.FloatToString(c.b)+" "+PEUtil.FloatToString(c.a);
			
			if(TheEvent != null)
				TheEvent(this, args);
		}

		/// <summary>
		/// Raw-text forwarder for the last stop's time.
		/// </summary>
		private void time5_TextChanged(object sender, EventArgs e)
		{
			AffectorChangedArgs args = new AffectorChangedArgs();
			args.AffectorIndex = affectorIndex;
			args.AffectorAttribute = "time5";
			args.value = time5_text.Text;
			
			if(TheEvent != null)
				TheEvent(this, args);
		}
		
		/// <summary>
		/// Clamp-and-join handler for stop 5, reported as "colour5".
		/// </summary>
		private void Color5_TextChanged(object sender, EventArgs e)
		{
			AffectorChangedArgs args = new AffectorChangedArgs();
			args.AffectorIndex = affectorIndex;
			args.AffectorAttribute = "colour5";
			
			Mogre.ColourValue c = new Mogre.ColourValue( Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Rcolor5.Text))),
			                                       Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Gcolor5.Text))),
			                                       Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Bcolor5.Text))),
			                                       Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Acolor5.Text))));
			
			// Same "r g b a" string layout as the other stops, so all six colours reach
			// subscribers in one format.
			args.value = PEUtil.FloatToString(c.r)+" "+PEUtil.FloatToString(c.g)+" "+PEUtil.FloatToString(c.b)+" "+PEUtil.FloatToString(c.a);
			
			if(TheEvent != null)
				TheEvent(this, args);
		}


    }
}
