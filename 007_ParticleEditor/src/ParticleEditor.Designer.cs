using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using ParticleEditor.Tabs;

using Mogre;

using ParticleEditor.CustomControls;
using Op = Mogre.MovableObject;
using StringConverter = Mogre.StringConverter;

namespace ParticleEditor
{
    public class ParticleEditor : Form
    {
        private const string DEFAULT_TEMPLATE_NAME = "Default_PE_Template";

        #region EventHandling
        public delegate void PartSysSelectionHandler(Object sender, EffectSelectedArgs args);
        public event PartSysSelectionHandler PSysSelectionEvent;
        #endregion

        #region member
        private SceneManager mAttachedToSceneManager;

        private Camera camera;
        
        public static float SLOWDOWN_FACTOR = 0.05f;
        private static uint counter = 0;

        private SceneNode CurrentParticleNode = null;
        private ParticleSystem CurrentPartSys;
        public bool partSysSelected = false;
        private ToolTip ParticleEditorTooltip;
        private bool leftMouseButtonDown;
        private bool shiftPressed;
        private bool controlPressed;

        public string SaveDirectory = Environment.CurrentDirectory;
        private List<string> AlreadyExistingPS = new List<string>();
        private Dictionary<string, string> PSysToTemplateNameMapping = new Dictionary<string, string>();

        #region  controlPressed management
        protected Vector2 lastPos = new Vector2();

        public Func<string, string> PSysToName_Callback;
        #endregion controlPressed management
        #endregion member



        public ParticleEditor(SceneManager sm, string SaveDirName, Camera cam)
        {
            normalizeButton1 = new global::ParticleEditor.CustomControls.NormalizeButton();
            this.normalizeButton2 = new global::ParticleEditor.CustomControls.NormalizeButton();
            // 
            // normalizeButton2
            // 
            this.normalizeButton2.Location = new System.Drawing.Point(68, 462);
            this.normalizeButton2.Name = "normalizeButton2";
            this.normalizeButton2.Size = new System.Drawing.Size(43, 20);
            this.normalizeButton2.TabIndex = 55;
            this.normalizeButton2.Text = "Norm";
            this.normalizeButton2.UseVisualStyleBackColor = true;
            // 
            // normalizeButton1
            // 
            this.normalizeButton1.Location = new System.Drawing.Point(68, 436);
            this.normalizeButton1.Name = "normalizeButton1";
            this.normalizeButton1.Size = new System.Drawing.Size(43, 19);
            this.normalizeButton1.TabIndex = 54;
            this.normalizeButton1.Text = "Norm";
            this.normalizeButton1.UseVisualStyleBackColor = true;
            InitializeComponent();
            this.EffectPropertiesTab.Controls.Add(this.normalizeButton2);
            this.EffectPropertiesTab.Controls.Add(this.normalizeButton1);

            normalizeButton1.AttachTextBoxes(com_dir_X, com_dir_Y, com_dir_Z);
            normalizeButton2.AttachTextBoxes(com_up_X, com_up_Y, com_up_Z);

            this.mAttachedToSceneManager = sm;
            this.camera = cam;
            SearchActivePSinSceneManager();
            FillCreateEffectMenuWithExistingTemplates();
            PSysSelectionEvent += new PartSysSelectionHandler(ParticleEditor_PSysSelectionEvent);
            SaveDirectory = SaveDirName;
            SaveDirTextBox.Text = SaveDirectory;

            ParticleEditorTooltip = new ToolTip();
            ParticleEditorTooltip.SetToolTip(SaveDirTextBox, SaveDirTextBox.Text);
            ParticleEditorTooltip.SetToolTip(ReloadMaterialButton, "Reloads current Material and containing Textures");
            ParticleEditorTooltip.AutomaticDelay = 1000;
        }       

        #region UpdateFunc
        public void Update()
        {
            this.PinSceneLabel.Text = "Particle count (Selected Particle System): " + (uint)(partSysSelected ? CurrentPartSys.NumParticles : 0);
        }
        #endregion

        #region InitPhase
        private void SearchActivePSinSceneManager()
        {
            SceneNode rootSceneNode = mAttachedToSceneManager.RootSceneNode;

            Node.ChildNodeIterator it = rootSceneNode.GetChildIterator();
            while (it.MoveNext())
                 SearchChilds(it.Current as SceneNode);
                        
            SceneNode.ObjectIterator it2 = rootSceneNode.GetAttachedObjectIterator();
            while (it2.MoveNext())
                if(it2.Current.MovableType == "ParticleSystem")
                    Console.WriteLine("Found existing Host Particle System: [" + it2.Current.Name + "]");
        }

        private void SearchChilds(SceneNode childNode)
        {
            Node.ChildNodeIterator it = childNode.GetChildIterator();
            while (it.MoveNext())
                SearchChilds(it.Current as SceneNode);

            SceneNode.ObjectIterator it2 = childNode.GetAttachedObjectIterator();
            while (it2.MoveNext())
            {
                if (it2.Current.MovableType == "ParticleSystem")
                {
                    string templateName;
                    if (PSysToName_Callback != null)
                    {
                        string result = PSysToName_Callback(it2.Current.Name);
                        if (result != null && result != "")
                            templateName = result;
                        else
                        {
                            Console.Write("Warning: No valid template name provided for '" + it2.Current.Name + "'.\r\nCheck the PSysToName_Callback!");
                            templateName = DEFAULT_TEMPLATE_NAME;
                        }
                    }
                    else
                    {
                        Console.Write("Warning: No valid template name provided for '" + it2.Current.Name + "'.\r\nCheck the PSysToName_Callback!");
                        templateName = DEFAULT_TEMPLATE_NAME;
                    }

                    activePSysList.Items.Add(new PSysListNode(it2.Current.Name, templateName));
                    Console.WriteLine("Added " + it2.Current.Name + " to list");
                    AlreadyExistingPS.Add(it2.Current.Name);
                }
            }
        }
        #endregion
        #region ActionHandling
        private TabControl ParticleConfig;
        private void ParticleEditor_PSysSelectionEvent(Object sender, EffectSelectedArgs args)
        {
            if (args.Selected) //ParticleSystem selected
            {
                if (partSysSelected)
                {
                    CurrentPartSys.ParentSceneNode.ShowBoundingBox = false;
                    foreach (TabPage tpage in ParticleConfig.TabPages)
                        foreach(Control ctrl in tpage.Controls)
                            if(ctrl.Name == "EmitterTab")
                                ((EmitterTab)ctrl).HideEmitter();
                }
                CurrentPartSys = mAttachedToSceneManager.GetParticleSystem(args.EffectName);
                CurrentParticleNode = CurrentPartSys.ParentSceneNode;

                ReadEffectData();
                partSysSelected = true;

                AddAffectorButton.Enabled = true;
			    AddAffectorButton2.Enabled = true;
    			AddEmitterButton.Enabled = true;
                AddEmitterButton2.Enabled = true;
                saveAsButton.Enabled = true;
                QuickSaveButton.Enabled = true;
                RemoveEffectButton.Enabled = true;
                materialSelectButton.Enabled = true;
                CurrentParticleNode.ShowBoundingBox = true;
                matNameBox.Enabled = true;
                EffectJumper.Enabled = true;

                bool correctSelected = false;
                for (int i = 0; i < activePSysList.Items.Count; i++)
                    if (((PSysListNode)activePSysList.Items[i]).ParticleSystemName == CurrentPartSys.Name)
                    {
                        activePSysList.SelectedIndex = i;
                        correctSelected = true;
                        break;
                    }
                if(!correctSelected)
                    MessageBox.Show("Was not able to find PSys [" + CurrentPartSys.Name + "] in activePSysList", "Warning");

               
                if (correctSelected)
                    this.Text = "Particle Editor - " + ((PSysListNode)activePSysList.SelectedItem).TemplateName + " (" + ((PSysListNode)activePSysList.SelectedItem).ParticleSystemName + ")";
                else
                    this.Text = "Particle Editor - " + CurrentPartSys.Name;
            }
            else //deselected
            {
                foreach (TabPage tpage in ParticleConfig.TabPages)
                    foreach (Control ctrl in tpage.Controls)
                        if (ctrl.Name == "EmitterTab")
                            ((EmitterTab)ctrl).HideEmitter();

                partSysSelected = false;
                AddAffectorButton.Enabled = false;
			    AddEmitterButton.Enabled = false;
                AddAffectorButton2.Enabled = false;
                AddEmitterButton2.Enabled = false;
                saveAsButton.Enabled = false;
                QuickSaveButton.Enabled = false;
                RemoveEffectButton.Enabled = false;
                materialSelectButton.Enabled = false;
                matNameBox.Enabled = false;

                ClearTabPages();
                CurrentPartSys.ParentSceneNode.ShowBoundingBox = false;
                EffectJumper.Enabled = false;

                this.activePSysList.SelectedIndex = -1;
                this.Text = "Particle Editor";
            }

            if (mAttachedToSceneManager.HasSceneNode(CurrentPartSys.Name + "_emitterNode"))
                Console.WriteLine("Node still exists");
        }
        private void FillCreateEffectMenuWithExistingTemplates()
        {
            this.createEffectToolStripMenuItem.DropDownItems.Clear();

            ParticleSystemManager.ParticleSystemTemplateIterator it = ParticleSystemManager.Singleton.GetTemplateIterator();

            while (it.MoveNext())
            {
                string name = it.Current.Name;
                if(name[0] != '<' && name[0] != '=' && name[0] != '>')
                {
                    ToolStripMenuItem subItem = new ToolStripMenuItem(it.Current.Name);
                    createEffectToolStripMenuItem.DropDownItems.Add(subItem);
                    subItem.Click += new EventHandler(TemplateMenuSelection_Click);
                }
            }
        }
        private void TemplateMenuSelection_Click(object sender, EventArgs e)
        {
            Console.WriteLine("info:[" + sender.ToString() + "]");
            if (partSysSelected)
                CurrentParticleNode.ShowBoundingBox = false;
            CurrentParticleNode = mAttachedToSceneManager.RootSceneNode.CreateChildSceneNode("particleNode" + counter);
            activePSysList.Items.Add(new PSysListNode("particele_sys_" + counter, sender.ToString()) );

            EffectSelectedArgs args = new EffectSelectedArgs();
            args.EffectName = "particele_sys_" + counter;
            args.Selected = true;

            CurrentPartSys = mAttachedToSceneManager.CreateParticleSystem("particele_sys_" + counter++, sender.ToString());

            CurrentParticleNode.AttachObject(CurrentPartSys);
            CurrentParticleNode.ShowBoundingBox = true;
            if (PSysSelectionEvent != null)
                PSysSelectionEvent(this, args);
            Vector3 spawn = camera.Position + (150 * camera.Direction);
            CurrentParticleNode.Translate(spawn);
            ReadEffectData();
            CurrentPartSys.Visible = true;
            PSysToTemplateNameMapping.Add(CurrentPartSys.Name, sender.ToString());
        }

        private void ReadEffectData()
        {
            ClearTabPages();
            UpdateEffectConfig();
            ReadEmitterData();
            ReadAffectorData();
        }
        private void ClearTabPages()
        {
            for (int i = ParticleConfig.TabCount - 1; i >= 0; i--) 
            {
                TabPage tpage = ParticleConfig.TabPages[i];
                //dispose gizmo
                foreach (Control ctrl in tpage.Controls)
                    if (ctrl.Name == "DeflectorPlaneAffectorTab")
                       ((DeflectorPlaneAffectorTab)ctrl).Dispose();
                ParticleConfig.TabPages.RemoveAt(i);
            }
        }
        private void ReadAffectorData()
        {
            for (ushort i = 0; i < CurrentPartSys.NumAffectors; i++)
            {
                ParticleAffector pa = CurrentPartSys.GetAffector(i);
                TabPage page;
                if (pa.Type == "LinearForce")
                {
                    page = new TabPage("A::" + pa.Type);
                    LinearForceAffectorTab lfat = new LinearForceAffectorTab(i);
                    UpdateLinearForceTab(lfat, pa);

                    page.Controls.Add(lfat);
                    ParticleConfig.TabPages.Add(page);

                    lfat.TheEvent += new LinearForceAffectorTab.AffectorChangedHandler(AffectorEventUpdate);
                    lfat.AffectorRemoveEvent += new BasicTab.AffectorRemovedHandler(RemoveAffector);
                }
                else if (pa.Type == "ColourFader")
                {
                    page = new TabPage("A::" + pa.Type);
                    ColourFaderAffectorTab cfat = new ColourFaderAffectorTab(i);
                    UpdateColourFaderTab(cfat, pa);
                    page.Controls.Add(cfat);
                    ParticleConfig.TabPages.Add(page);

                    cfat.TheEvent += new ColourFaderAffectorTab.AffectorChangedHandler(AffectorEventUpdate);
                    cfat.AffectorRemoveEvent += new BasicTab.AffectorRemovedHandler(RemoveAffector);
                }
                else if (pa.Type == "ColourFader2")
                {
                    page = new TabPage("A::" + pa.Type);
                    ColourFader2AffectorTab cfat2 = new ColourFader2AffectorTab(i);
                    UpdateColourFader2Tab(cfat2, pa);
                    page.Controls.Add(cfat2);
                    ParticleConfig.TabPages.Add(page);

                    cfat2.TheEvent += new ColourFader2AffectorTab.AffectorChangedHandler(AffectorEventUpdate);
                    cfat2.AffectorRemoveEvent += new BasicTab.AffectorRemovedHandler(RemoveAffector);
                }
                else if (pa.Type == "Scaler")
                {
                    page = new TabPage("A::" + pa.Type);
                    ScalerAffectorTab sat = new ScalerAffectorTab(i);
                    UpdateScalerTab(sat, pa);
                    page.Controls.Add(sat);
                    ParticleConfig.TabPages.Add(page);

                    sat.TheEvent += new ScalerAffectorTab.AffectorChangedHandler(AffectorEventUpdate);
                    sat.AffectorRemoveEvent += new BasicTab.AffectorRemovedHandler(RemoveAffector);
                }
                else if (pa.Type == "Rotator")
                {
                    page = new TabPage("A::" + pa.Type);
                    RotatorAffectorTab rat = new RotatorAffectorTab(i);
                    UpdateRotatorTab(rat, pa);
                    page.Controls.Add(rat);
                    ParticleConfig.TabPages.Add(page);

                    rat.TheEvent += new RotatorAffectorTab.AffectorChangedHandler(AffectorEventUpdate);
                    rat.AffectorRemoveEvent += new BasicTab.AffectorRemovedHandler(RemoveAffector);
                }
                else if (pa.Type == "ColourInterpolator")
                {
                    page = new TabPage("A::" + pa.Type);
                    ColourInterpolatorAffectorTab ciat = new ColourInterpolatorAffectorTab(i);
                    UpdateColourInterpolatorTab(ciat, pa);
                    page.Controls.Add(ciat);
                    ParticleConfig.TabPages.Add(page);

                    ciat.TheEvent += new ColourInterpolatorAffectorTab.AffectorChangedHandler(AffectorEventUpdate);
                    ciat.AffectorRemoveEvent += new BasicTab.AffectorRemovedHandler(RemoveAffector);
                }
                else if (pa.Type == "ColourImage")
                {
                    page = new TabPage("A::" + pa.Type);
                    ColourImageAffectorTab imgat = new ColourImageAffectorTab(i);
                    UpdateColourImageTab(imgat, pa);
                    page.Controls.Add(imgat);
                    ParticleConfig.TabPages.Add(page);

                    string sValue = pa.GetParameter("image");
                    if (sValue == "")
                        imgat.browseButton_Click(this, new System.EventArgs());

                    imgat.TheEvent += new ColourImageAffectorTab.AffectorChangedHandler(AffectorEventUpdate);
                    imgat.AffectorRemoveEvent += new BasicTab.AffectorRemovedHandler(RemoveAffector);
                }
                else if (pa.Type == "DeflectorPlane")
                {
                    page = new TabPage("A::" + pa.Type);
                    Vector3 dspPos = CurrentParticleNode.Position;
                    DeflectorPlaneAffectorTab dpat = new DeflectorPlaneAffectorTab(i, mAttachedToSceneManager, CurrentPartSys, local_space_check.Checked);
                    UpdateDeflectorPlaneTab(dpat, pa);
                    page.Controls.Add(dpat);
                    ParticleConfig.TabPages.Add(page);

                    dpat.TheEvent += new DeflectorPlaneAffectorTab.AffectorChangedHandler(AffectorEventUpdate);
                    dpat.AffectorRemoveEvent += new BasicTab.AffectorRemovedHandler(RemoveAffector);
                    dpat.ParticlesInLocalSpace = local_space_check.Checked;
                }
                else if (pa.Type == "DirectionRandomiser")
                {
                    page = new TabPage("A::" + pa.Type);
                    DirectionRandomiserAffectorTab drat = new DirectionRandomiserAffectorTab(i);
                    UpdateDirectionRandomiserTab(drat, pa);
                    page.Controls.Add(drat);
                    ParticleConfig.TabPages.Add(page);

                    drat.TheEvent += new DirectionRandomiserAffectorTab.AffectorChangedHandler(AffectorEventUpdate);
                    drat.AffectorRemoveEvent += new BasicTab.AffectorRemovedHandler(RemoveAffector);
                }
                else
                    MessageBox.Show("Undefined affector status found: " + pa.Type);
            }
        }
        private void ReadEmitterData()
        {
            for (ushort i = 0; i < CurrentPartSys.NumEmitters; i++)
            {
                ParticleEmitter pe = CurrentPartSys.GetEmitter(i);
                TabPage page = new TabPage("E::" + pe.Type);
                EmitterTab et = new EmitterTab(i, CurrentParticleNode, mAttachedToSceneManager);
                UpdateEmitterTab(et, pe);
                page.Controls.Add(et);
                ParticleConfig.TabPages.Add(page);

                et.TheEvent += new EmitterTab.EmitterChangedHandler(EmitterEventUpdate);
                et.ShowEmitter();
            }
        }
        public void DoSceneQuery(Camera cam, MouseEventArgs e)
        {
            Vector3 cpos = cam.Position;
            Ray MouseRay = cam.GetCameraToViewportRay((float)e.X / (float)cam.Viewport.ActualWidth, (float)e.Y / (float)cam.Viewport.ActualHeight);
            
            RaySceneQuery raySceneQuery = mAttachedToSceneManager.CreateRayQuery(MouseRay);
            raySceneQuery.SetSortByDistance(true);
            raySceneQuery.QueryTypeMask = Mogre.SceneManager.FX_TYPE_MASK;

            RaySceneQueryResult raySceneResult = raySceneQuery.Execute();
            if (raySceneResult.Count == 0)
            {
                    if (partSysSelected)
                    {
                        EffectSelectedArgs args = new EffectSelectedArgs();
                        args.EffectName = "";
                        args.Selected = false;
                        if (PSysSelectionEvent != null)
                            PSysSelectionEvent(this, args);
                    }
                    return;
            }
            else
                for (int i = 0; i < raySceneResult.Count; i++)
                {
                    RaySceneQueryResultEntry entry = raySceneResult[i];
                    if (entry.movable != null)
                    {
                        Console.WriteLine("Hit:" + entry.movable.Name +  " , dist = " + entry.distance);

                        if (partSysSelected && CurrentPartSys.Name == entry.movable.Name)
                        {
                            CurrentParticleNode.ShowBoundingBox = false;
                            EffectSelectedArgs args = new EffectSelectedArgs();
                            args.EffectName = "";
                            args.Selected = false;
                            if (PSysSelectionEvent != null)
                                PSysSelectionEvent(this, args);
                        }
                        else if (partSysSelected && CurrentPartSys.Name != entry.movable.Name)
                        {
                            if (CurrentParticleNode != null && CurrentParticleNode.ShowBoundingBox)
                                  CurrentParticleNode.ShowBoundingBox = false;
                            EffectSelectedArgs args = new EffectSelectedArgs();
                            args.EffectName = entry.movable.Name;
                            args.Selected = true;
                            if (PSysSelectionEvent != null)
                                    PSysSelectionEvent(this, args);
                            break;
                        }
                        else
                        {
                            CurrentPartSys = entry.movable as ParticleSystem;
                            CurrentParticleNode = CurrentPartSys.ParentSceneNode;
                            CurrentParticleNode.ShowBoundingBox = true;

                            EffectSelectedArgs args = new EffectSelectedArgs();
                            args.EffectName = CurrentPartSys.Name;
                            args.Selected = true;
                            if (PSysSelectionEvent != null)
                                PSysSelectionEvent(this, args);
                            break;
                        }
                    }
                }
                Console.WriteLine("Currently selected Particle System: " + (partSysSelected? CurrentPartSys.Name : "None") );
        }

        internal void MoveParticleSystem(MouseEventArgs e, Vector2 relMouseDelta)
        {
            float factor = shiftPressed ? SLOWDOWN_FACTOR : 1.0f;

            if (controlPressed)
                CurrentParticleNode.Translate(camera.DerivedRight * relMouseDelta.x * factor - camera.DerivedUp * relMouseDelta.y * factor);
            else
                CurrentParticleNode.Translate(camera.DerivedRight * relMouseDelta.x * factor - camera.DerivedDirection * relMouseDelta.y * factor);

            PSysPosX.Text = CurrentParticleNode.Position.x.ToString("0.#");
            PSysPosY.Text = CurrentParticleNode.Position.y.ToString("0.#");
            PSysPosZ.Text = CurrentParticleNode.Position.z.ToString("0.#");
        }

        public void ExternalWindowKeyDownHandling(Object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Delete:
                    RemoveSelectedEffect();
                    break;
                case Keys.ShiftKey:
                case Keys.RShiftKey:
                    shiftPressed = true;
                    break;
                case Keys.ControlKey:
                case Keys.RControlKey:
                    controlPressed = true;
                    break;
                case Keys.L:
                    SceneManager.MovableObjectIterator itr = mAttachedToSceneManager.GetMovableObjectIterator("Entity");
                    Console.WriteLine("Mov Obs:");
                    while(itr.MoveNext())
                        Console.WriteLine(itr.Current.Name + " atached to " + itr.Current.ParentSceneNode.Name);
                    break;
                case Keys.LControlKey:
                    break;
            }        
        }
        public void ExternalWindowKeyUpHandling(Object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.ShiftKey:
                case Keys.RShiftKey:
                    this.shiftPressed = false;
                    break;
                case Keys.ControlKey:
                case Keys.RControlKey:
                    this.controlPressed = false;
                    break;
                case Keys.LControlKey:
                    break;
            }         
        }
        public void ExternalWindowMouseMoveHandling(Object sender, MouseEventArgs e)
        {

            if (leftMouseButtonDown && partSysSelected)
            {
                float deltaX = e.X - lastPos.x;
                float deltaY = e.Y - lastPos.y;
                lastPos.x = e.X;
                lastPos.y = e.Y;

                MoveParticleSystem(e, new Vector2(deltaX, deltaY));
            }
        }
        public void ExternalWindowMouseDownHandling(Object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            else
            {
                leftMouseButtonDown = true;
                lastPos.x = e.X;
                lastPos.y = e.Y;
            }
        }
        public void ExternalWindowMouseUpHandling(Object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            else
            {
                leftMouseButtonDown = false;
                lastPos.x = e.X;
                lastPos.y = e.Y;
            }
        }
        public void ExternalWindowMouseDoubleClickHandling(Object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                DoSceneQuery(camera, e);
        }

        private void createFromTemplate_Click(object sender, EventArgs e)
        {
            EffectSelector effectDialog = new EffectSelector();

            //add all loaded effects to selector
            ParticleSystemManager.ParticleSystemTemplateIterator it = ParticleSystemManager.Singleton.GetTemplateIterator();
            while (it.MoveNext())
            {
                string name = it.Current.Name;
                if (name[0] != '<' && name[0] != '=' && name[0] != '>')
                    effectDialog.AddItem(it.Current.Name);               
            }

            if (effectDialog.ShowDialog() == DialogResult.OK)
            {
                if (effectDialog.EffectName != null && effectDialog.EffectName != "")
                {
                        Console.WriteLine("Trying to create Effect '" + effectDialog.EffectName + "'");
                        if (partSysSelected)
                            CurrentParticleNode.ShowBoundingBox = false;
                        CurrentParticleNode = mAttachedToSceneManager.RootSceneNode.CreateChildSceneNode("particleNode" + counter);
                        activePSysList.Items.Add(new PSysListNode("particele_sys_" + counter, effectDialog.EffectName));

                        EffectSelectedArgs args = new EffectSelectedArgs();
                        args.EffectName = "particele_sys_" + counter;
                        args.Selected = true;

                        CurrentPartSys = mAttachedToSceneManager.CreateParticleSystem("particele_sys_" + counter++, effectDialog.EffectName);

                        CurrentParticleNode.AttachObject(CurrentPartSys);
                        CurrentParticleNode.ShowBoundingBox = true;
                        if (PSysSelectionEvent != null)
                            PSysSelectionEvent(this, args);
                        Vector3 spawn = camera.Position + (50 * camera.Direction);
                        CurrentParticleNode.Translate(spawn);
                        ReadEffectData();
                        CurrentPartSys.Visible = true;
                        PSysToTemplateNameMapping.Add(CurrentPartSys.Name, effectDialog.EffectName);
                }
            }
        }
        #endregion ActionHandling

        #region ReadData
        private void UpdateDirectionRandomiserTab(DirectionRandomiserAffectorTab drat, ParticleAffector ap)
        {
            drat.SetRandomness(ap.GetParameter("randomness"));
            drat.SetScope(ap.GetParameter("scope"));
            drat.SetKeepVelocity(ap.GetParameter("keep_velocity"));
        }
        private void UpdateDeflectorPlaneTab(DeflectorPlaneAffectorTab dpat, ParticleAffector ap)
        {
            dpat.SetPlanePoint(ap.GetParameter("plane_point"));
            dpat.SetPlaneNormal(ap.GetParameter("plane_normal"));
            dpat.SetBounce(ap.GetParameter("bounce"));
        }
        private void UpdateColourImageTab(ColourImageAffectorTab imgat, ParticleAffector ap)
        {
            imgat.SetImageName(ap.GetParameter("image"));
        }
        private void UpdateColourInterpolatorTab(ColourInterpolatorAffectorTab ciat, ParticleAffector ap)
        {
            ciat.setTime0(ap.GetParameter("time0"));
            ciat.SetColor0(ap.GetParameter("colour0"));

            ciat.setTime1(ap.GetParameter("time1"));
            ciat.SetColor1(ap.GetParameter("colour1"));

            ciat.setTime2(ap.GetParameter("time2"));
            ciat.SetColor2(ap.GetParameter("colour2"));

            ciat.setTime3(ap.GetParameter("time3"));
            ciat.SetColor3(ap.GetParameter("colour3"));

            ciat.setTime4(ap.GetParameter("time4"));
            ciat.SetColor4(ap.GetParameter("colour4"));

            ciat.setTime5(ap.GetParameter("time5"));
            ciat.SetColor5(ap.GetParameter("colour5"));
        }
        private void UpdateRotatorTab(RotatorAffectorTab rat, ParticleAffector ap)
        {
            rat.SetSpeedRangeStart(ap.GetParameter("rotation_speed_range_start"));
            rat.SetSpeedRangeEnd(ap.GetParameter("rotation_speed_range_end"));
            rat.SetRangeStart(ap.GetParameter("rotation_range_start"));
            rat.SetRangeEnd(ap.GetParameter("rotation_range_end"));
        }
        private void UpdateScalerTab(ScalerAffectorTab sat, ParticleAffector ap)
        {
            sat.SetRate(ap.GetParameter("rate"));
        }
        private void UpdateColourFaderTab(ColourFaderAffectorTab cfat, ParticleAffector ap)
        {
            cfat.SetRedValue(ap.GetParameter("red"));
            cfat.SetGreenValue(ap.GetParameter("green"));
            cfat.SetBlueValue(ap.GetParameter("blue"));
            cfat.SetAlphaValue(ap.GetParameter("alpha"));
        }
        private void UpdateColourFader2Tab(ColourFader2AffectorTab cf2at, ParticleAffector ap)
        {
            cf2at.SetRed1(ap.GetParameter("red1"));
            cf2at.SetGreen1(ap.GetParameter("green1"));
            cf2at.SetBlue1(ap.GetParameter("blue1"));
            cf2at.SetAlpha1(ap.GetParameter("alpha1"));
            cf2at.SetRed2(ap.GetParameter("red2"));
            cf2at.SetGreen2(ap.GetParameter("green2"));
            cf2at.SetBlue2(ap.GetParameter("blue2"));
            cf2at.SetAlpha2(ap.GetParameter("alpha2"));
            cf2at.SetStateChange(ap.GetParameter("state_change"));
        }
        private void UpdateLinearForceTab(LinearForceAffectorTab lfat, ParticleAffector ap)
        {
            lfat.SetForceVector(ap.GetParameter("force_vector"));
            lfat.SetForceApplication(ap.GetParameter("force_application"));
        }
        private void UpdateEmitterTab(EmitterTab ct, ParticleEmitter pe)
        {
            ct.SetAngle(pe.GetParameter("angle"));
            ct.SetColor(pe.GetParameter("colour"));
            ct.SetColorStart(pe.GetParameter("colour_range_start"));
            ct.SetColorEnd(pe.GetParameter("colour_range_end"));
            ct.setDirection(pe.GetParameter("direction"));
            ct.setEmissionrate(pe.GetParameter("emission_rate"));
            ct.setPosition(pe.GetParameter("position"));
            ct.setVelocity(pe.GetParameter("velocity"));
            ct.setMinVelocity(pe.GetParameter("velocity_min"));
            ct.setMaxVelocity(pe.GetParameter("velocity_max"));
            ct.setTimeToLive(pe.GetParameter("time_to_live"));
            ct.setMinTimeToLive(pe.GetParameter("time_to_live_min"));
            ct.setMaxTimeToLive(pe.GetParameter("time_to_live_max"));
            ct.setDuration(pe.GetParameter("duration"));
            ct.setMinDuration(pe.GetParameter("duration_min"));
            ct.setMaxDuration(pe.GetParameter("duration_max"));
            ct.setRepeatDelay(pe.GetParameter("repeat_delay"));
            ct.setMinRepeatDelay(pe.GetParameter("repeat_delay_min"));
            ct.setMaxRepeatDelay(pe.GetParameter("repeat_delay_max"));

            if (pe.Type == "Point")
                ct.SetPointEmitter();
            else if (pe.Type == "Box")
            {
                string width = pe.GetParameter("width");
                string height = pe.GetParameter("height");
                string depth = pe.GetParameter("depth");
                ct.SetBoxEmitter(PEUtil.ParseFloat(width), PEUtil.ParseFloat(height), PEUtil.ParseFloat(depth));
            }
            else if (pe.Type == "Cylinder")
            {
                string width = pe.GetParameter("width");
                string height = pe.GetParameter("height");
                string depth = pe.GetParameter("depth");
                ct.SetCylinderEmitter(PEUtil.ParseFloat(width), PEUtil.ParseFloat(height), PEUtil.ParseFloat(depth));
            }
            else if (pe.Type == "Ellipsoid")
            {
                string width = pe.GetParameter("width");
                string height = pe.GetParameter("height");
                string depth = pe.GetParameter("depth");
                ct.SetEllipsoidEmitter(PEUtil.ParseFloat(width), PEUtil.ParseFloat(height), PEUtil.ParseFloat(depth));
            }
            else if (pe.Type == "HollowEllipsoid")
            {
                string width = pe.GetParameter("width");
                string height = pe.GetParameter("height");
                string depth = pe.GetParameter("depth");
                ct.SetHollowEllipsoidEmitter(PEUtil.ParseFloat(width), PEUtil.ParseFloat(height), PEUtil.ParseFloat(depth));
            }
            else if (pe.Type == "Ring")
            {
                string width = pe.GetParameter("width");
                string height = pe.GetParameter("height");
                ct.SetRingEmitter(PEUtil.ParseFloat(width), PEUtil.ParseFloat(height));
            }
        }
        private void UpdateEffectConfig()
        {
            MaterialName.Show();
            matNameBox.Text = CurrentPartSys.MaterialName;
            matNameBox.Show();

            PSysPosX.Text = CurrentParticleNode.Position.x.ToString("0.#");
            PSysPosY.Text = CurrentParticleNode.Position.y.ToString("0.#");
            PSysPosZ.Text = CurrentParticleNode.Position.z.ToString("0.#");

            quotaText.Text = CurrentPartSys.GetParameter("quota");

            partWText.Text = CurrentPartSys.GetParameter("particle_width");
            partHText.Text = CurrentPartSys.GetParameter("particle_height");

            if (CurrentPartSys.GetParameter("cull_each") == "true")
                cull_each_check.Checked = true;
            else
                cull_each_check.Checked = false;
            
            int index = -1;
            string v = CurrentPartSys.Renderer.GetParameter("billboard_type");
            if(v == "point")
                index = 1;
            else if(v == "oriented_common")
                index = 2;
            else if(v == "oriented_self")
                index = 3;
            else if(v == "perpendicular_common")
                index = 4;
            else if(v == "perpendicular_self")
                index = 5;
            else
            {
                Console.WriteLine("Warning: No possible billboard_type match for " + v);
                index = 0;
            }
            bb_type_combo.SelectedIndex = index;

            index = -1;
            v = CurrentPartSys.Renderer.GetParameter("billboard_origin");
            if (v == "top_left")
                index = 1;
            else if (v == "top_center")
                index = 2;
            else if (v == "top_right")
                index = 3;
            else if (v == "center_left")
                index = 4;
            else if (v == "center")
                index = 5;
            else if (v == "center_right")
                index = 6;
            else if (v == "bottom_left")
                index = 7;
            else if (v == "bottom_center")
                index = 8;
            else if (v == "bottom_right")
                index = 9;
            else
            {
                Console.WriteLine("Warning: No possible billboard_origin match for " + v);
                index = 0;
            }
            bb_origin_combo.SelectedIndex = index;

            index = -1;
            v = CurrentPartSys.Renderer.GetParameter("billboard_rotation_type");
            if (v == "vertex")
                index = 1;
            else if (v == "texcoord")
                index = 2;
            else
            {
                Console.WriteLine("Warning: No possible billboard_rotation_type match for " + v);
                index = 0;
            }
            bb_rot_type_combo.SelectedIndex = index;

            Vector3 vec = StringConverter.ParseVector3(CurrentPartSys.Renderer.GetParameter("common_direction"));
            if (vec.x == 0.0f && vec.y == 0.0f && vec.z == 0.0f)
            {
                com_dir_X.Text = "NaN";
                com_dir_Y.Text = "NaN";
                com_dir_Z.Text = "NaN";
            }
            else
            {
                com_dir_X.Text = PEUtil.FloatToString(vec.x);
                com_dir_Y.Text = PEUtil.FloatToString(vec.y);
                com_dir_Z.Text = PEUtil.FloatToString(vec.z);
            }

            vec = StringConverter.ParseVector3(CurrentPartSys.Renderer.GetParameter("common_up_vector"));
            if (vec.x == 0.0f && vec.y == 0.0f && vec.z == 0.0f)
            {
                com_up_X.Text = "NaN";
                com_up_Y.Text = "NaN";
                com_up_Z.Text = "NaN";
            }
            else
            {
                com_up_X.Text = PEUtil.FloatToString(vec.x);
                com_up_Y.Text = PEUtil.FloatToString(vec.y);
                com_up_Z.Text = PEUtil.FloatToString(vec.z);
            }

            renderer_text.Text = CurrentPartSys.GetParameter("renderer");
            if (CurrentPartSys.GetParameter("sorted") == "true")
                    sorted_check.Checked = true;
            else
                sorted_check.Checked = false;
            if (CurrentPartSys.GetParameter("local_space") == "true")
                local_space_check.Checked = true;
            else
                local_space_check.Checked = false;

            if (CurrentPartSys.Renderer.GetParameter("point_rendering") == "true")
                pointRenderingCB.Checked = true;
            else
                pointRenderingCB.Checked = false;

            if (CurrentPartSys.Renderer.GetParameter("accurate_facing") == "true")
                acurateFacingCB.Checked = true;
            else
                acurateFacingCB.Checked = false;

            Iter_interv_text.Text = CurrentPartSys.GetParameter("iteration_interval");
            nonvis_upd_to_text.Text = CurrentPartSys.GetParameter("nonvisible_update_timeout");

            StringConverter.ParseVector3(CurrentPartSys.GetParameter("common_direction"));
        }
        #endregion ReadData

        #region EffectConfigHandlers
        private void OnQuotaTextChanged(object sender, EventArgs e)
        {
            if (partSysSelected)
                CurrentPartSys.SetParameter("quota", quotaText.Text);
        }
        private void partWText_TextChanged(object sender, EventArgs e)
        {
            if (partSysSelected)
                CurrentPartSys.SetParameter("particle_width", partWText.Text);
        }
        private void partHText_TextChanged(object sender, EventArgs e)
        {
            if (partSysSelected)
                CurrentPartSys.SetParameter("particle_height", partHText.Text);
        }
        private void cull_each_check_CheckedChanged(object sender, EventArgs e)
        {
            if (partSysSelected)
            {
                if (cull_each_check.Checked)
                    CurrentPartSys.SetParameter("cull_each", "true");
                else
                    CurrentPartSys.SetParameter("cull_each", "false");
            }
        }
        private void bb_type_combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            string value = bb_type_combo.SelectedItem.ToString();
            if (partSysSelected && value != "" && value[0] != '-')
                CurrentPartSys.Renderer.SetParameter("billboard_type", value);
        }
        private void bb_origin_combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            string value = bb_origin_combo.SelectedItem.ToString();
            if (partSysSelected && value != "" && value[0] != '-')
                CurrentPartSys.Renderer.SetParameter("billboard_origin", value);
        }
        private void bb_rot_type_combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            string value = bb_rot_type_combo.SelectedItem.ToString();
            if (partSysSelected && value != "" && value[0] != '-')
                CurrentPartSys.Renderer.SetParameter("billboard_rotation_type", value);
        }
        private void sorted_check_CheckedChanged(object sender, EventArgs e)
        {
            if (partSysSelected)
            {
                if (sorted_check.Checked)
                    CurrentPartSys.SetParameter("sorted", "true");
                else
                    CurrentPartSys.SetParameter("sorted", "false");
            }
        }
        private void local_space_check_CheckedChanged(object sender, EventArgs e)
        {
            if (partSysSelected)
            {
                if (local_space_check.Checked)
                    CurrentPartSys.SetParameter("local_space", "true");
                else
                    CurrentPartSys.SetParameter("local_space", "false");

                if (CurrentPartSys.NumAffectors > 0)
                {
                    foreach (TabPage page in ParticleConfig.TabPages)
                        foreach (Control ctrl in page.Controls)
                            if (ctrl.Name == "DeflectorPlaneAffectorTab")
                                ((DeflectorPlaneAffectorTab)ctrl).ParticlesInLocalSpace = local_space_check.Checked;
                }
            }
        }
        private void common_direction_TextChanged(object sender, EventArgs e)
        {
            if (partSysSelected)
                CurrentPartSys.Renderer.SetParameter("common_direction", com_dir_X.Text + " " + com_dir_Y.Text + " " + com_dir_Z.Text);
        }
        private void common_up_dir_TextChanged(object sender, EventArgs e)
        {
            if (partSysSelected)
                CurrentPartSys.Renderer.SetParameter("common_up_vector", com_up_X.Text + " " + com_up_Y.Text + " " + com_up_Z.Text);
        }
        private void pointRenderingCB_CheckedChanged(object sender, EventArgs e)
        {
            if (partSysSelected)
            {
                if (pointRenderingCB.Checked)
                    CurrentPartSys.Renderer.SetParameter("point_rendering", "true");
                else
                    CurrentPartSys.Renderer.SetParameter("point_rendering", "false");
            }
        }
        private void acurateFacingCB_CheckedChanged(object sender, EventArgs e)
        {
            if (partSysSelected)
            {
                if (acurateFacingCB.Checked)
                    CurrentPartSys.Renderer.SetParameter("accurate_facing", "true");
                else
                    CurrentPartSys.Renderer.SetParameter("accurate_facing", "false");
            }
        }
        private void Iter_interv_text_TextChanged(object sender, EventArgs e)
        {
            if (partSysSelected)
                CurrentPartSys.SetParameter("iteration_interval", Iter_interv_text.Text);
        }
        private void nonvis_upd_to_text_TextChanged(object sender, EventArgs e)
        {
            if (partSysSelected)
                CurrentPartSys.SetParameter("nonvisible_update_timeout", nonvis_upd_to_text.Text);
        }
        private void globalDeflSize_TextChanged(object sender, EventArgs e)
        {
            float size = PEUtil.ParseFloat(globalDeflSize.Text);
            if (partSysSelected && CurrentPartSys.NumAffectors > 0)
            {
                foreach (TabPage page in ParticleConfig.TabPages)
                    foreach (Control ctrl in page.Controls)
                        if (ctrl.Name == "DeflectorPlaneAffectorTab")
                            ((DeflectorPlaneAffectorTab)ctrl).SetPlaneSize(size);
            }
        }
        private void EffectJumper_Click(object sender, EventArgs e)
        {
            camera.Position = CurrentParticleNode.Position - camera.Direction * 500f;
        }
        #endregion EffectConfigHandlers

        #region EventHandlers
        private void EmitterEventUpdate(Object sender, EmitterChangedArgs args)
        {
            try
            {
                if (args.EmitterAttribute == "remove_emitter")
                {
                    CurrentPartSys.RemoveEmitter(args.EmitterIndex);
                    foreach (TabPage page in ParticleConfig.TabPages)
                        foreach (Control ctrl in page.Controls)
                            if (ctrl.Name == "EmitterTab" && ((EmitterTab)ctrl).EmitterIndex == args.EmitterIndex)
                            {
                                ctrl.Dispose();
                                ParticleConfig.TabPages.Remove(page);
                            }
                            else if (ctrl.Name == "EmitterTab" && ((EmitterTab)ctrl).EmitterIndex > args.EmitterIndex)
                                ((EmitterTab)ctrl).EmitterIndex--;
                }
                else if (args.EmitterAttribute == "type")
                {
                    foreach (TabPage page in ParticleConfig.TabPages)
                        foreach (Control ctrl in page.Controls)
                            if (ctrl.Name == "EmitterTab" && ((EmitterTab)ctrl).EmitterIndex == args.EmitterIndex)
                            {
                                //save old entrys
                                page.Text = "E::" + args.value;
                                Const_ParameterList list = CurrentPartSys.GetEmitter(args.EmitterIndex).GetParameters();
                                Dictionary<string, string> savedEntries = new Dictionary<string, string>();

                                for (Const_ParameterList.ConstIterator it = list.Begin(); it != list.End(); ++it)
                                {
                                    savedEntries.Add(it.Value.name, CurrentPartSys.GetEmitter(args.EmitterIndex).GetParameter(it.Value.name));
                                }

                                CurrentPartSys.RemoveEmitter(args.EmitterIndex);

                                ParticleEmitter newEmi = CurrentPartSys.AddEmitter(args.value);

                                for (Const_ParameterList.ConstIterator it = list.Begin(); it != list.End(); ++it)
                                {
                                    string sValue = "";
                                    if(savedEntries.TryGetValue(it.Value.name , out sValue))
                                        newEmi.SetParameter(it.Value.name, sValue);
                                }

                                for (ushort i = 0; i < CurrentPartSys.NumEmitters; i++)
                                    if (CurrentPartSys.GetEmitter(i) == newEmi)
                                        ((EmitterTab)ctrl).EmitterIndex = i;

                                // new Emitter from type is created, copy values and remove old..

                                if (args.value == "Point")
                                    ((EmitterTab)ctrl).SetPointEmitter();
                                else if (args.value == "Box")
                                {
                                    float width = PEUtil.ParseFloat(newEmi.GetParameter("width"));
                                    float height = PEUtil.ParseFloat(newEmi.GetParameter("height"));
                                    float depth = PEUtil.ParseFloat(newEmi.GetParameter("depth"));

                                    ((EmitterTab)ctrl).SetBoxEmitter(width, height, depth);
                                }
                                else if (args.value == "Cylinder")
                                {
                                    float width = PEUtil.ParseFloat(newEmi.GetParameter("width"));
                                    float height = PEUtil.ParseFloat(newEmi.GetParameter("height"));
                                    float depth = PEUtil.ParseFloat(newEmi.GetParameter("depth"));

                                    ((EmitterTab)ctrl).SetCylinderEmitter(width, height, depth);
                                }
                                else if (args.value == "Ellipsoid")
                                {
                                    float width = PEUtil.ParseFloat(newEmi.GetParameter("width"));
                                    float height = PEUtil.ParseFloat(newEmi.GetParameter("height"));
                                    float depth = PEUtil.ParseFloat(newEmi.GetParameter("depth"));

                                    ((EmitterTab)ctrl).SetEllipsoidEmitter(width, height, depth);
                                }
                                else if (args.value == "HollowEllipsoid")
                                {
                                    float width = PEUtil.ParseFloat(newEmi.GetParameter("inner_width"));
                                    float height = PEUtil.ParseFloat(newEmi.GetParameter("inner_height"));
                                    float depth = PEUtil.ParseFloat(newEmi.GetParameter("inner_depth"));

                                    ((EmitterTab)ctrl).SetHollowEllipsoidEmitter(width, height, depth);
                                }
                                else if (args.value == "Ring")
                                {
                                    float width = PEUtil.ParseFloat(newEmi.GetParameter("inner_width"));
                                    float height = PEUtil.ParseFloat(newEmi.GetParameter("inner_height"));

                                    ((EmitterTab)ctrl).SetRingEmitter(width, height);
                                }
                                ((EmitterTab)ctrl).ShowEmitter();
                            }
                }
                else
                {
                    CurrentPartSys.GetEmitter(args.EmitterIndex).SetParameter(args.EmitterAttribute, args.value);
                }
            }
            catch (System.Runtime.InteropServices.SEHException)
            {
                if (OgreException.IsThrown)
                    MessageBox.Show(OgreException.LastException.FullDescription, "Error state");
                else
                    throw;
            }

            
        }
        private void RemoveAffector(Object sender, AffectorRemovedArgs args)
        {
            CurrentPartSys.RemoveAffector(args.index);

            //remove possible gizmo
            foreach (TabPage page in ParticleConfig.TabPages)
                foreach (Control ctrl in page.Controls)
                    if (ctrl.Name == "DeflectorPlaneAffectorTab" && ((DeflectorPlaneAffectorTab)ctrl).AffectorIndex == args.index)
                    {
                        ((DeflectorPlaneAffectorTab)ctrl).HidePlane();
                        ((DeflectorPlaneAffectorTab)ctrl).Dispose();
                    }
                        
            ReadEffectData();
        }
        private void AffectorEventUpdate(Object sender, AffectorChangedArgs args)
        {
            CurrentPartSys.GetAffector(args.AffectorIndex).SetParameter(args.AffectorAttribute, args.value);
        }
        #endregion EventHandlers

        #region fileDialogMgmt
        private void CreateNew_Click(object sender, EventArgs e)
        {
            EffectNameDialog ed = new EffectNameDialog();

            if (ed.ShowDialog() == DialogResult.OK)
            {
                CreateNewEffect(ed.EffectName);
            }
        }
        private void CreateNewEffect(string name)
        {
            if (name != null && name != "")
            {
                if (partSysSelected)
                    CurrentParticleNode.ShowBoundingBox = false;
                ParticleSystem pe = mAttachedToSceneManager.CreateParticleSystem(name);
                pe.AddEmitter("Point");
                SceneNode node = mAttachedToSceneManager.RootSceneNode.CreateChildSceneNode(name + "_node");
                node.AttachObject(pe);
                activePSysList.Items.Add(new PSysListNode(pe.Name, pe.Name) );             
                CurrentParticleNode = node;
                CurrentPartSys = pe;
                Vector3 spawn = camera.Position + (150 * camera.Direction);
                CurrentParticleNode.Translate(spawn);
                             
                EffectSelectedArgs args = new EffectSelectedArgs();
                args.EffectName = CurrentPartSys.Name;
                args.Selected = true;
                if (PSysSelectionEvent != null)
                    PSysSelectionEvent(this, args);                 
            }
        }
        private void AddEmitterButton_Click(object sender, EventArgs e)
        {
            AddEmitterDialog aed = new AddEmitterDialog();

            if (aed.ShowDialog() == DialogResult.OK)
            {
                CurrentPartSys.AddEmitter(aed.EmitterToAdd);
            }
            aed.Dispose();
            ReadEffectData();
        }
        private void AddAffectorButton_Click(object sender, EventArgs e)
        {
            AddAffectorDialog aad = new AddAffectorDialog();
            
            if (aad.ShowDialog() == DialogResult.OK)
            {
                if (aad.affectorType != "" && partSysSelected)
                {
                    // if we want to add colour image, add it directly with image..
                    if (aad.affectorType == "ColourImage")
                    {
                        OpenFileDialog openDialog = new OpenFileDialog();
                        if (openDialog.ShowDialog() == DialogResult.OK)
                        {
                            string imageName = openDialog.SafeFileName;
                            openDialog.Dispose();
                            openDialog = null;

                            ParticleAffector newAffector = CurrentPartSys.AddAffector(aad.affectorType);
                            newAffector.SetParameter("image", imageName);
                            ReadEffectData();
                        }
                    }
                    else
                    {
                        CurrentPartSys.AddAffector(aad.affectorType);
                        ReadEffectData();
                    }
                }
            }
            aad.Dispose();
        }

        private void saveAsButton_Click(object sender, EventArgs e)
        {
            SaveEffectAs();
        }
        private void SaveEffectAs()
        {
            SaveFileDialog save = new SaveFileDialog();
            save.FileName = CurrentPartSys.Name + ".particle";
            save.InitialDirectory = this.SaveDirectory;
            save.Filter = "Particle file (*.particle)|*.particle|All files (*.*)|*.*";

            if (save.ShowDialog() == DialogResult.OK)
            {
                FileInfo fso = new FileInfo(save.FileName);
                string configuredDir = SaveDirectory;
                SaveDirectory = fso.DirectoryName;
                try
                {
                    SaveEffect(fso.Name);
                }
                finally
                {
                    SaveDirectory = configuredDir;
                }
            }
            save.Dispose();
            save = null;
        }

        private void QuickSaveButton_Click(object sender, EventArgs e)
        {
            if (AlreadyExistingPS.Contains(CurrentPartSys.Name))
            {
                if (PSysToName_Callback != null)
                {
                    string template = PSysToName_Callback(CurrentPartSys.Name);

                    if (template == null || template == "")
                    {
                        MessageBox.Show("Sorry, but your Application doesnt provide a handle to the Particle System [" + CurrentPartSys.Name + "].\r\nPlease choose Filename manually.\r\n","Error");
                        SaveEffectAs();
                    }
                    else
                        SaveEffect(template);
                }
                else
                {
                    MessageBox.Show("Sorry, but your Application doesnt provide a handle to the Particle System [" + CurrentPartSys.Name + "].\r\nThe 'public Func<string, string> PSysToName_Callback property' is not set.\r\nPlease choose Filename manually", "Error");
                    SaveEffectAs();
                }
            }
            else if (PSysToTemplateNameMapping.ContainsKey(CurrentPartSys.Name))
            {
                string template;
                if (PSysToTemplateNameMapping.TryGetValue(CurrentPartSys.Name, out template))
                    SaveEffect(template);
                else
                    throw new InvalidOperationException("Was not able do get template name for [" + CurrentPartSys.Name + "], although it is contained in list");
            }
            else
                SaveEffect(CurrentPartSys.Name + ".particle");
        }
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveEffectAs();
        }

        private void SaveEffect(string filename)
        {
            FileInfo file = new FileInfo(filename);
            if (file.Extension != ".particle")
            {
                Console.WriteLine("Missing or wrong extension: [" + file.Extension + "]");
                if (filename.Contains("."))
                {
                    int lastDotposInName = -1;
                    for (int i = 0; i < filename.Length; i++)
                    {
                        if (filename[i] == '.')
                            lastDotposInName = i;
                    }
                    string ext = filename.Substring(lastDotposInName, filename.Length - lastDotposInName);
                }
                else
                    filename += ".particle";
            }

            char[] pathChars = System.IO.Path.GetInvalidPathChars();
            char[] fileChars = System.IO.Path.GetInvalidFileNameChars();
            foreach (char c in pathChars)
            {
                string s = c.ToString();
                if (SaveDirectory.Contains(s))
                {
                    Console.WriteLine("Found invalid Character '" + s + "' in path, replacing with'_'");
                    SaveDirectory = SaveDirectory.Replace(c, '_');
                }
            }
            foreach (char c in fileChars)
            {
                string s = c.ToString();
                if (filename.Contains(s))
                {
                    Console.WriteLine("Found invalid Character '" + s + "' in filename, replacing with'_'");
                    filename = filename.Replace(c, '_');
                }
            }

            filename = SaveDirectory + "/" + filename;

            Console.WriteLine("Saving File : " + filename);
            StreamWriter sw = System.IO.File.CreateText(filename);
            sw.WriteLine("// auto generated by partcile editor v0.1");

            Const_ParameterList ps = CurrentPartSys.GetParameters();
            file = new FileInfo(filename);
            int lastDotpos = -1;
            for (int i = 0; i < file.Name.Length; i++)
                if (file.Name[i] == '.')
                    lastDotpos = i;

            string PS_Name = file.Name.Substring(0, lastDotpos);
            sw.WriteLine("\nparticle_system " + PS_Name);
            sw.WriteLine("{");
            sw.WriteLine("\t// effect data");
            for (Const_ParameterList.ConstIterator it = ps.Begin(); it != ps.End(); ++it)
            {
                ParameterDef_NativePtr param= it.Value;

                //dont export " emit emitter quota"
                if (param.name != "emit_emitter_quota")
                    sw.WriteLine("\t" + it.Value.name + "\t" + CurrentPartSys.GetParameter(it.Value.name));
            }

            Const_ParameterList rs = CurrentPartSys.Renderer.ParamDictionary.GetParameters();

            sw.WriteLine("\r\n\t// renderer data");
            for (Const_ParameterList.ConstIterator it = rs.Begin(); it != rs.End(); ++it)
            {
                sw.WriteLine("\t" + it.Value.name + "\t" + CurrentPartSys.Renderer.GetParameter(it.Value.name));
            }

            sw.WriteLine("\r\n\t// emitter data");
            for (ushort i = 0; i < CurrentPartSys.NumEmitters; i++)
            {
                Const_ParameterList el = CurrentPartSys.GetEmitter(i).GetParameters();
                sw.WriteLine("\temitter " + CurrentPartSys.GetEmitter(i).Type);
                sw.WriteLine("\t{");
                for (Const_ParameterList.ConstIterator it = el.Begin(); it != el.End(); ++it)
                {
                    if (CurrentPartSys.GetEmitter(i).GetParameter(it.Value.name) != "")
                        sw.WriteLine("\t\t" + it.Value.name + "\t" + CurrentPartSys.GetEmitter(i).GetParameter(it.Value.name));
                }
                sw.WriteLine("\t}");
            }
            sw.WriteLine("\r\n\t// affector data");
            for (ushort i = 0; i < CurrentPartSys.NumAffectors; i++)
            {
                Const_ParameterList el = CurrentPartSys.GetAffector(i).GetParameters();
                sw.WriteLine("\taffector " + CurrentPartSys.GetAffector(i).Type);
                sw.WriteLine("\t{");

                for (Const_ParameterList.ConstIterator it = el.Begin(); it != el.End(); ++it)
                {
                        sw.WriteLine("\t\t" + it.Value.name + "\t" + CurrentPartSys.GetAffector(i).GetParameter(it.Value.name));
                }
                sw.WriteLine("\t}\r\n");
                
            }
            sw.WriteLine("}");
            sw.Close();
        
        }
        private void activePSysList_SelectedIndexChanged(object sender, EventArgs e)
        {
            EffectSelectedArgs args = new EffectSelectedArgs();
            if (activePSysList.SelectedIndex == -1)
                args.EffectName = "";
            else
                args.EffectName = ((PSysListNode)activePSysList.SelectedItem).ParticleSystemName;

            if (args.EffectName == null || args.EffectName == "")
                args.Selected = false;
            else
                args.Selected = true;

            // no changed methods here, because if the item is selected like this, its just
            // for a graphical difference
            if (PSysSelectionEvent != null)
                PSysSelectionEvent(this, args);
        }

        private void SelectMaterial_Click(object sender, EventArgs e)
        {
            MaterialSelector ms = new MaterialSelector();
            Mogre.ResourceManager.ResourceMapIterator it = MaterialManager.Singleton.GetResourceIterator();
            ms.Populate(it, matNameBox.Text);
            if (ms.ShowDialog() == DialogResult.OK)
            {
                matNameBox.Text = ms.SelectedText;
                if (partSysSelected && matNameBox.Text != "")
                    CurrentPartSys.SetParameter("material", matNameBox.Text);
            }
            ms.Dispose();
            ms = null;
        }

        private void matNameBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                if (partSysSelected && matNameBox.Text != "")
                {
                    //check if complete material name was entered, else big chance for exception in ReplaceMaterial cmd

                    Mogre.ResourceManager.ResourceMapIterator it = MaterialManager.Singleton.GetResourceIterator();
                    bool materialExists = false;
                    while (it.MoveNext())
                    {
                        if (it.Current.Name == matNameBox.Text)
                        {
                            materialExists = true;
                            break;
                        }
                    }
                    if (materialExists)
                        CurrentPartSys.SetParameter("material", matNameBox.Text);
                    else
                        MessageBox.Show("Wasn't able to find Material [" + matNameBox.Text + "] !\r\nPossible spelling error?\r\n", "Error");
                }
            }
        }
        #endregion fileDialogMgmt

        private void button2_Click_1(object sender, EventArgs e)
        {
            if (partSysSelected && matNameBox.Text != "")
            {
                ((ResourceManager)TextureManager.Singleton).ReloadAll();

                ResourceManager.ResourceMapIterator it = ((ResourceManager)TextureManager.Singleton).GetResourceIterator();
                while (it.MoveNext())
                    Console.WriteLine(it.Current.Name);
            }
                    
        }

        private void RemoveEffectButton_Click(object sender, EventArgs e)
        {
            RemoveSelectedEffect();
        }
        public void RemoveSelectedEffect()
        {
            if (partSysSelected)
            {
                CurrentParticleNode.ShowBoundingBox = false;

                PSysToTemplateNameMapping.Remove(CurrentPartSys.Name);

                for (int i = 0; i < activePSysList.Items.Count; i++)
                    if (((PSysListNode)activePSysList.Items[i]).ParticleSystemName == CurrentPartSys.Name)
                    {
                        activePSysList.Items.RemoveAt(i);
                        break;
                    }

                int count = activePSysList.Items.Count;

                CurrentParticleNode.DetachAllObjects();

                mAttachedToSceneManager.DestroyParticleSystem(CurrentPartSys);
                mAttachedToSceneManager.DestroySceneNode(CurrentParticleNode.Name);

                partSysSelected = false;
                AddAffectorButton.Enabled = false;
                AddEmitterButton.Enabled = false;
                AddAffectorButton2.Enabled = false;
                AddEmitterButton2.Enabled = false;
                saveAsButton.Enabled = false;
                QuickSaveButton.Enabled = false;
                materialSelectButton.Enabled = false;
                RemoveEffectButton.Enabled = false;
                matNameBox.Enabled = false;
                ClearTabPages();
            }
        }
        private void ChooseSaveDir_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog save = new FolderBrowserDialog();
            if (save.ShowDialog() == DialogResult.OK)
            {
                SaveDirectory = save.SelectedPath;
                SaveDirTextBox.Text = SaveDirectory;
            }
            save.Dispose();
            save = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

#region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.createNewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addEmitterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addAffectorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.createEffectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.PinSceneLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.ParticleConfig = new System.Windows.Forms.TabControl();
            this.matNameBox = new System.Windows.Forms.TextBox();
            this.MaterialName = new System.Windows.Forms.Label();
            this.quotaText = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.partWText = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.partHText = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.com_dir_Z = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.renderer_text = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.Iter_interv_text = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.nonvis_upd_to_text = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.cull_each_check = new System.Windows.Forms.CheckBox();
            this.sorted_check = new System.Windows.Forms.CheckBox();
            this.local_space_check = new System.Windows.Forms.CheckBox();
            this.bb_type_combo = new System.Windows.Forms.ComboBox();
            this.bb_origin_combo = new System.Windows.Forms.ComboBox();
            this.label18 = new System.Windows.Forms.Label();
            this.bb_rot_type_combo = new System.Windows.Forms.ComboBox();
            this.com_dir_X = new System.Windows.Forms.TextBox();
            this.com_dir_Y = new System.Windows.Forms.TextBox();
            this.com_up_Y = new System.Windows.Forms.TextBox();
            this.com_up_X = new System.Windows.Forms.TextBox();
            this.com_up_Z = new System.Windows.Forms.TextBox();
            this.PSysPosY = new System.Windows.Forms.TextBox();
            this.PSysPosX = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.PSysPosZ = new System.Windows.Forms.TextBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.EffectPropertiesTab = new System.Windows.Forms.TabPage();
            this.AddAffectorButton2 = new System.Windows.Forms.Button();
            this.AddEmitterButton2 = new System.Windows.Forms.Button();
            this.EffectJumper = new System.Windows.Forms.Button();
            this.acurateFacingCB = new System.Windows.Forms.CheckBox();
            this.pointRenderingCB = new System.Windows.Forms.CheckBox();
            this.materialSelectButton = new System.Windows.Forms.Button();
            this.CustomizeEffectTab = new System.Windows.Forms.TabPage();
            this.label1 = new System.Windows.Forms.Label();
            this.globalDeflSize = new System.Windows.Forms.TextBox();
            this.createFromTemplate = new System.Windows.Forms.Button();
            this.QuickSaveButton = new System.Windows.Forms.Button();
            this.SaveDirTextBox = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.RemoveEffectButton = new System.Windows.Forms.Button();
            this.ReloadMaterialButton = new System.Windows.Forms.Button();
            this.saveAsButton = new System.Windows.Forms.Button();
            this.AddAffectorButton = new System.Windows.Forms.Button();
            this.AddEmitterButton = new System.Windows.Forms.Button();
            this.CreateNewEffectButton = new System.Windows.Forms.Button();
            this.activePSysList = new System.Windows.Forms.ListBox();
            this.label20 = new System.Windows.Forms.Label();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.EffectPropertiesTab.SuspendLayout();
            this.CustomizeEffectTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.createEffectToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(833, 24);
            this.menuStrip1.TabIndex = 2;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.createNewToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.addEmitterToolStripMenuItem,
            this.addAffectorToolStripMenuItem,
            this.toolStripMenuItem2});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(35, 20);
            this.toolStripMenuItem1.Text = "File";
            // 
            // createNewToolStripMenuItem
            // 
            this.createNewToolStripMenuItem.Name = "createNewToolStripMenuItem";
            this.createNewToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.createNewToolStripMenuItem.Text = "Create New...";
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.saveToolStripMenuItem.Text = "Save ...";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // addEmitterToolStripMenuItem
            // 
            this.addEmitterToolStripMenuItem.Name = "addEmitterToolStripMenuItem";
            this.addEmitterToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.addEmitterToolStripMenuItem.Text = "Add Emitter ...";
            // 
            // addAffectorToolStripMenuItem
            // 
            this.addAffectorToolStripMenuItem.Name = "addAffectorToolStripMenuItem";
            this.addAffectorToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.addAffectorToolStripMenuItem.Text = "AddAffector ...";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(148, 22);
            this.toolStripMenuItem2.Text = "Quit";
            // 
            // createEffectToolStripMenuItem
            // 
            this.createEffectToolStripMenuItem.Name = "createEffectToolStripMenuItem";
            this.createEffectToolStripMenuItem.Size = new System.Drawing.Size(156, 20);
            this.createEffectToolStripMenuItem.Text = "Create Effect from Template";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PinSceneLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 695);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(833, 22);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // PinSceneLabel
            // 
            this.PinSceneLabel.Name = "PinSceneLabel";
            this.PinSceneLabel.Size = new System.Drawing.Size(94, 17);
            this.PinSceneLabel.Text = "Particles in Scene:";
            // 
            // ParticleConfig
            // 
            this.ParticleConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ParticleConfig.Location = new System.Drawing.Point(452, 31);
            this.ParticleConfig.Multiline = true;
            this.ParticleConfig.Name = "ParticleConfig";
            this.ParticleConfig.SelectedIndex = 0;
            this.ParticleConfig.Size = new System.Drawing.Size(381, 661);
            this.ParticleConfig.TabIndex = 5;
            // 
            // matNameBox
            // 
            this.matNameBox.Enabled = false;
            this.matNameBox.Location = new System.Drawing.Point(9, 87);
            this.matNameBox.Name = "matNameBox";
            this.matNameBox.Size = new System.Drawing.Size(159, 20);
            this.matNameBox.TabIndex = 6;
            this.matNameBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.matNameBox_KeyDown);
            // 
            // MaterialName
            // 
            this.MaterialName.AutoSize = true;
            this.MaterialName.Location = new System.Drawing.Point(6, 71);
            this.MaterialName.Name = "MaterialName";
            this.MaterialName.Size = new System.Drawing.Size(78, 13);
            this.MaterialName.TabIndex = 7;
            this.MaterialName.Text = "Material Name:";
            // 
            // quotaText
            // 
            this.quotaText.Location = new System.Drawing.Point(180, 139);
            this.quotaText.Name = "quotaText";
            this.quotaText.Size = new System.Drawing.Size(64, 20);
            this.quotaText.TabIndex = 11;
            this.quotaText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.quotaText.TextChanged += new System.EventHandler(this.OnQuotaTextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 146);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(39, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Quota:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 172);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(73, 13);
            this.label3.TabIndex = 11;
            this.label3.Text = "Particle Width";
            // 
            // partWText
            // 
            this.partWText.Location = new System.Drawing.Point(180, 165);
            this.partWText.Name = "partWText";
            this.partWText.Size = new System.Drawing.Size(64, 20);
            this.partWText.TabIndex = 12;
            this.partWText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.partWText.TextChanged += new System.EventHandler(this.partWText_TextChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 198);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(79, 13);
            this.label4.TabIndex = 13;
            this.label4.Text = "Particle Height:";
            // 
            // partHText
            // 
            this.partHText.Location = new System.Drawing.Point(180, 191);
            this.partHText.Name = "partHText";
            this.partHText.Size = new System.Drawing.Size(64, 20);
            this.partHText.TabIndex = 13;
            this.partHText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.partHText.TextChanged += new System.EventHandler(this.partHText_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(7, 221);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(54, 13);
            this.label5.TabIndex = 15;
            this.label5.Text = "Cull each:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 362);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(34, 13);
            this.label6.TabIndex = 17;
            this.label6.Text = "Type:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 414);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(50, 13);
            this.label7.TabIndex = 19;
            this.label7.Text = "Rot type:";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(6, 443);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(45, 13);
            this.label8.TabIndex = 21;
            this.label8.Text = "Com dir:";
            // 
            // com_dir_Z
            // 
            this.com_dir_Z.Location = new System.Drawing.Point(205, 436);
            this.com_dir_Z.Name = "com_dir_Z";
            this.com_dir_Z.Size = new System.Drawing.Size(39, 20);
            this.com_dir_Z.TabIndex = 24;
            this.com_dir_Z.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.com_dir_Z.TextChanged += new System.EventHandler(this.common_direction_TextChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(6, 495);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(54, 13);
            this.label9.TabIndex = 23;
            this.label9.Text = "Renderer:";
            // 
            // renderer_text
            // 
            this.renderer_text.Location = new System.Drawing.Point(180, 488);
            this.renderer_text.Name = "renderer_text";
            this.renderer_text.ReadOnly = true;
            this.renderer_text.Size = new System.Drawing.Size(64, 20);
            this.renderer_text.TabIndex = 28;
            this.renderer_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(7, 241);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(41, 13);
            this.label10.TabIndex = 25;
            this.label10.Text = "Sorted:";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(7, 261);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(68, 13);
            this.label11.TabIndex = 27;
            this.label11.Text = "Local space:";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(6, 518);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(81, 13);
            this.label12.TabIndex = 29;
            this.label12.Text = "Point rendering:";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(6, 544);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(82, 13);
            this.label13.TabIndex = 31;
            this.label13.Text = "Accurate facing";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(6, 285);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(85, 13);
            this.label14.TabIndex = 33;
            this.label14.Text = "Iteration interval:";
            // 
            // Iter_interv_text
            // 
            this.Iter_interv_text.Location = new System.Drawing.Point(180, 281);
            this.Iter_interv_text.Name = "Iter_interv_text";
            this.Iter_interv_text.Size = new System.Drawing.Size(64, 20);
            this.Iter_interv_text.TabIndex = 17;
            this.Iter_interv_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Iter_interv_text.TextChanged += new System.EventHandler(this.Iter_interv_text_TextChanged);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(6, 311);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(101, 13);
            this.label15.TabIndex = 35;
            this.label15.Text = "Nonvis upd timeout:";
            // 
            // nonvis_upd_to_text
            // 
            this.nonvis_upd_to_text.Location = new System.Drawing.Point(180, 307);
            this.nonvis_upd_to_text.Name = "nonvis_upd_to_text";
            this.nonvis_upd_to_text.Size = new System.Drawing.Size(64, 20);
            this.nonvis_upd_to_text.TabIndex = 18;
            this.nonvis_upd_to_text.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nonvis_upd_to_text.TextChanged += new System.EventHandler(this.nonvis_upd_to_text_TextChanged);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(6, 388);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(37, 13);
            this.label16.TabIndex = 37;
            this.label16.Text = "Origin:";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(5, 465);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(60, 13);
            this.label17.TabIndex = 39;
            this.label17.Text = "Com up dir:";
            // 
            // cull_each_check
            // 
            this.cull_each_check.AutoSize = true;
            this.cull_each_check.Location = new System.Drawing.Point(227, 221);
            this.cull_each_check.Name = "cull_each_check";
            this.cull_each_check.Size = new System.Drawing.Size(15, 14);
            this.cull_each_check.TabIndex = 14;
            this.cull_each_check.UseVisualStyleBackColor = true;
            this.cull_each_check.CheckedChanged += new System.EventHandler(this.cull_each_check_CheckedChanged);
            // 
            // sorted_check
            // 
            this.sorted_check.AutoSize = true;
            this.sorted_check.Location = new System.Drawing.Point(227, 241);
            this.sorted_check.Name = "sorted_check";
            this.sorted_check.Size = new System.Drawing.Size(15, 14);
            this.sorted_check.TabIndex = 15;
            this.sorted_check.UseVisualStyleBackColor = true;
            this.sorted_check.CheckedChanged += new System.EventHandler(this.sorted_check_CheckedChanged);
            // 
            // local_space_check
            // 
            this.local_space_check.AutoSize = true;
            this.local_space_check.Location = new System.Drawing.Point(227, 261);
            this.local_space_check.Name = "local_space_check";
            this.local_space_check.Size = new System.Drawing.Size(15, 14);
            this.local_space_check.TabIndex = 16;
            this.local_space_check.UseVisualStyleBackColor = true;
            this.local_space_check.CheckedChanged += new System.EventHandler(this.local_space_check_CheckedChanged);
            // 
            // bb_type_combo
            // 
            this.bb_type_combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.bb_type_combo.FormattingEnabled = true;
            this.bb_type_combo.Items.AddRange(new object[] {
            "----------",
            "point",
            "oriented_common",
            "oriented_self",
            "perpendicular_common",
            "perpendicular_self"});
            this.bb_type_combo.Location = new System.Drawing.Point(115, 355);
            this.bb_type_combo.Name = "bb_type_combo";
            this.bb_type_combo.Size = new System.Drawing.Size(129, 21);
            this.bb_type_combo.TabIndex = 19;
            this.bb_type_combo.SelectedIndexChanged += new System.EventHandler(this.bb_type_combo_SelectedIndexChanged);
            // 
            // bb_origin_combo
            // 
            this.bb_origin_combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.bb_origin_combo.FormattingEnabled = true;
            this.bb_origin_combo.Items.AddRange(new object[] {
            "----------",
            "top_left",
            "top_center",
            "top_right",
            "center_left",
            "center",
            "center_right",
            "bottom_left",
            "bottom_center",
            "bottom_right"});
            this.bb_origin_combo.Location = new System.Drawing.Point(115, 382);
            this.bb_origin_combo.Name = "bb_origin_combo";
            this.bb_origin_combo.Size = new System.Drawing.Size(129, 21);
            this.bb_origin_combo.TabIndex = 20;
            this.bb_origin_combo.SelectedIndexChanged += new System.EventHandler(this.bb_origin_combo_SelectedIndexChanged);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(6, 339);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(82, 13);
            this.label18.TabIndex = 45;
            this.label18.Text = "Billboard config:";
            // 
            // bb_rot_type_combo
            // 
            this.bb_rot_type_combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.bb_rot_type_combo.FormattingEnabled = true;
            this.bb_rot_type_combo.Items.AddRange(new object[] {
            "----------",
            "vertex",
            "texcoord"});
            this.bb_rot_type_combo.Location = new System.Drawing.Point(115, 409);
            this.bb_rot_type_combo.Name = "bb_rot_type_combo";
            this.bb_rot_type_combo.Size = new System.Drawing.Size(129, 21);
            this.bb_rot_type_combo.TabIndex = 21;
            this.bb_rot_type_combo.SelectedIndexChanged += new System.EventHandler(this.bb_rot_type_combo_SelectedIndexChanged);
            // 
            // com_dir_X
            // 
            this.com_dir_X.Location = new System.Drawing.Point(115, 436);
            this.com_dir_X.Name = "com_dir_X";
            this.com_dir_X.Size = new System.Drawing.Size(39, 20);
            this.com_dir_X.TabIndex = 22;
            this.com_dir_X.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.com_dir_X.TextChanged += new System.EventHandler(this.common_direction_TextChanged);
            // 
            // com_dir_Y
            // 
            this.com_dir_Y.Location = new System.Drawing.Point(160, 436);
            this.com_dir_Y.Name = "com_dir_Y";
            this.com_dir_Y.Size = new System.Drawing.Size(39, 20);
            this.com_dir_Y.TabIndex = 23;
            this.com_dir_Y.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.com_dir_Y.TextChanged += new System.EventHandler(this.common_direction_TextChanged);
            // 
            // com_up_Y
            // 
            this.com_up_Y.Location = new System.Drawing.Point(160, 462);
            this.com_up_Y.Name = "com_up_Y";
            this.com_up_Y.Size = new System.Drawing.Size(39, 20);
            this.com_up_Y.TabIndex = 26;
            this.com_up_Y.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.com_up_Y.TextChanged += new System.EventHandler(this.common_up_dir_TextChanged);
            // 
            // com_up_X
            // 
            this.com_up_X.Location = new System.Drawing.Point(115, 462);
            this.com_up_X.Name = "com_up_X";
            this.com_up_X.Size = new System.Drawing.Size(39, 20);
            this.com_up_X.TabIndex = 25;
            this.com_up_X.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.com_up_X.TextChanged += new System.EventHandler(this.common_up_dir_TextChanged);
            // 
            // com_up_Z
            // 
            this.com_up_Z.Location = new System.Drawing.Point(205, 462);
            this.com_up_Z.Name = "com_up_Z";
            this.com_up_Z.Size = new System.Drawing.Size(39, 20);
            this.com_up_Z.TabIndex = 27;
            this.com_up_Z.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.com_up_Z.TextChanged += new System.EventHandler(this.common_up_dir_TextChanged);
            // 
            // PSysPosY
            // 
            this.PSysPosY.Location = new System.Drawing.Point(160, 113);
            this.PSysPosY.Name = "PSysPosY";
            this.PSysPosY.ReadOnly = true;
            this.PSysPosY.Size = new System.Drawing.Size(39, 20);
            this.PSysPosY.TabIndex = 9;
            this.PSysPosY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // PSysPosX
            // 
            this.PSysPosX.Location = new System.Drawing.Point(115, 113);
            this.PSysPosX.Name = "PSysPosX";
            this.PSysPosX.ReadOnly = true;
            this.PSysPosX.Size = new System.Drawing.Size(39, 20);
            this.PSysPosX.TabIndex = 8;
            this.PSysPosX.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(6, 120);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(105, 13);
            this.label19.TabIndex = 53;
            this.label19.Text = "Particle Sys Position:";
            // 
            // PSysPosZ
            // 
            this.PSysPosZ.Location = new System.Drawing.Point(205, 113);
            this.PSysPosZ.Name = "PSysPosZ";
            this.PSysPosZ.ReadOnly = true;
            this.PSysPosZ.Size = new System.Drawing.Size(39, 20);
            this.PSysPosZ.TabIndex = 10;
            this.PSysPosZ.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.tabControl1.Controls.Add(this.EffectPropertiesTab);
            this.tabControl1.Controls.Add(this.CustomizeEffectTab);
            this.tabControl1.Location = new System.Drawing.Point(185, 31);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(261, 661);
            this.tabControl1.TabIndex = 2;
            // 
            // EffectPropertiesTab
            // 
            this.EffectPropertiesTab.Controls.Add(this.AddAffectorButton2);
            this.EffectPropertiesTab.Controls.Add(this.AddEmitterButton2);
            this.EffectPropertiesTab.Controls.Add(this.EffectJumper);
            this.EffectPropertiesTab.Controls.Add(this.acurateFacingCB);
            this.EffectPropertiesTab.Controls.Add(this.pointRenderingCB);
            this.EffectPropertiesTab.Controls.Add(this.materialSelectButton);
            this.EffectPropertiesTab.Controls.Add(this.MaterialName);
            this.EffectPropertiesTab.Controls.Add(this.PSysPosY);
            this.EffectPropertiesTab.Controls.Add(this.matNameBox);
            this.EffectPropertiesTab.Controls.Add(this.PSysPosX);
            this.EffectPropertiesTab.Controls.Add(this.quotaText);
            this.EffectPropertiesTab.Controls.Add(this.label19);
            this.EffectPropertiesTab.Controls.Add(this.label2);
            this.EffectPropertiesTab.Controls.Add(this.PSysPosZ);
            this.EffectPropertiesTab.Controls.Add(this.partWText);
            this.EffectPropertiesTab.Controls.Add(this.com_up_Y);
            this.EffectPropertiesTab.Controls.Add(this.label3);
            this.EffectPropertiesTab.Controls.Add(this.com_up_X);
            this.EffectPropertiesTab.Controls.Add(this.partHText);
            this.EffectPropertiesTab.Controls.Add(this.com_up_Z);
            this.EffectPropertiesTab.Controls.Add(this.label4);
            this.EffectPropertiesTab.Controls.Add(this.com_dir_Y);
            this.EffectPropertiesTab.Controls.Add(this.label5);
            this.EffectPropertiesTab.Controls.Add(this.com_dir_X);
            this.EffectPropertiesTab.Controls.Add(this.label6);
            this.EffectPropertiesTab.Controls.Add(this.bb_rot_type_combo);
            this.EffectPropertiesTab.Controls.Add(this.label7);
            this.EffectPropertiesTab.Controls.Add(this.label18);
            this.EffectPropertiesTab.Controls.Add(this.com_dir_Z);
            this.EffectPropertiesTab.Controls.Add(this.bb_origin_combo);
            this.EffectPropertiesTab.Controls.Add(this.label8);
            this.EffectPropertiesTab.Controls.Add(this.bb_type_combo);
            this.EffectPropertiesTab.Controls.Add(this.renderer_text);
            this.EffectPropertiesTab.Controls.Add(this.local_space_check);
            this.EffectPropertiesTab.Controls.Add(this.label9);
            this.EffectPropertiesTab.Controls.Add(this.sorted_check);
            this.EffectPropertiesTab.Controls.Add(this.label10);
            this.EffectPropertiesTab.Controls.Add(this.cull_each_check);
            this.EffectPropertiesTab.Controls.Add(this.label11);
            this.EffectPropertiesTab.Controls.Add(this.label17);
            this.EffectPropertiesTab.Controls.Add(this.label16);
            this.EffectPropertiesTab.Controls.Add(this.label12);
            this.EffectPropertiesTab.Controls.Add(this.label15);
            this.EffectPropertiesTab.Controls.Add(this.nonvis_upd_to_text);
            this.EffectPropertiesTab.Controls.Add(this.label13);
            this.EffectPropertiesTab.Controls.Add(this.label14);
            this.EffectPropertiesTab.Controls.Add(this.Iter_interv_text);
            this.EffectPropertiesTab.Location = new System.Drawing.Point(4, 22);
            this.EffectPropertiesTab.Name = "EffectPropertiesTab";
            this.EffectPropertiesTab.Padding = new System.Windows.Forms.Padding(3);
            this.EffectPropertiesTab.Size = new System.Drawing.Size(253, 635);
            this.EffectPropertiesTab.TabIndex = 0;
            this.EffectPropertiesTab.Text = "Effect Propertys";
            this.EffectPropertiesTab.UseVisualStyleBackColor = true;
            // 
            // AddAffectorButton2
            // 
            this.AddAffectorButton2.Enabled = false;
            this.AddAffectorButton2.Location = new System.Drawing.Point(135, 36);
            this.AddAffectorButton2.Name = "AddAffectorButton2";
            this.AddAffectorButton2.Size = new System.Drawing.Size(109, 23);
            this.AddAffectorButton2.TabIndex = 5;
            this.AddAffectorButton2.Text = "Add Affector";
            this.AddAffectorButton2.UseVisualStyleBackColor = true;
            this.AddAffectorButton2.Click += new System.EventHandler(this.AddAffectorButton_Click);
            // 
            // AddEmitterButton2
            // 
            this.AddEmitterButton2.Enabled = false;
            this.AddEmitterButton2.Location = new System.Drawing.Point(6, 36);
            this.AddEmitterButton2.Name = "AddEmitterButton2";
            this.AddEmitterButton2.Size = new System.Drawing.Size(105, 23);
            this.AddEmitterButton2.TabIndex = 4;
            this.AddEmitterButton2.Text = "Add Emitter";
            this.AddEmitterButton2.UseVisualStyleBackColor = true;
            this.AddEmitterButton2.Click += new System.EventHandler(this.AddEmitterButton_Click);
            // 
            // EffectJumper
            // 
            this.EffectJumper.Enabled = false;
            this.EffectJumper.Location = new System.Drawing.Point(6, 6);
            this.EffectJumper.Name = "EffectJumper";
            this.EffectJumper.Size = new System.Drawing.Size(238, 24);
            this.EffectJumper.TabIndex = 3;
            this.EffectJumper.Text = "Jump to effect";
            this.EffectJumper.UseVisualStyleBackColor = true;
            this.EffectJumper.Click += new System.EventHandler(this.EffectJumper_Click);
            // 
            // acurateFacingCB
            // 
            this.acurateFacingCB.AutoSize = true;
            this.acurateFacingCB.Location = new System.Drawing.Point(227, 544);
            this.acurateFacingCB.Name = "acurateFacingCB";
            this.acurateFacingCB.Size = new System.Drawing.Size(15, 14);
            this.acurateFacingCB.TabIndex = 30;
            this.acurateFacingCB.UseVisualStyleBackColor = true;
            this.acurateFacingCB.CheckedChanged += new System.EventHandler(this.acurateFacingCB_CheckedChanged);
            // 
            // pointRenderingCB
            // 
            this.pointRenderingCB.AutoSize = true;
            this.pointRenderingCB.Location = new System.Drawing.Point(227, 517);
            this.pointRenderingCB.Name = "pointRenderingCB";
            this.pointRenderingCB.Size = new System.Drawing.Size(15, 14);
            this.pointRenderingCB.TabIndex = 29;
            this.pointRenderingCB.UseVisualStyleBackColor = true;
            this.pointRenderingCB.CheckedChanged += new System.EventHandler(this.pointRenderingCB_CheckedChanged);
            // 
            // materialSelectButton
            // 
            this.materialSelectButton.Enabled = false;
            this.materialSelectButton.Location = new System.Drawing.Point(174, 88);
            this.materialSelectButton.Name = "materialSelectButton";
            this.materialSelectButton.Size = new System.Drawing.Size(70, 20);
            this.materialSelectButton.TabIndex = 7;
            this.materialSelectButton.Text = "Select";
            this.materialSelectButton.UseVisualStyleBackColor = true;
            this.materialSelectButton.Click += new System.EventHandler(this.SelectMaterial_Click);
            // 
            // CustomizeEffectTab
            // 
            this.CustomizeEffectTab.Controls.Add(this.label1);
            this.CustomizeEffectTab.Controls.Add(this.globalDeflSize);
            this.CustomizeEffectTab.Controls.Add(this.createFromTemplate);
            this.CustomizeEffectTab.Controls.Add(this.QuickSaveButton);
            this.CustomizeEffectTab.Controls.Add(this.SaveDirTextBox);
            this.CustomizeEffectTab.Controls.Add(this.label21);
            this.CustomizeEffectTab.Controls.Add(this.RemoveEffectButton);
            this.CustomizeEffectTab.Controls.Add(this.ReloadMaterialButton);
            this.CustomizeEffectTab.Controls.Add(this.saveAsButton);
            this.CustomizeEffectTab.Controls.Add(this.AddAffectorButton);
            this.CustomizeEffectTab.Controls.Add(this.AddEmitterButton);
            this.CustomizeEffectTab.Controls.Add(this.CreateNewEffectButton);
            this.CustomizeEffectTab.Location = new System.Drawing.Point(4, 22);
            this.CustomizeEffectTab.Name = "CustomizeEffectTab";
            this.CustomizeEffectTab.Padding = new System.Windows.Forms.Padding(3);
            this.CustomizeEffectTab.Size = new System.Drawing.Size(253, 635);
            this.CustomizeEffectTab.TabIndex = 1;
            this.CustomizeEffectTab.Text = "Effect Management";
            this.CustomizeEffectTab.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 454);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(137, 13);
            this.label1.TabIndex = 66;
            this.label1.Text = "Global Deflector Plane size:";
            // 
            // globalDeflSize
            // 
            this.globalDeflSize.Location = new System.Drawing.Point(183, 451);
            this.globalDeflSize.Name = "globalDeflSize";
            this.globalDeflSize.Size = new System.Drawing.Size(64, 20);
            this.globalDeflSize.TabIndex = 8;
            this.globalDeflSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.globalDeflSize.TextChanged += new System.EventHandler(this.globalDeflSize_TextChanged);
            // 
            // createFromTemplate
            // 
            this.createFromTemplate.Location = new System.Drawing.Point(6, 35);
            this.createFromTemplate.Name = "createFromTemplate";
            this.createFromTemplate.Size = new System.Drawing.Size(241, 23);
            this.createFromTemplate.TabIndex = 2;
            this.createFromTemplate.Text = "Create From Template";
            this.createFromTemplate.UseVisualStyleBackColor = true;
            this.createFromTemplate.Click += new System.EventHandler(this.createFromTemplate_Click);
            // 
            // QuickSaveButton
            // 
            this.QuickSaveButton.Enabled = false;
            this.QuickSaveButton.Location = new System.Drawing.Point(6, 182);
            this.QuickSaveButton.Name = "QuickSaveButton";
            this.QuickSaveButton.Size = new System.Drawing.Size(109, 23);
            this.QuickSaveButton.TabIndex = 5;
            this.QuickSaveButton.Text = "Save";
            this.QuickSaveButton.UseVisualStyleBackColor = true;
            this.QuickSaveButton.Click += new System.EventHandler(this.QuickSaveButton_Click);
            // 
            // SaveDirTextBox
            // 
            this.SaveDirTextBox.Location = new System.Drawing.Point(6, 224);
            this.SaveDirTextBox.Name = "SaveDirTextBox";
            this.SaveDirTextBox.ReadOnly = true;
            this.SaveDirTextBox.Size = new System.Drawing.Size(241, 20);
            this.SaveDirTextBox.TabIndex = 7;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(3, 208);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(79, 13);
            this.label21.TabIndex = 60;
            this.label21.Text = "Save Location:";
            // 
            // RemoveEffectButton
            // 
            this.RemoveEffectButton.Enabled = false;
            this.RemoveEffectButton.Location = new System.Drawing.Point(138, 6);
            this.RemoveEffectButton.Name = "RemoveEffectButton";
            this.RemoveEffectButton.Size = new System.Drawing.Size(109, 23);
            this.RemoveEffectButton.TabIndex = 1;
            this.RemoveEffectButton.Text = "Remove Effect";
            this.RemoveEffectButton.UseVisualStyleBackColor = true;
            this.RemoveEffectButton.Click += new System.EventHandler(this.RemoveEffectButton_Click);
            // 
            // ReloadMaterialButton
            // 
            this.ReloadMaterialButton.Location = new System.Drawing.Point(5, 476);
            this.ReloadMaterialButton.Name = "ReloadMaterialButton";
            this.ReloadMaterialButton.Size = new System.Drawing.Size(242, 23);
            this.ReloadMaterialButton.TabIndex = 9;
            this.ReloadMaterialButton.Text = "ReloadCurrentMaterial";
            this.ReloadMaterialButton.UseVisualStyleBackColor = true;
            this.ReloadMaterialButton.Click += new System.EventHandler(this.button2_Click_1);
            // 
            // saveAsButton
            // 
            this.saveAsButton.Enabled = false;
            this.saveAsButton.Location = new System.Drawing.Point(138, 182);
            this.saveAsButton.Name = "saveAsButton";
            this.saveAsButton.Size = new System.Drawing.Size(109, 23);
            this.saveAsButton.TabIndex = 6;
            this.saveAsButton.Text = "Save As...";
            this.saveAsButton.UseVisualStyleBackColor = true;
            this.saveAsButton.Click += new System.EventHandler(this.saveAsButton_Click);
            // 
            // AddAffectorButton
            // 
            this.AddAffectorButton.Enabled = false;
            this.AddAffectorButton.Location = new System.Drawing.Point(138, 90);
            this.AddAffectorButton.Name = "AddAffectorButton";
            this.AddAffectorButton.Size = new System.Drawing.Size(109, 23);
            this.AddAffectorButton.TabIndex = 4;
            this.AddAffectorButton.Text = "Add Affector";
            this.AddAffectorButton.UseVisualStyleBackColor = true;
            this.AddAffectorButton.Click += new System.EventHandler(this.AddAffectorButton_Click);
            // 
            // AddEmitterButton
            // 
            this.AddEmitterButton.Enabled = false;
            this.AddEmitterButton.Location = new System.Drawing.Point(6, 90);
            this.AddEmitterButton.Name = "AddEmitterButton";
            this.AddEmitterButton.Size = new System.Drawing.Size(109, 23);
            this.AddEmitterButton.TabIndex = 3;
            this.AddEmitterButton.Text = "Add Emitter";
            this.AddEmitterButton.UseVisualStyleBackColor = true;
            this.AddEmitterButton.Click += new System.EventHandler(this.AddEmitterButton_Click);
            // 
            // CreateNewEffectButton
            // 
            this.CreateNewEffectButton.Location = new System.Drawing.Point(6, 6);
            this.CreateNewEffectButton.Name = "CreateNewEffectButton";
            this.CreateNewEffectButton.Size = new System.Drawing.Size(109, 23);
            this.CreateNewEffectButton.TabIndex = 0;
            this.CreateNewEffectButton.Text = "Create New...";
            this.CreateNewEffectButton.UseVisualStyleBackColor = true;
            this.CreateNewEffectButton.Click += new System.EventHandler(this.CreateNew_Click);
            // 
            // activePSysList
            // 
            this.activePSysList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.activePSysList.FormattingEnabled = true;
            this.activePSysList.Location = new System.Drawing.Point(0, 50);
            this.activePSysList.Name = "activePSysList";
            this.activePSysList.Size = new System.Drawing.Size(179, 615);
            this.activePSysList.Sorted = true;
            this.activePSysList.TabIndex = 1;
            this.activePSysList.SelectedIndexChanged += new System.EventHandler(this.activePSysList_SelectedIndexChanged);
            // 
            // label20
            // 
            this.label20.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(-3, 31);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(130, 13);
            this.label20.TabIndex = 58;
            this.label20.Text = "Active Particle Templates:";
            // 
            // ParticleEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(833, 717);
            this.Controls.Add(this.label20);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.ParticleConfig);
            this.Controls.Add(this.activePSysList);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Name = "ParticleEditor";
            this.Text = "ParticleEditor";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.EffectPropertiesTab.ResumeLayout(false);
            this.EffectPropertiesTab.PerformLayout();
            this.CustomizeEffectTab.ResumeLayout(false);
            this.CustomizeEffectTab.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
#endregion

        private System.ComponentModel.IContainer components = null;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem toolStripMenuItem2;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel PinSceneLabel;
        private TextBox matNameBox;
        private Label MaterialName;
        private TextBox quotaText;
        private Label label2;
        private Label label3;
        private TextBox partWText;
        private Label label4;
        private TextBox partHText;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label8;
        private TextBox com_dir_Z;
        private Label label9;
        private TextBox renderer_text;
        private Label label10;
        private Label label11;
        private Label label12;
        private Label label13;
        private Label label14;
        private TextBox Iter_interv_text;
        private Label label15;
        private TextBox nonvis_upd_to_text;
        private Label label16;
        private Label label17;
        private CheckBox cull_each_check;
        private CheckBox sorted_check;
        private CheckBox local_space_check;
        private ComboBox bb_type_combo;
        private ComboBox bb_origin_combo;
        private Label label18;
        private ComboBox bb_rot_type_combo;
        private TextBox com_dir_X;
        private TextBox com_dir_Y;
        private TextBox com_up_Y;
        private TextBox com_up_X;
        private TextBox com_up_Z;
        private TextBox PSysPosY;
        private TextBox PSysPosX;
        private Label label19;
        private TextBox PSysPosZ;
        
        private TabControl tabControl1;
        private TabPage EffectPropertiesTab;
        private TabPage CustomizeEffectTab;
        private Button AddAffectorButton;
        private Button AddEmitterButton;
        private Button CreateNewEffectButton;
        private Button saveAsButton;
        private ToolStripMenuItem createNewToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem addEmitterToolStripMenuItem;
        private ToolStripMenuItem addAffectorToolStripMenuItem;
        private ListBox activePSysList;
        private Label label20;
        private Button materialSelectButton;
        private Button ReloadMaterialButton;
        private Button RemoveEffectButton;
        private Label label21;
        private TextBox SaveDirTextBox;
        private Button QuickSaveButton;
        private ToolStripMenuItem createEffectToolStripMenuItem;
        private Button createFromTemplate;
        private CheckBox acurateFacingCB;
        private CheckBox pointRenderingCB;
        private Label label1;
        private TextBox globalDeflSize;
        private Button EffectJumper;
        private Button AddAffectorButton2;
        private Button AddEmitterButton2;
        private NormalizeButton normalizeButton1;
        private NormalizeButton normalizeButton2;
    }
}
