/*
 * Drives per-part material swaps on an Ogre entity from texture files in the "shared" resource
 * group. Construction finds files named "<object>_<style>_*.dds", keeps those whose
 * TextureAnimationObject reports bIsSet, runs the material factory for each, and groups them by
 * type. Each Advance call lets every registered static, animated and periodic controller pick
 * objects at the current level, then switches the entity's sub-entities to the picked material
 * names. Controllers are added, replaced or removed by name through the three Set methods.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Mogre;

namespace Seltalia.Crazytv.Client.Visualization.Animation
{
    [Serializable]
    public class TextureAnimation
    {
        /// <summary>
        /// Owner of the sub-entities whose materials _finalizeMaterials switches; excluded from
        /// serialization.
        /// </summary>
        [NonSerialized]
        private Entity m_oAssociatedEntity;
        /// <summary>
        /// Runs no _initialize, so m_oAnimations and m_oTypes stay null here.
        /// </summary>
        protected TextureAnimation()
        { 
        }

        /// <summary>
        /// The fields are stored before _initialize because the file pattern and the material
        /// creation read them.
        /// </summary>
        public TextureAnimation(Entity oEntity, string sObject, string sStyle, Func<string,string,string,MaterialPtr> materialFactory)
        {
            m_oAssociatedEntity = oEntity;
            m_sObject = sObject;
            m_sStyle = sStyle;
            m_materialFactory = materialFactory;
            _initialize();
        }

        private void _initialize()
        {
            // Example: object "door" and style "red" give the pattern "door_red_*.dds".
            String sFiles = String.Format("{0}_{1}_*.dds", m_sObject, m_sStyle);
            m_oAnimations = new List<TextureAnimationObject>();
            FileInfoList oFiles = ResourceGroupManager.Singleton.FindResourceFileInfo("shared", sFiles);
            foreach (var oFileInfo in oFiles)
            {
                TextureAnimationObject oTao = new TextureAnimationObject(oFileInfo.basename);
                // Files whose TextureAnimationObject does not report bIsSet are dropped and never
                // reach the material or type steps.
                if (oTao.bIsSet)
                {
                    m_oAnimations.Add(oTao);
                }
            }
            // The file list is released once every entry has been turned into a
            // TextureAnimationObject.
            oFiles.Dispose();
            _createMaterials();
            _createIndexed();
        }

        /// <summary>
        /// Both pointers are disposed at the end of each iteration and nothing is stored, so any
        /// lasting effect of this step comes from the factory call itself.
        /// </summary>
        private void _createMaterials()
        {
            foreach (TextureAnimationObject oAnim in m_oAnimations)
            {
                using (ResourcePtr oMaterial = MaterialManager.Singleton.GetByName(oAnim.sMaterialName))
                {
                    using (MaterialPtr mat = m_materialFactory(oAnim.sTextureName, "chuck_norris_beard_test.tga", oAnim.sMaterialName))
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Groups animations by sType; e.g. objects typed "idle", "idle", "hit" give two entries,
        /// with "idle" holding two objects. Advance hands this map to every controller.
        /// </summary>
        private void _createIndexed()
        {
            m_oTypes = new Dictionary<string,TextureAnimationType>();
            foreach (TextureAnimationObject oAnim in m_oAnimations)
            {
                TextureAnimationType oType;
                if (!m_oTypes.TryGetValue(oAnim.sType, out oType))
                {
                    oType = new TextureAnimationType(oAnim.sType);
                    m_oTypes.Add(oAnim.sType, oType);
                }
                oType.Add(oAnim);
            }
        }
        
        public string Object
        {
            get
            {
                return m_sObject;
            }
        }

        public string Style
        {
            get
            {
                return m_sStyle;
            }
        }

        private string m_sObject = "default";
        private string m_sStyle = "default";
        
        public int Level
        {
            get
            {
                return m_iLevel;
            }
            set
            {
                m_iLevel = value;
            }
        }

        private int m_iLevel = 1;

        /// <summary>
        /// Controllers run in the order statics, animated, periodics, each first given the current
        /// Level; a later pick for the same part overrides an earlier one. Always returns true.
        /// </summary>
        public bool Advance(long lMs)
        {
            // statics
            foreach (TextureAnimationStatic oStatic in m_oActiveStatics.Values)
            {
                oStatic.Level = m_iLevel;
                _setMaterials(oStatic.Advance(lMs, m_oTypes));
            }
            // animations
            foreach (TextureAnimationAnimated oAnim in m_oActiveAnimations.Values)
            {
                oAnim.Level = m_iLevel;
                _setMaterials(oAnim.Advance(lMs, m_oTypes));
            }
            // periodics
            foreach (TextureAnimationPeriodic oPeriodic in m_oActivePeriodics.Values)
            {
                oPeriodic.Level = m_iLevel;
                _setMaterials(oPeriodic.Advance(lMs, m_oTypes));
            }
            // Materials are applied once after all controllers ran, so a part picked several times
            // is assigned only its final choice.
            _finalizeMaterials();
            return true;
        }

        private List<TextureAnimationObject> m_oAnimations;
        private Dictionary<string, TextureAnimationType> m_oTypes;
        
        /// <summary>
        /// Keyed by sPart and kept across Advance calls, so a part keeps its last material while no
        /// controller picks it again.
        /// </summary>
        private Dictionary<string, TextureAnimationObject> m_oActiveMaterials = new Dictionary<string, TextureAnimationObject>();

        private void _setMaterials(List<TextureAnimationObject> oAnims)
        {
            foreach (TextureAnimationObject oAnim in oAnims)
            {
                _setMaterial(oAnim);
            }
        }

        private void _setMaterial(TextureAnimationObject oAnim)
        {
            // Removing first lets Add replace an existing part instead of throwing on the
            // duplicate key; the newest object wins.
            if (m_oActiveMaterials.ContainsKey(oAnim.sPart))
            {
                m_oActiveMaterials.Remove(oAnim.sPart);
            }
            m_oActiveMaterials.Add(oAnim.sPart, oAnim);
        }

        private void _finalizeMaterials()
        {
            foreach (var v in m_oActiveMaterials.Values)
            {
                SubEntity oSub = m_oAssociatedEntity.GetSubEntity(v.sPart);
                // Assigning only when the name differs skips redundant material changes on each
                // frame.
                if (oSub.MaterialName != v.sMaterialName)
                {
                    oSub.MaterialName = v.sMaterialName;
                }
            }
        }

        private Dictionary<string, TextureAnimationStatic> m_oActiveStatics = new Dictionary<string, TextureAnimationStatic>();

        /// <summary>
        /// Replaces any controller registered under sName; passing null just removes it.
        /// SetPeriodic and SetAnimated follow the same rule.
        /// </summary>
        public void SetStatic(string sName, TextureAnimationStatic oStatic)
        {
            if (m_oActiveStatics.ContainsKey(sName))
            {
                m_oActiveStatics.Remove(sName);
            }
            if (oStatic != null)
            {
                m_oActiveStatics.Add(sName, oStatic);
            }
        }

        private Dictionary<string, TextureAnimationPeriodic> m_oActivePeriodics = new Dictionary<string, TextureAnimationPeriodic>();

        public void SetPeriodic(string sName, TextureAnimationPeriodic oPeriodic)
        {
            if (m_oActivePeriodics.ContainsKey(sName))
            {
                m_oActivePeriodics.Remove(sName);
            }
            if (oPeriodic != null)
            {
                m_oActivePeriodics.Add(sName, oPeriodic);
            }
        }

        private Dictionary<string, TextureAnimationAnimated> m_oActiveAnimations = new Dictionary<string, TextureAnimationAnimated>();

        public void SetAnimated(string sName, TextureAnimationAnimated oAnimated)
        {
            if (m_oActiveAnimations.ContainsKey(sName))
            {
                m_oActiveAnimations.Remove(sName);
            }
            if (oAnimated != null)
            {
                m_oActiveAnimations.Add(sName, oAnimated);
            }
        }

        /// <summary>
        /// Called by _createMaterials with the texture name, a fixed second texture file name and
        /// the material name.
        /// </summary>
        Func<string, string, string, MaterialPtr> m_materialFactory;
    }
}
