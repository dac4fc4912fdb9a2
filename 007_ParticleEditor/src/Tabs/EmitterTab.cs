/*
 * Edits one emitter of a Mogre particle system and shows a marker for it in the scene. Values come
 * in through the Set and set methods, which write the text boxes. Each text box's change handler
 * packs an attribute name, a value string and EmitterIndex into EmitterChangedArgs and raises
 * TheEvent, so loaded values and user edits leave by the same path. The emitter-type setters reuse
 * one width/height/depth field group for every shape, then select the matching combo item.
 * ShowEmitter and HideEmitter manage a marker entity on a child scene node built in the
 * constructor, and current_emit_type records which marker shape was last built.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using Mogre;
using Math = System.Math;

namespace ParticleEditor.Tabs
{
    public partial class EmitterTab : UserControl
    {
        /// <summary>
        /// Builds the tab and binds it to the child scene node named from the particle node's name
        /// and emitter_index, reusing that node if it exists or creating it otherwise. The Set and
        /// set methods and ShowEmitter rely on this binding.
        /// </summary>
        public EmitterTab(ushort emitter_index, SceneNode particleNode, SceneManager scm)
        {
            // normalizeButton1 is declared in the designer partial but never created there, so it
            // must be created here before use. It is added to Controls after InitializeComponent.
            normalizeButton1 = new global::ParticleEditor.CustomControls.NormalizeButton();
            InitializeComponent();
            
            this.Controls.Add(normalizeButton1);
            // Links the button to the three direction boxes. The boxes keep their own TextChanged
            // handler, so any text the button writes still goes out as a "direction" event.
            normalizeButton1.AttachTextBoxes(DirX, DirY, DirZ);
            normalizeButton1.Location = new System.Drawing.Point(119, 182);
            normalizeButton1.Name = "normalizeButton1";
            normalizeButton1.Size = new System.Drawing.Size(51, 20);
            normalizeButton1.TabIndex = 148;
            normalizeButton1.Text = "Norm";
            normalizeButton1.UseVisualStyleBackColor = true;

            // Store the index before the node search, because the child node's name is built from
            // it.
            emitterIndex = emitter_index;
            sceneMgr = scm;
            
            // Walks the particle node's direct children only; deeper descendants are not searched.
            Node.ChildNodeIterator it = particleNode.GetChildIterator();

            bool nodeExists = false;
            while (it.MoveNext())
            {
                // Names look like "<particle node name>_emit_node_<index>". The loop does not
                // break, so if several children match, the last one wins.
                if (it.Current.Name == particleNode.Name + "_emit_node_" + emitterIndex)
                {
                    nodeExists = true;
                    EmitterNode = (SceneNode)it.Current;
                }
            }

            // No matching child was found, so one is created under the same name. A later tab
            // built for the same particle node and index will then find and reuse it.
            if (!nodeExists)
            {
                EmitterNode = particleNode.CreateChildSceneNode(particleNode.Name + "_emit_node_" + emitterIndex);
            }
        }

        /// <summary>
        /// Marker shapes ShowEmitter tells apart: a sphere for Point, a cube for Box, and a sphere
        /// for every other combo entry.
        /// </summary>
        private enum emit_type
        {
            ET_POINT,
            ET_BOX,
            ET_OTHER
        }

        /// <summary>
        /// Starts as ET_OTHER. On the first ShowEmitter call for a Cylinder, Ellipsoid,
        /// HollowEllipsoid or Ring selection, this takes the same-type branch, which looks the
        /// entity up by name before creating one.
        /// </summary>
        private emit_type current_emit_type = emit_type.ET_OTHER;

        /// <summary>
        /// Every change leaves through this one event. Subscribers tell changes apart by
        /// EmitterAttribute, for example "colour", "width" or "remove_emitter", and read value as a
        /// string.
        /// </summary>
        public delegate void EmitterChangedHandler(object sender, EmitterChangedArgs args);
        public event EmitterChangedHandler TheEvent;

        private SceneNode EmitterNode;
        private SceneManager sceneMgr;
        private ushort emitterIndex;
        /// <summary>
        /// Handlers read this at the moment they fire, so events carry the current index. The scene
        /// node found in the constructor keeps the name built from the index given then.
        /// </summary>
        public ushort EmitterIndex{ get { return emitterIndex; } set { emitterIndex = value; } }

        string[] ParticleSystemTypeComboBoxItems = {"Point", "Box", "Cylinder", "Ellipsoid", "HollowEllipsoid", "Ring"};

        public void SetAngle(string angle)
        {
            AngleValue.Text = angle;
        }

        /// <summary>
        /// Parses a colour string with Mogre's StringConverter and writes one box per channel. Each
        /// write fires color_TextChanged when the text differs, so up to four "colour" events go
        /// out, and the earlier ones mix the new channels with the old text still in the later
        /// boxes.
        /// </summary>
        public void SetColor(string color)
        {
            ColourValue value = Mogre.StringConverter.ParseColourValue(color);
            Rcolor.Text = PEUtil.FloatToString(value.r);
            Gcolor.Text = PEUtil.FloatToString(value.g);
            Bcolor.Text = PEUtil.FloatToString(value.b);
            Acolor.Text = PEUtil.FloatToString(value.a);
        }

        /// <summary>
        /// Same pattern as SetColor, but feeds colorRangeStartTextChanged and raises
        /// "colour_range_start" events.
        /// </summary>
        public void SetColorStart(string color)
        {
            ColourValue value = Mogre.StringConverter.ParseColourValue(color);
            RcolStart.Text = PEUtil.FloatToString(value.r);
            GcolStart.Text = PEUtil.FloatToString(value.g);
            BcolStart.Text = PEUtil.FloatToString(value.b);
            AcolStart.Text = PEUtil.FloatToString(value.a);
        }

        public void SetColorEnd(string color)
        {
            ColourValue value = Mogre.StringConverter.ParseColourValue(color);
            RcolEnd.Text = PEUtil.FloatToString(value.r);
            GcolEnd.Text = PEUtil.FloatToString(value.g);
            BcolEnd.Text = PEUtil.FloatToString(value.b);
            AcolEnd.Text = PEUtil.FloatToString(value.a);
        }

        /// <summary>
        /// Writes the parsed components as they are. The normalisation happens only in the outgoing
        /// "direction" event, so the boxes may show a non-unit vector.
        /// </summary>
        public void setDirection(string dir)
        {
            Vector3 value = Mogre.StringConverter.ParseVector3(dir);
            DirX.Text = PEUtil.FloatToString(value.x);
            DirY.Text = PEUtil.FloatToString(value.y);
            DirZ.Text = PEUtil.FloatToString(value.z);
        }

        /// <summary>
        /// Like the other plain setters below, this assigns the raw string unchanged. The box's
        /// TextChanged handler then forwards it as an event, but only if the text actually differs.
        /// </summary>
        public void setEmissionrate(string emi_rate)
        {
            emission_text.Text = emi_rate;
        }

        /// <summary>
        /// Each of the three writes fires PosTextChanged, so up to three "position" events go out
        /// while the boxes are only partly updated.
        /// </summary>
        public void setPosition(string pos)
        {
            Vector3 value = Mogre.StringConverter.ParseVector3(pos);
            PosX.Text = PEUtil.FloatToString(value.x);
            PosY.Text = PEUtil.FloatToString(value.y);
            PosZ.Text = PEUtil.FloatToString(value.z);
        }

        public void setVelocity(string velo)
        {
            velocity_text.Text = velo;
        }

        public void setMinVelocity(string velo_min)
        {
            velocity_min_text.Text = velo_min;
        }

        public void setMaxVelocity(string velo_max)
        {
            velocity_max_text.Text = velo_max;
        }

        public void setTimeToLive(string ttl)
        {
            ttl_text.Text = ttl;
        }

        public void setMinTimeToLive(string ttl)
        {
            ttl_min_text.Text = ttl;
        }

        public void setMaxTimeToLive(string ttl)
        {
            ttl_max_text.Text = ttl;
        }

        public void setDuration(string duration)
        {
            duration_text.Text = duration;
        }

        public void setMinDuration(string duration)
        {
            duration_min_text.Text = duration;
        }

        public void setMaxDuration(string duration)
        {
            duration_max_text.Text = duration;
        }

        public void setRepeatDelay(string duration)
        {
            repeat_delay_text.Text = duration;
        }

        public void setMinRepeatDelay(string duration)
        {
            repeat_delay_min_text.Text = duration;
        }

        public void setMaxRepeatDelay(string duration)
        {
            repeat_delay_max_text.Text = duration;
        }

        #region EMITTERTYPE!!
        /// <summary>
        /// Hides and disables the width/height/depth fields and shows the point-size slider and its
        /// text box.
        /// </summary>
        public void SetPointEmitter()
        {
            BoxWidthText.Enabled = false;
            BoxWidthText.Visible = false;
            BoxWidthLabel.Visible = false;
            BoxHeightText.Enabled = false;
            BoxHeightText.Visible = false;
            BoxHeightLabel.Visible = false;
            BoxDepthText.Enabled = false;
            BoxDepthText.Visible = false;
            BoxDepthLabel.Visible = false;
            EmitterPointSizeLabel.Visible = true;
            VisEmitScaleText.Visible = true;
            VisEmitScaleText.Enabled = true;
            trackBar1.Visible = true;
            EmitterTypeCombobox.Items.IndexOf("Point");
            // Setting SelectedIndex raises SelectedIndexChanged, which sends a "type" event with
            // "Point", but only if the index actually changes.
            EmitterTypeCombobox.SelectedIndex = EmitterTypeCombobox.Items.IndexOf("Point");
        }
        /// <summary>
        /// The three texts are written before the combo selection changes. Their handlers therefore
        /// run under the previously selected type: they rescale the node and send "width", "height"
        /// and "depth" only if that type was Box, Cylinder or Ellipsoid.
        /// </summary>
        public void SetBoxEmitter(float w, float h, float d)
        {
            BoxWidthLabel.Text = "Box width :";

            BoxWidthLabel.Enabled = true;
            BoxWidthLabel.Visible = true;
            BoxWidthText.Enabled = true;
            BoxWidthText.Visible = true;
            BoxWidthText.Text = PEUtil.FloatToString(w);
            BoxHeightLabel.Text = "Box Height :";

            BoxHeightLabel.Enabled = true;
            BoxHeightLabel.Visible = true;
            BoxHeightText.Enabled = true;
            BoxHeightText.Visible = true;
            BoxHeightText.Text = PEUtil.FloatToString(h);
            BoxDepthLabel.Text = "Box Depth :";


            BoxDepthLabel.Enabled = true;
            BoxDepthLabel.Visible = true;
            BoxDepthText.Enabled = true;
            BoxDepthText.Visible = true;
            BoxDepthText.Text = PEUtil.FloatToString(d);
            // A Box shows a cube scaled from the dimensions rather than a sphere, so the
            // point-size controls are hidden for this shape only.
            EmitterPointSizeLabel.Visible = false;
            VisEmitScaleText.Visible = false;
            VisEmitScaleText.Enabled = false;
            trackBar1.Visible = false;
            EmitterTypeCombobox.SelectedIndex = EmitterTypeCombobox.Items.IndexOf("Box");
        }
        /// <summary>
        /// Reuses the box field group under cylinder labels. The point-size slider stays visible
        /// because ShowEmitter draws a sphere for this type.
        /// </summary>
        public void SetCylinderEmitter(float w, float h, float d)
        {
            BoxWidthLabel.Text = "Cylinder width :";

            BoxWidthLabel.Enabled = true;
            BoxWidthLabel.Visible = true;
            BoxWidthText.Enabled = true;
            BoxWidthText.Visible = true;
            BoxWidthText.Text = PEUtil.FloatToString(w);
            BoxHeightLabel.Text = "Cylinder Height :";

            BoxHeightLabel.Enabled = true;
            BoxHeightLabel.Visible = true;
            BoxHeightText.Enabled = true;
            BoxHeightText.Visible = true;
            BoxHeightText.Text = PEUtil.FloatToString(h);
            BoxDepthLabel.Text = "Cylinder Depth :";
            

            BoxDepthLabel.Enabled = true;
            BoxDepthLabel.Visible = true;
            BoxDepthText.Enabled = true;
            BoxDepthText.Visible = true;
            BoxDepthText.Text = PEUtil.FloatToString(d);
            EmitterPointSizeLabel.Visible = true;
            VisEmitScaleText.Visible = true;
            VisEmitScaleText.Enabled = true;
            trackBar1.Visible = true;
            EmitterTypeCombobox.SelectedIndex = EmitterTypeCombobox.Items.IndexOf("Cylinder");
        }
        /// <summary>
        /// Same layout as the cylinder. Once "Ellipsoid" is selected, dimension edits rescale the
        /// node and send width, height and depth.
        /// </summary>
        public void SetEllipsoidEmitter(float w, float h, float d)
        {
            BoxWidthLabel.Text = "Ellipsoid width :";

            BoxWidthLabel.Enabled = true;
            BoxWidthLabel.Visible = true;
            BoxWidthText.Enabled = true;
            BoxWidthText.Visible = true;
            BoxWidthText.Text = PEUtil.FloatToString(w);
            BoxHeightLabel.Text = "Ellipsoid Height :";

            BoxHeightLabel.Enabled = true;
            BoxHeightLabel.Visible = true;
            BoxHeightText.Enabled = true;
            BoxHeightText.Visible = true;
            BoxHeightText.Text = PEUtil.FloatToString(h);
            BoxDepthLabel.Text = "Ellipsoid Depth :";


            BoxDepthLabel.Enabled = true;
            BoxDepthLabel.Visible = true;
            BoxDepthText.Enabled = true;
            BoxDepthText.Visible = true;
            BoxDepthText.Text = PEUtil.FloatToString(d);
            EmitterPointSizeLabel.Visible = true;
            VisEmitScaleText.Visible = true;
            VisEmitScaleText.Enabled = true;
            trackBar1.Visible = true;
            EmitterTypeCombobox.SelectedIndex = EmitterTypeCombobox.Items.IndexOf("Ellipsoid");
        }
        /// <summary>
        /// Uses the same three fields, but once this type is selected, edits are sent as
        /// inner_width, inner_height and inner_depth and leave the node scale alone.
        /// </summary>
        public void SetHollowEllipsoidEmitter(float w, float h, float d)
        {
            BoxWidthLabel.Text = "Ellipsoid inner width :";

            BoxWidthLabel.Enabled = true;
            BoxWidthLabel.Visible = true;
            BoxWidthText.Enabled = true;
            BoxWidthText.Visible = true;
            BoxWidthText.Text = PEUtil.FloatToString(w);
            BoxHeightLabel.Text = "Ellipsoid inner Height :";

            BoxHeightLabel.Enabled = true;
            BoxHeightLabel.Visible = true;
            BoxHeightText.Enabled = true;
            BoxHeightText.Visible = true;
            BoxHeightText.Text = PEUtil.FloatToString(h);
            BoxDepthLabel.Text = "Ellipsoid inner Depth :";

            BoxDepthLabel.Enabled = true;
            BoxDepthLabel.Visible = true;
            BoxDepthText.Enabled = true;
            BoxDepthText.Visible = true;
            BoxDepthText.Text = PEUtil.FloatToString(d);
            EmitterPointSizeLabel.Visible = true;
            VisEmitScaleText.Visible = true;
            VisEmitScaleText.Enabled = true;
            trackBar1.Visible = true;
            EmitterTypeCombobox.Items.IndexOf("HollowEllipsoid");
            EmitterTypeCombobox.SelectedIndex = EmitterTypeCombobox.Items.IndexOf("HollowEllipsoid");
        }
        /// <summary>
        /// A ring has only inner width and height, so the depth controls are disabled and hidden.
        /// </summary>
        public void SetRingEmitter(float w, float h)
        {
            BoxWidthLabel.Text = "Ring inner width :";

            BoxWidthLabel.Enabled = true;
            BoxWidthLabel.Visible = true;
            BoxWidthText.Enabled = true;
            BoxWidthText.Visible = true;
            BoxWidthText.Text = PEUtil.FloatToString(w);
            BoxHeightLabel.Text = "Ring inner Height :";

            BoxHeightLabel.Enabled = true;
            BoxHeightLabel.Visible = true;
            BoxHeightText.Enabled = true;
            BoxHeightText.Visible = true;
            BoxHeightText.Text = PEUtil.FloatToString(h);
            BoxDepthLabel.Enabled = false;
            BoxDepthLabel.Visible = false;
            BoxDepthText.Enabled = false;
            BoxDepthText.Visible = false;
            // Clearing the depth text fires BoxDepthText_TextChanged while the combo still holds
            // the previous type, so whether an event goes out depends on that earlier type.
            BoxDepthText.Text = "";
            EmitterPointSizeLabel.Visible = true;
            VisEmitScaleText.Visible = true;
            VisEmitScaleText.Enabled = true;
            trackBar1.Visible = true;
            EmitterTypeCombobox.SelectedIndex = EmitterTypeCombobox.Items.IndexOf("Ring");

        }
        #endregion

        private void AngleValue_TextChanged(object sender, EventArgs e)
        {
            // Sends the angle text without parsing it.
            EmitterChangedArgs args = new EmitterChangedArgs();
            args.EmitterAttribute = "angle";
            args.value = AngleValue.Text;
            args.EmitterIndex = EmitterIndex;
            if (TheEvent != null) TheEvent(this, args);

        }
        #region Event handlers
        /// <summary>
        /// Sends the three direction boxes as one normalised vector. The X, Y and Z values are
        /// joined by single spaces using invariant formatting.
        /// </summary>
        private void DirTextChanged(object sender, EventArgs e)
        {
            EmitterChangedArgs args = new EmitterChangedArgs();
            args.EmitterAttribute = "direction";
            args.EmitterIndex = EmitterIndex;
            Mogre.Vector3 value = new Mogre.Vector3(PEUtil.ParseFloat(DirX.Text), PEUtil.ParseFloat(DirY.Text), PEUtil.ParseFloat(DirZ.Text));
            // Scales the vector to unit length. For example, boxes 3, 0, 4 give length 5 and the
            // value "0.6 0 0.8".
            value.Normalise();
            args.value = value.x.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + " " + value.y.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + " " + value.z.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
            if (TheEvent != null) TheEvent(this, args);
        }

        /// <summary>
        /// Shared by all four colour boxes, so editing any one channel re-sends the whole colour.
        /// </summary>
        private void color_TextChanged(object sender, EventArgs e)
        {
            EmitterChangedArgs args = new EmitterChangedArgs();
            args.EmitterAttribute = "colour";
            args.EmitterIndex = EmitterIndex;
            // Each channel is clamped to the range 0 to 1, so "1.5" is sent as 1 and "-2" as 0.
            // The boxes keep the text as typed.
            ColourValue value = new ColourValue(Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Rcolor.Text))),
                Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Gcolor.Text))),
                Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Bcolor.Text))),
                Math.Max(0,Math.Min(1,PEUtil.ParseFloat(Acolor.Text))));
            args.value = PEUtil.FloatToString(value.r) + " " + PEUtil.FloatToString(value.g) + " " + PEUtil.FloatToString(value.b) + " " + PEUtil.FloatToString(value.a);
            if (TheEvent != null) TheEvent(this, args);
        }

        /// <summary>
        /// Joins the raw texts with spaces, without parsing or validating them. An empty box yields
        /// a value with adjacent spaces.
        /// </summary>
        private void PosTextChanged(object sender, EventArgs e)
        {
            EmitterChangedArgs args = new EmitterChangedArgs();
            args.EmitterAttribute = "position";
            args.EmitterIndex = EmitterIndex;
            args.value = PosX.Text + " " + PosY.Text + " " + PosZ.Text;
            if (TheEvent != null) TheEvent(this, args);
        }

        private void emission_text_TextChanged(object sender, EventArgs e)
        {
            EmitterChangedArgs args = new EmitterChangedArgs();
            args.EmitterAttribute = "emission_rate";
            args.value = emission_text.Text;
            args.EmitterIndex = EmitterIndex;
            if (TheEvent != null) TheEvent(this, args);
        }

        /// <summary>
        /// Same clamp-and-join as color_TextChanged, but for the range start boxes and the
        /// "colour_range_start" attribute.
        /// </summary>
        private void colorRangeStartTextChanged(object sender, EventArgs e)
        {
            EmitterChangedArgs args = new EmitterChangedArgs();
            args.EmitterAttribute = "colour_range_start";
            args.EmitterIndex = EmitterIndex;
            ColourValue value = new ColourValue(Math.Max(0, Math.Min(1, PEUtil.ParseFloat(RcolStart.Text))),
                Math.Max(0, Math.Min(1, PEUtil.ParseFloat(GcolStart.Text))),
                Math.Max(0, Math.Min(1, PEUtil.ParseFloat(BcolStart.Text))),
                Math.Max(0, Math.Min(1, PEUtil.ParseFloat(AcolStart.Text))));
            args.value = PEUtil.FloatToString(value.r) + " " + PEUtil.FloatToString(value.g) + " " + PEUtil.FloatToString(value.b) + " " + PEUtil.FloatToString(value.a);
            if (TheEvent != null) TheEvent(this, args);
        }

        /// <summary>
        /// Same clamp-and-join as color_TextChanged, but for the range end boxes and the
        /// "colour_range_end" attribute.
        /// </summary>
        private void colorRangeEndTextChanged(object sender, EventArgs e)
        {
            EmitterChangedArgs args = new EmitterChangedArgs();
            args.EmitterAttribute = "colour_range_end";
            args.EmitterIndex = EmitterIndex;
            ColourValue value = new ColourValue(Math.Max(0, Math.Min(1, PEUtil.ParseFloat(RcolEnd.Text))),
                Math.Max(0, Math.Min(1, PEUtil.ParseFloat(GcolEnd.Text))),
                Math.Max(0, Math.Min(1, PEUtil.ParseFloat(BcolEnd.Text))),
                Math.Max(0, Math.Min(1, PEUtil.ParseFloat(AcolEnd.Text))));
            args.value = PEUtil.FloatToString(value.r) + " " + PEUtil.FloatToString(value.g) + " " + PEUtil.FloatToString(value.b) + " " + PEUtil.FloatToString(value.a);

            if (TheEvent != null) TheEvent(this, args);
        }

        /// <summary>
        /// This and the handlers below, through repeat_delay_max, forward their box's raw text
        /// under a fixed attribute name. They do no parsing and no range check.
        /// </summary>
        private void velocityTextChanged(object sender, EventArgs e)
        {
            EmitterChangedArgs args = new EmitterChangedArgs();
            args.EmitterAttribute = "velocity";
            args.value = velocity_text.Text;
            args.EmitterIndex = EmitterIndex;
            if (TheEvent != null) TheEvent(this, args);
        }

        private void velocity_min_TextChanged(object sender, EventArgs e)
        {
            EmitterChangedArgs args = new EmitterChangedArgs();
            args.EmitterAttribute = "velocity_min";
            args.value = velocity_min_text.Text;
            args.EmitterIndex = EmitterIndex;
            if (TheEvent != null) TheEvent(this, args);
        }

        private void velocity_max_TextChanged(object sender, EventArgs e)
        {
            EmitterChangedArgs args = new EmitterChangedArgs();
            args.EmitterAttribute = "velocity_max";
            args.value = velocity_max_text.Text;
            args.EmitterIndex = EmitterIndex;
            if (TheEvent != null) TheEvent(this, args);
        }

        private void ttl_TextChanged(object sender, EventArgs e)
        {
            EmitterChangedArgs args = new EmitterChangedArgs();
            args.EmitterAttribute = "time_to_live";
            args.value = ttl_text.Text;
            args.EmitterIndex = EmitterIndex;
            if (TheEvent != null) TheEvent(this, args);
        }

        private void ttl_min_TextChanged(object sender, EventArgs e)
        {
            EmitterChangedArgs args = new EmitterChangedArgs();
            args.EmitterAttribute = "time_to_live_min";
            args.value = ttl_min_text.Text;
            args.EmitterIndex = EmitterIndex;
            if (TheEvent != null) TheEvent(this, args);
        }

        private void ttl_max_TextChanged(object sender, EventArgs e)
        {
            EmitterChangedArgs args = new EmitterChangedArgs();
            args.EmitterAttribute = "time_to_live_max";
            args.value = ttl_max_text.Text;
            args.EmitterIndex = EmitterIndex;
            if (TheEvent != null) TheEvent(this, args);
        }

        private void duration_TextChanged(object sender, EventArgs e)
        {
            EmitterChangedArgs args = new EmitterChangedArgs();
            args.EmitterAttribute = "duration";
            args.value = duration_text.Text;
            args.EmitterIndex = EmitterIndex;
            if (TheEvent != null) TheEvent(this, args);
        }

        private void duration_min_TextChanged(object sender, EventArgs e)
        {
            EmitterChangedArgs args = new EmitterChangedArgs();
            args.EmitterAttribute = "duration_min";
            args.value = duration_min_text.Text;
            args.EmitterIndex = EmitterIndex;
            if (TheEvent != null) TheEvent(this, args);
        }

        private void duration_max_TextChanged(object sender, EventArgs e)
        {
            EmitterChangedArgs args = new EmitterChangedArgs();
            args.EmitterAttribute = "duration_max";
            args.value = duration_max_text.Text;
            args.EmitterIndex = EmitterIndex;
            if (TheEvent != null) TheEvent(this, args);
        }

        private void repeat_delay_TextChanged(object sender, EventArgs e)
        {
            EmitterChangedArgs args = new EmitterChangedArgs();
            args.EmitterAttribute = "repeat_delay";
            args.value = repeat_delay_text.Text;
            args.EmitterIndex = EmitterIndex;
            if (TheEvent != null) TheEvent(this, args);
        }

        private void repeat_delay_min_TextChanged(object sender, EventArgs e)
        {

            EmitterChangedArgs args = new EmitterChangedArgs();
            args.EmitterAttribute = "repeat_delay_min";
            args.value = repeat_delay_min_text.Text;
            args.EmitterIndex = EmitterIndex;
            if (TheEvent != null) TheEvent(this, args);
        }

        private void repeat_delay_max_TextChanged(object sender, EventArgs e)
        {

            EmitterChangedArgs args = new EmitterChangedArgs();
            args.EmitterAttribute = "repeat_delay_max";
            args.value = repeat_delay_max_text.Text;
            args.EmitterIndex = EmitterIndex;
            if (TheEvent != null) TheEvent(this, args);
        }

        /// <summary>
        /// Reached only through EmitterTypeCombobox_SelectedIndexChanged. It sends the selected
        /// item's text, for example "Box", as the "type" value.
        /// </summary>
        private void EmitterTypeChanged(object sender, EventArgs e)
        {

            EmitterChangedArgs args = new EmitterChangedArgs();
            args.EmitterAttribute = "type";
            args.value = EmitterTypeCombobox.SelectedItem as string;
            args.EmitterIndex = EmitterIndex;
            if (TheEvent != null) TheEvent(this, args);
        }

        /// <summary>
        /// Writing the boxes fires their TextChanged handlers, so a confirmed choice goes out as
        /// "colour" events. Cancelling the dialog changes nothing.
        /// </summary>
        private void colorButton_Click(object sender, EventArgs e)
        {

            Nullable<System.Drawing.Color> color = SelectColor();
            if (color.HasValue)
            {
                // Converts 0–255 byte channels to the 0–1 range the boxes use; for example, 255
                // gives 1 and 128 gives about 0.502.
                Rcolor.Text = PEUtil.FloatToString(color.Value.R / 255f);
                Gcolor.Text = PEUtil.FloatToString(color.Value.G / 255f);
                Bcolor.Text = PEUtil.FloatToString(color.Value.B / 255f);
                Acolor.Text = PEUtil.FloatToString(color.Value.A / 255f);
            }
        }

        /// <summary>
        /// Returns null when the dialog is closed with any result other than OK, which the callers
        /// use to leave the boxes untouched.
        /// </summary>
        private Nullable<System.Drawing.Color> SelectColor()
        {
            ColorDialog frm = new ColorDialog();
            if (frm.ShowDialog() == DialogResult.OK)
                return frm.Color;
            return null;
        }

        private void colorRangeStartButton_Click(object sender, EventArgs e)
        {

            Nullable<System.Drawing.Color> color = SelectColor();
            if (color.HasValue)
            {
                RcolStart.Text = PEUtil.FloatToString(color.Value.R / 255f);
                GcolStart.Text = PEUtil.FloatToString(color.Value.G / 255f);
                BcolStart.Text = PEUtil.FloatToString(color.Value.B / 255f);
                AcolStart.Text = PEUtil.FloatToString(color.Value.A / 255f);
            }
        }

        private void colorRangeEndButton_Click(object sender, EventArgs e)
        {

            Nullable<System.Drawing.Color> color = SelectColor();
            if (color.HasValue)
            {
                RcolEnd.Text = PEUtil.FloatToString(color.Value.R / 255f);
                GcolEnd.Text = PEUtil.FloatToString(color.Value.G / 255f);
                BcolEnd.Text = PEUtil.FloatToString(color.Value.B / 255f);
                AcolEnd.Text = PEUtil.FloatToString(color.Value.A / 255f);
            }
        }

        private void EmitterTypeCombobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            EmitterTypeChanged(sender, e);
        }

        /// <summary>
        /// The same width field means outer width for Box, Cylinder and Ellipsoid and inner width
        /// for HollowEllipsoid and Ring. For Point nothing is sent.
        /// </summary>
        private void BoxWidthText_TextChanged(object sender, EventArgs e)
        {
            if (EmitterTypeCombobox.SelectedItem as string == "Box" || EmitterTypeCombobox.SelectedItem as string == "Cylinder" || EmitterTypeCombobox.SelectedItem as string == "Ellipsoid")
            {
                // The node is scaled at 1/100 of the entered sizes: width goes to X, depth to Y
                // and height to Z. For example, width 100, height 200 and depth 50 give the scale
                // (1, 0.5, 2).
                if (EmitterNode != null)
                    EmitterNode.SetScale(PEUtil.ParseFloat(BoxWidthText.Text) / 100, PEUtil.ParseFloat(BoxDepthText.Text) / 100, PEUtil.ParseFloat(BoxHeightText.Text) / 100);
                EmitterChangedArgs args = new EmitterChangedArgs();
                args.EmitterAttribute = "width";
                args.value = BoxWidthText.Text;
                args.EmitterIndex = EmitterIndex;
                if (TheEvent != null) TheEvent(this, args);
            }
            else if (EmitterTypeCombobox.SelectedItem as string == "HollowEllipsoid" || EmitterTypeCombobox.SelectedItem as string == "Ring")
            {
                // Inner sizes change only the event; the node scale is left as it was.
                EmitterChangedArgs args = new EmitterChangedArgs();
                args.EmitterAttribute = "inner_width";
                args.value = BoxWidthText.Text;
                args.EmitterIndex = EmitterIndex;
                if (TheEvent != null) TheEvent(this, args);
            }
        }

        private void BoxHeightText_TextChanged(object sender, EventArgs e)
        {
            // Mirrors the width handler: height for the solid shapes, including the same node
            // rescale, and inner_height for the hollow shapes.
            if (EmitterTypeCombobox.SelectedItem as string == "Box" || EmitterTypeCombobox.SelectedItem as string == "Cylinder" || EmitterTypeCombobox.SelectedItem as string == "Ellipsoid")
            {
                if (EmitterNode != null)
                    EmitterNode.SetScale(PEUtil.ParseFloat(BoxWidthText.Text) / 100, PEUtil.ParseFloat(BoxDepthText.Text) / 100, PEUtil.ParseFloat(BoxHeightText.Text) / 100);
                EmitterChangedArgs args = new EmitterChangedArgs();
                args.EmitterAttribute = "height";
                args.value = BoxHeightText.Text;
                args.EmitterIndex = EmitterIndex;
                if (TheEvent != null) TheEvent(this, args);
            }
            else if (EmitterTypeCombobox.SelectedItem as string == "HollowEllipsoid" || EmitterTypeCombobox.SelectedItem as string == "Ring")
            {
                EmitterChangedArgs args = new EmitterChangedArgs();
                args.EmitterAttribute = "inner_height";
                args.value = BoxHeightText.Text;
                args.EmitterIndex = EmitterIndex;
                if (TheEvent != null) TheEvent(this, args);
            }
        }

        private void BoxDepthText_TextChanged(object sender, EventArgs e)
        {
            // Mirrors the width handler, except that only HollowEllipsoid sends an inner depth,
            // since Ring has no depth.
            if (EmitterTypeCombobox.SelectedItem as string == "Box" || EmitterTypeCombobox.SelectedItem as string == "Cylinder" || EmitterTypeCombobox.SelectedItem as string == "Ellipsoid")
            {
                if (EmitterNode != null)
                    EmitterNode.SetScale(PEUtil.ParseFloat(BoxWidthText.Text) / 100, PEUtil.ParseFloat(BoxDepthText.Text) / 100, PEUtil.ParseFloat(BoxHeightText.Text) / 100);
                EmitterChangedArgs args = new EmitterChangedArgs();
                args.EmitterAttribute = "depth";
                args.value = BoxDepthText.Text;
                args.EmitterIndex = EmitterIndex;
                if (TheEvent != null) TheEvent(this, args);
            }
            else if (EmitterTypeCombobox.SelectedItem as string == "HollowEllipsoid")
            {
                EmitterChangedArgs args = new EmitterChangedArgs();
                args.EmitterAttribute = "inner_depth";
                args.value = BoxDepthText.Text;
                args.EmitterIndex = EmitterIndex;
                if (TheEvent != null) TheEvent(this, args);
            }
        }
        #endregion //EventHandlers

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            RemoveEmitter(); 
        }

        /// <summary>
        /// Only announces the removal, with an empty value. Deleting the emitter and disposing of
        /// this tab is up to the subscriber.
        /// </summary>
        private void RemoveEmitter()
        {
            EmitterChangedArgs args = new EmitterChangedArgs();
            args.EmitterAttribute = "remove_emitter";
            args.value = "";
            args.EmitterIndex = EmitterIndex;
            if (TheEvent != null) TheEvent(this, args);
        }

        /// <summary>
        /// Creates or reuses the entity named "&lt;node name&gt;_entity" that matches the selected
        /// type, then attaches it if it is not already attached.
        /// </summary>
        public void ShowEmitter()
        {
            // Clears child nodes only. Objects attached directly to EmitterNode are dealt with per
            // type below.
            if (EmitterNode != null)
            {
                EmitterNode.RemoveAndDestroyAllChildren();    
            }

            Entity entity = null;
            bool entityExists = false;

            // An item must be selected here, because SelectedItem is dereferenced without a check.
            if (EmitterTypeCombobox.SelectedItem.ToString() == "Point")
            {
                // The shape changed since the last call, so the old entity is detached and
                // destroyed by name before a sphere is created under the same name.
                if (current_emit_type != emit_type.ET_POINT)
                {
                    EmitterNode.DetachAllObjects();
                    sceneMgr.DestroyEntity(EmitterNode.Name + "_entity");
                    entity = sceneMgr.CreateEntity(EmitterNode.Name + "_entity", SceneManager.PrefabType.PT_SPHERE);
                    // Maps the slider to a power of ten around its midpoint. With the TrackBar
                    // default Maximum of 10 and the designer's Value of 4, this gives 10^(4−5) =
                    // 0.1, which matches the initial "0.1" in VisEmitScaleText.
                    float temp = (float)Math.Pow(10, trackBar1.Value - trackBar1.Maximum / 2f);
                    // Scale multiplies the current scale, so resetting it to 1 first makes the
                    // result exactly temp instead of compounding with earlier scales.
                    EmitterNode.SetScale(1, 1, 1);
                    EmitterNode.Scale(temp, temp, temp);
                }
                else
                {
                    // Same shape as before: reuse the existing sphere, for example after
                    // HideEmitter detached it. Otherwise build a new one and apply the slider
                    // scale.
                    if (sceneMgr.HasEntity(EmitterNode.Name + "_entity"))
                    {
                        entityExists = true;
                        entity = sceneMgr.GetEntity(EmitterNode.Name + "_entity");
                    }
                    else
                    {
                        entity = sceneMgr.CreateEntity(EmitterNode.Name + "_entity", SceneManager.PrefabType.PT_SPHERE);
                        float temp = (float)Math.Pow(10, trackBar1.Value - trackBar1.Maximum / 2f);
                        EmitterNode.SetScale(1, 1, 1);
                        EmitterNode.Scale(temp, temp, temp);
                    }

                }
                current_emit_type = emit_type.ET_POINT;
            }
            else if (EmitterTypeCombobox.SelectedItem.ToString() == "Box")
            {
                if (current_emit_type != emit_type.ET_BOX)
                {
                    EmitterNode.DetachAllObjects();
                    sceneMgr.DestroyEntity(EmitterNode.Name + "_entity");
                    // Box markers use the cube mesh with the editor material, scaled from the box
                    // fields rather than from the slider.
                    entity = sceneMgr.CreateEntity(EmitterNode.Name + "_entity", "cube.mesh");
                    entity.SetMaterialName("PartEd/EmitterBoxMat");
                    EmitterNode.SetScale(1, 1, 1);
                    // Uses the same 1/100 and axis mapping as the box field handlers: width to X,
                    // depth to Y, height to Z.
                    EmitterNode.SetScale(PEUtil.ParseFloat(BoxWidthText.Text) / 100, PEUtil.ParseFloat(BoxDepthText.Text) / 100, PEUtil.ParseFloat(BoxHeightText.Text) / 100);

                }
                else
                {
                    // Unlike the other types, this branch fetches the entity without first
                    // checking that it exists.
                    entityExists = true;
                    entity = sceneMgr.GetEntity(EmitterNode.Name + "_entity");
                }
                current_emit_type = emit_type.ET_BOX;
            }
            else
            {
                // Cylinder, Ellipsoid, HollowEllipsoid and Ring all share the slider-scaled sphere
                // marker.
                if (current_emit_type != emit_type.ET_OTHER)
                {
                    EmitterNode.DetachAllObjects();
                    sceneMgr.DestroyEntity(EmitterNode.Name + "_entity");
                    entity = sceneMgr.CreateEntity(EmitterNode.Name + "_entity", SceneManager.PrefabType.PT_SPHERE);
                    float temp = (float)Math.Pow(10, trackBar1.Value - trackBar1.Maximum / 2f);
                    EmitterNode.SetScale(1, 1, 1);
                    EmitterNode.Scale(temp, temp, temp);

                }
                else
                {
                    if (sceneMgr.HasEntity(EmitterNode.Name + "_entity"))
                    {
                        entity = sceneMgr.GetEntity(EmitterNode.Name + "_entity");
                        entityExists = true;
                        
                    }
                    else
                    {
                        entity = sceneMgr.CreateEntity(EmitterNode.Name + "_entity", SceneManager.PrefabType.PT_SPHERE);
                        float temp = (float)Math.Pow(10, trackBar1.Value - trackBar1.Maximum / 2f);
                        EmitterNode.SetScale(1, 1, 1);
                        EmitterNode.Scale(temp, temp, temp);
                    }

                }
                current_emit_type = emit_type.ET_OTHER;
            }
            // The entity may already be attached, for example after a repeat call with the same
            // type. Attaching it a second time is skipped by scanning the node's attached objects
            // for its name.
            SceneNode.ObjectIterator it = EmitterNode.GetAttachedObjectIterator();
            entityExists = false;

            while (it.MoveNext())
            {
                if (it.Current.Name == EmitterNode.Name + "_entity")
                {
                    entityExists = true;
                    break;
                }
            }
            if (!entityExists)
            {
                EmitterNode.AttachObject(entity);
            }
        }

        /// <summary>
        /// Detaches the marker but does not destroy the entity, so a later ShowEmitter of the same
        /// type finds it by name and reattaches it.
        /// </summary>
        public void HideEmitter()
        {
            EmitterNode.DetachAllObjects();
            EmitterNode.RemoveAndDestroyAllChildren();
        }

        /// <summary>
        /// Turns the slider position into the marker's uniform scale and shows it as text.
        /// </summary>
        private void trackBar1_Scroll(object sender, EventArgs e)
        {
            float temp = (float)Math.Pow(10, trackBar1.Value - trackBar1.Maximum / 2f);
            // Uses the same 10^(Value − Maximum/2) mapping as ShowEmitter, formatted with up to
            // five decimals. With Maximum 10, Value 0 shows "0.00001" and Value 10 shows "100000".
            VisEmitScaleText.Text = (Math.Pow(10, trackBar1.Value - trackBar1.Maximum / 2f)).ToString("0.#####" );
            if (EmitterNode != null)
            {
                // Resets before multiplying so the node ends at exactly temp, whatever emitter
                // type is currently selected.
                EmitterNode.SetScale(1, 1, 1);
                EmitterNode.Scale(temp, temp, temp);
            }
        }
    }
}
