/*
 * A tab that edits one deflector-plane affector and keeps a Mogre plane mesh in the scene to show
 * it. Edits to point and normal set the plane fields and call CreatePlane, and plane-size edits do
 * the same; CreatePlane destroys the node and entity by name and builds them again. Point, normal
 * and bounce edits then raise TheEvent with the attribute name and value as text. The plane node
 * hangs under the effect's node in local space, and under the scene root otherwise. CleanUp runs
 * from Dispose and detaches and destroys the entity.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Mogre;
using ParticleEditor;

namespace ParticleEditor.Tabs
{
    public partial class DeflectorPlaneAffectorTab : BasicTab
    {
        /// <summary>
        /// Signature of TheEvent; the payload names the attribute, its text value and this tab's
        /// affector index.
        /// </summary>
        public delegate void AffectorChangedHandler(object sender, AffectorChangedArgs args);

        /// <summary>
        /// Matches the designer's initial planeSizeTB text of 500; the designer sets that text
        /// before it wires the handler, so no rebuild runs then.
        /// </summary>
        private float planeSize = 500.0f; // size of deflector plane
        private SceneManager sceneMgr;
        private Entity planeEntity;
        private SceneNode deflectorNode;
        private SceneNode parentNode;
        private string partSysName;
        private string deflec_node_name;
        private string deflec_plane_name;
        private string deflec_entity_name;
        private Vector3 worldPlanePos;
        private Vector3 plane_point = new Vector3();
        private Vector3 effectPos;
        private bool wiredMaterial = true;
        private bool particlesInLocalSpace = false;
        private Vector3 plane_normal = new Vector3();
        /// <summary>
        /// Static, so it is shared by every tab; its value is appended to mesh names so each
        /// rebuilt mesh gets a new name, and CreatePlane increments it.
        /// </summary>
        private static int counter = 0;

        /// <summary>
        /// Not raised for plane size, visibility or material changes, which only affect the
        /// preview.
        /// </summary>
        public event AffectorChangedHandler TheEvent;
        public Vector3 EffectPos
        {
            get
            {
                return effectPos;
            }
            set
            {
                effectPos = value;
            }
        }

        public bool ParticlesInLocalSpace
        {
            get
            {
                return particlesInLocalSpace;
            }
            set
            {
                particlesInLocalSpace = value;
                // Before the first CreatePlane there is no node to move.
                if (deflectorNode != null)
                {
                    // reattach the node
                    if (particlesInLocalSpace && deflectorNode.ParentSceneNode != parentNode)
                    {
                        // Moving under the effect node resets the position so the plane sits at
                        // the effect's origin; moving back to the root keeps the position
                        // unchanged.
                        sceneMgr.RootSceneNode.RemoveChild(deflectorNode);
                        parentNode.AddChild(deflectorNode);
                        deflectorNode.Position = Vector3.ZERO;
                    }
                    if (!particlesInLocalSpace && deflectorNode.ParentSceneNode != sceneMgr.RootSceneNode)
                    {
                        parentNode.RemoveChild(deflectorNode);
                        sceneMgr.RootSceneNode.AddChild(deflectorNode);
                    }
                }
            }
        }

        public DeflectorPlaneAffectorTab(UInt16 index, SceneManager mgr, ParticleSystem effect, bool localSpace) : 
            base(index)
        {
            // Must be constructed before InitializeComponent, because the designer code sets this
            // button's properties but never creates it.
            normalizeButton1 = new CustomControls.NormalizeButton();
            InitializeComponent();
            normalizeButton1.AttachTextBoxes(NormalX, NormalY, NormalZ);

            affectorType = AffectorTabType.ATT_DEFLECTORPLANE;
            sceneMgr = mgr;
            effectPos = effect.ParentSceneNode.Position;

            plane_normal = Vector3.UNIT_Y;
            plane_point = new Vector3();

            parentNode = effect.ParentSceneNode;
            partSysName = effect.Name;
            worldPlanePos.x = effect.ParentSceneNode.Position.x;
            worldPlanePos.z = effect.ParentSceneNode.Position.z;
            
            // Must follow the assignments to sceneMgr, parentNode and partSysName, because the
            // node, mesh and entity names are built from them.
            CreatePlane();
            // Fires radioButton1_CheckedChanged, which sets the material on planeEntity, so this
            // must come after CreatePlane.
            wiredRB.Checked = true;
        }

        /// <summary>
        /// Each box whose text changes fires PointTextChanged. One call can therefore rebuild the
        /// plane and raise TheEvent up to three times, passing through mixes of old and new
        /// components.
        /// </summary>
        public void SetPlanePoint(String value)
        {
            Vector3 point = Mogre.StringConverter.ParseVector3(value);
            PointX.Text = PEUtil.FloatToString(point.x);
            PointY.Text = PEUtil.FloatToString(point.y);
            PointZ.Text = PEUtil.FloatToString(point.z);
        }
        public void SetPlaneNormal(String value)
        {
            Vector3 norm = Mogre.StringConverter.ParseVector3(value);
            NormalX.Text = PEUtil.FloatToString(norm.x);
            NormalY.Text = PEUtil.FloatToString(norm.y);
            NormalZ.Text = PEUtil.FloatToString(norm.z);
        }
        /// <summary>
        /// Fires bounce_TextChanged, which clamps the value it reports.
        /// </summary>
        public void SetBounce(String value)
        {
            bounce_text.Text = value;
        }

        /// <summary>
        /// Names come from the system name and index; for example, "Fx" with index 2 gives
        /// "Fx_deflectorNode_2", "Fx_deflectorNode_2_plane" and "Fx_deflectorNode_2_entity".
        /// </summary>
        private void CreatePlane()
        {
            // remove old deflector plane (or entity) if it exists
            deflec_node_name = partSysName + "_deflectorNode_" + affectorIndex;
            deflec_plane_name = deflec_node_name+"_plane";
            deflec_entity_name = deflec_node_name + "_entity";
            if (sceneMgr.HasSceneNode(deflec_node_name))
            {
                SceneNode child = sceneMgr.GetSceneNode(deflec_node_name);
                // detach entity from node
                SceneNode.ObjectIterator it = child.GetAttachedObjectIterator();
                // Each attached object is detached before it is destroyed, and then the node
                // itself is removed from its parent and destroyed.
                while (it.MoveNext())
                {
                    child.DetachObject(it.Current);
                    sceneMgr.DestroyMovableObject(it.Current);
                }
                child.RemoveAndDestroyAllChildren();
                child.ParentSceneNode.RemoveChild(child);
                sceneMgr.DestroySceneNode(child);
                child.Dispose();
                child = null;
            }
            if (sceneMgr.HasSceneNode(deflec_node_name))
            {
                Console.WriteLine(deflec_node_name + " still in scene manager, but should be destroyed.");
            }

            if (particlesInLocalSpace)
            {
                // add to part sys node
                deflectorNode = parentNode.CreateChildSceneNode(deflec_node_name);

            }
            else
            {
                deflectorNode = sceneMgr.RootSceneNode.CreateChildSceneNode(deflec_node_name);
            }

            // create deflector plane
            Plane plane = new Plane(plane_normal, plane_point);
            // Its cross product with the normal sets the mesh's in-plane up vector.
            Vector3 up = Vector3.UNIT_Y; // use this as default up, but re-assign if plane normal is pointing vertically
            // A normal with zero x and z is parallel to UNIT_Y, which would make the cross product
            // zero. For normal (0,1,0) with UNIT_X, the result is (0,0,-1).
            if (plane_normal.x == 0.0f && plane_normal.z == 0.0f)// horizontal plane
            {
                up = Vector3.UNIT_X;
            }
            Vector3 normal_cross_up = plane_normal.CrossProduct(up).NormalisedCopy;
            if (MeshManager.Singleton.ResourceExists(deflec_plane_name + "_" + counter))
            {
                MeshManager.Singleton.Remove(deflec_plane_name + "_" + counter);
            }
            // The using block only releases the MeshPtr handle; the mesh stays registered by name,
            // and CreateEntity looks it up by that name.
            using (MeshPtr tmp = MeshManager.Singleton.CreatePlane(deflec_plane_name + "_" + counter,
                ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME, plane, planeSize, planeSize, 1, 1, 
                true, 1, 1.0f, 1.0f, normal_cross_up))
            {
            }



            if (sceneMgr.HasEntity(deflec_entity_name))
            {
                Entity ent = sceneMgr.GetEntity(deflec_entity_name);
                if (ent != null)
                {
                    if (ent.ParentSceneNode != null)
                    {
                        ent.ParentSceneNode.DetachObject(planeEntity);
                    }
                    sceneMgr.DestroyEntity(ent);
                    ent.Dispose();
                    ent = null;
                }
            }
            // Post-increment: with counter at 3, the entity uses mesh "..._plane_3", and the next
            // rebuild uses suffix 4.
            planeEntity = sceneMgr.CreateEntity(deflec_entity_name, deflec_plane_name + "_" + counter++);
            // Rebuilt planes keep the material chosen on the radio buttons.
            if (wiredMaterial)
            {
                planeEntity.SetMaterialName("PartEd/wiredMat");
            }
            else
            {
                planeEntity.SetMaterialName("PartEd/alphaMat");
            }
            deflectorNode.AttachObject(planeEntity);
        }
        private void PointTextChanged(object sender, EventArgs e)
        {
            AffectorChangedArgs args = new AffectorChangedArgs();
            args.AffectorIndex = affectorIndex;
            args.AffectorAttribute = "plane_point";
            // The event sends the raw box text, while plane_point receives the parsed floats; the
            // plane is rebuilt before listeners are told.
            args.value = PointX.Text + " " + PointY.Text + " " + PointZ.Text;

            plane_point = new Vector3(PEUtil.ParseFloat(PointX.Text), PEUtil.ParseFloat(PointY.Text), PEUtil.ParseFloat(PointZ.Text));
            CreatePlane();
            
            if (TheEvent != null)
            {
                TheEvent(this, args);
            }
        }

        private void NormalTextChanged(object sender, EventArgs e)
        {
            AffectorChangedArgs args = new AffectorChangedArgs();
            args.AffectorIndex = affectorIndex;
            args.AffectorAttribute = "plane_normal";
            args.value = NormalX.Text + " " + NormalY.Text + " " + NormalZ.Text;

            plane_normal = new Vector3(PEUtil.ParseFloat(NormalX.Text), PEUtil.ParseFloat(NormalY.Text), PEUtil.ParseFloat(NormalZ.Text));
            plane_normal.Normalise();
            // A zero vector is still zero after Normalise, so the rebuild is skipped and the last
            // valid plane stays, but the event is still raised.
            if (plane_normal.x != 0.0f || plane_normal.y != 0.0f || plane_normal.z != 0.0f)
            {
                CreatePlane();
            }

            if (TheEvent != null)
            {
                TheEvent(this, args);
            }
        }

        private void bounce_TextChanged(object sender, EventArgs e)
        {
            AffectorChangedArgs args = new AffectorChangedArgs();
            args.AffectorIndex = affectorIndex;
            args.AffectorAttribute = "bounce";
            // The value is clamped to the range 0 to 1 only in the event value; for example, 1.5
            // becomes 1 and -2 becomes 0, while the text box keeps what was typed.
            args.value = PEUtil.FloatToString(System.Math.Max(0.0f, System.Math.Min(1.0f, PEUtil.ParseFloat(bounce_text.Text))));

            if (TheEvent != null)
            {
                TheEvent(this, args);
            }
        }

        private void showDeflector_CheckedChanged(object sender, EventArgs e)
        {
            deflectorNode.SetVisible(showDeflector.Checked);
        }

        /// <summary>
        /// Rebuilds the mesh at the new width and height, with no event.
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            planeSize = PEUtil.ParseFloat(planeSizeTB.Text);
            CreatePlane();
        }

        /// <summary>
        /// Unchecking fires showDeflector_CheckedChanged, which hides the node.
        /// </summary>
        public void HidePlane()
        {
            showDeflector.Checked = false;
        }

        /// <summary>
        /// Only wiredRB is wired, but checking transparentRB unchecks it, so this handler covers
        /// both buttons.
        /// </summary>
        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            wiredMaterial = wiredRB.Checked;
            if (wiredRB.Checked)
            {
                planeEntity.SetMaterialName("PartEd/wiredMat");
            }
            else
            {
                planeEntity.SetMaterialName("PartEd/alphaMat");
            }
        }

        /// <summary>
        /// Goes through planeSizeTB, so textBox1_TextChanged parses the value and rebuilds the
        /// plane.
        /// </summary>
        public void SetPlaneSize(float size)
        {
            planeSizeTB.Text = PEUtil.FloatToString(size);
        }

        public void CleanUp()
        {
            // Skips scene calls once the engine root no longer exists.
            if (Root.Singleton != null)
            {
                // The entity is detached from its node before it is destroyed.
                if(sceneMgr.HasSceneNode(deflec_node_name) && sceneMgr.HasEntity(deflec_entity_name))
                {
                    sceneMgr.GetEntity(deflec_entity_name).ParentSceneNode.DetachObject(sceneMgr.GetEntity(deflec_entity_name));
                }
                if (sceneMgr.HasEntity(deflec_entity_name))
                {
                    sceneMgr.DestroyEntity(deflec_entity_name);
                }
                if (MeshManager.Singleton.ResourceExists(deflec_plane_name))
                {
                    MeshManager.Singleton.Remove(deflec_plane_name);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Runs whether or not disposing is true, so scene objects are released on both paths.
            CleanUp();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
