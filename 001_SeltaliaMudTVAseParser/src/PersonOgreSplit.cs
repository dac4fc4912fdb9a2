/*
 * Renders a person as separate Ogre entities under the given scene node: a body, with head, nose,
 * ears, hair and accessory entities attached to the head bone of the body's skeleton.
 * buildOgrePerson treats any mesh flag other than Mesh_Nose as a full rebuild. It tears down the
 * old entities through DeleteCurrent, creates new ones, then walks the ChangedParts constants by
 * reflection and applies each set flag. Applying a flag means rescaling the nose tag point or
 * assigning a fresh material to a named sub-entity. After any texture or colour flag, skin and
 * hair colours are reapplied to the five main entities. The mood setters rerun the build for just
 * the eye or mouth texture.
 */
using System;
using System.Collections.Generic;
using Mogre;
using Seltalia.Util;

namespace Seltalia.MudTV.AseParser
{
    public class PersonOgreSplit : PersonOgre
    {
        /// <summary>
        /// Name of the per-person mesh clone made when a skeleton is set; DeleteCurrent removes it
        /// from MeshManager.
        /// </summary>
        private string clonedMesh;
        private Entity bodyEntity;
        private Entity headEntity;
        private Entity noseEntity;
        private Entity earsEntity;
        private Entity hairEntity;
        /// <summary>
        /// Null when no accessory meshes were cached at build time.
        /// </summary>
        private Entity[] accessoiresEntities;

        private TagPoint headNode;
        /// <summary>
        /// Tag point returned when the nose is attached to the head bone; the nose scale is applied
        /// to it.
        /// </summary>
        private TagPoint noseNode;
        private TagPoint hairNode;
        private TagPoint earsNode;

        public override void Dispose()
        {
            // Entities are released first; the base Dispose does nothing itself.
            DeleteCurrent();
            base.Dispose();
        }

        private void DeleteCurrent()
        {
            // bodyEntity marks that a build exists. The other part entities are created together
            // with it, so past this check they are taken as non-null.
            if(bodyEntity == null) return;

            // The body is detached from the scene node and its bone attachments released before
            // any entity is destroyed.
            node.DetachObject(bodyEntity);
            bodyEntity.DetachAllObjectsFromBone();

            if(accessoiresEntities != null)
            {
                for(int i=0; i<accessoiresEntities.Length; ++i)
                {
                    // Each entity is destroyed in the scene manager, then its managed wrapper is
                    // disposed and the reference cleared.
                    scene.DestroyEntity(accessoiresEntities[i]);
                    accessoiresEntities[i].Dispose();
                    accessoiresEntities[i] = null;
                }
                accessoiresEntities = null;
            }

            scene.DestroyEntity(hairEntity);
            scene.DestroyEntity(earsEntity);
            scene.DestroyEntity(noseEntity);
            scene.DestroyEntity(headEntity);
            scene.DestroyEntity(bodyEntity);
            
            hairEntity.Dispose();
            hairEntity = null;

            earsEntity.Dispose();
            earsEntity = null;
            
            noseEntity.Dispose();
            noseEntity = null;

            headEntity.Dispose();
            headEntity = null;

            bodyEntity.Dispose();
            bodyEntity = null;

            // Removing the clone frees its id-based name, so the next build can clone under the
            // same name again.
            if(!string.IsNullOrEmpty(clonedMesh))
            {
                MeshManager.Singleton.Remove(clonedMesh);
                clonedMesh = null;
            }

            // A newly created nose tag point starts at unit scale, so the stored previous scale
            // goes back to 1.
            previousNoseScale = 1f;
        }

        public override Entity getAnimatedEntity()
        {
            return bodyEntity;
        }

        /// <summary>
        /// Each mood change immediately reapplies only the eye texture; UpdatePerson relies on this
        /// after every build.
        /// </summary>
        public override void setEyeMood(PersonManager.EyesMood eyeMood)
        {
            base.setEyeMood(eyeMood);
            buildOgrePerson(ChangedParts.Texture_Eye);
        }
        public override void setMouthMood(PersonManager.MouthMood mouthMood)
        {
            base.setMouthMood(mouthMood);
            buildOgrePerson(ChangedParts.Texture_Mouth);
        }


        protected override void buildOgrePerson(ChangedParts changed)
        {
            // Any of these mesh changes means entities must be recreated and reattached, so the
            // whole person is rebuilt. Mesh_Nose is not in this set; the nose case below rescales
            // it in place.
            if((changed & (
                ChangedParts.Mesh_Torsos
              | ChangedParts.Mesh_Head
              | ChangedParts.Mesh_Ears
              | ChangedParts.Mesh_Hair
              | ChangedParts.Mesh_Accessoires)) != 0)
            {
                changed = ChangedParts.ALL;
            }

            // Only an exact ALL reaches creation: either UpdatePerson's forced rebuild or the
            // widening just above.
            if(changed == ChangedParts.ALL)
            {
                // Old entities are removed first because the entity names derive from id and would
                // otherwise be created a second time.
                if(wasBuild)
                {
                    DeleteCurrent();
                }

                // Without a skeleton name, the torso mesh is used as loaded. With one, the mesh is
                // cloned under an id-based name and the skeleton is set on the clone, leaving the
                // loaded mesh itself unchanged.
                if(string.IsNullOrEmpty(skeleton))
                {
                    bodyEntity = scene.CreateEntity(id + "_character_body", meshTorsos);
                }
                else
                {
                    clonedMesh = id + "_character_mesh_body";
                    // The using blocks dispose only the mesh pointers; the clone stays registered
                    // in MeshManager until DeleteCurrent removes it.
                    using(var mPtr = MeshManager.Singleton.Load(meshTorsos, "shared"))
                    using(var mPtr2 = mPtr.Clone(clonedMesh))
                    {
                        mPtr2.SkeletonName = skeleton;

                        bodyEntity = scene.CreateEntity(id + "_character_body", clonedMesh);
                    }
                }

                headEntity = scene.CreateEntity(id + "_character_head", meshHead);
                noseEntity = scene.CreateEntity(id + "_character_nose", meshNose);
                earsEntity = scene.CreateEntity(id + "_character_ears", meshEars);
                hairEntity = scene.CreateEntity(id + "_character_hair", meshHair);

                // Accessory entity names carry their array index so they stay distinct within one
                // person.
                if(meshAccessoires != null)
                {
                    accessoiresEntities = new Entity[meshAccessoires.Length];
                    for(int i = 0; i < meshAccessoires.Length; ++i)
                    {
                        accessoiresEntities[i] = scene.CreateEntity(id + "_character_accessoire_" + i, meshAccessoires[i]);
                    }
                }

                {
                    // Precondition: the body entity has a skeleton containing a bone whose name
                    // contains "Head" (case-sensitive). Every attachment uses that bone.
                    Bone bone = GetHeadBone(bodyEntity);

                    string name = bone.Name;
                    headNode = bodyEntity.AttachObjectToBone(name, headEntity);
                    // The nose gets a fixed positional offset from the bone. The hair gets an
                    // orientation equal to the inverse of the bone's derived orientation, and
                    // accessories get the bone's local orientation.
                    noseNode = bodyEntity.AttachObjectToBone(name, noseEntity, Quaternion.IDENTITY, new Vector3(2.2f, 0, -3.9f));
                    hairNode = bodyEntity.AttachObjectToBone(name, hairEntity, bone._getDerivedOrientation().Inverse());
                    earsNode = bodyEntity.AttachObjectToBone(name, earsEntity);

                    if(accessoiresEntities != null)
                    foreach(var entity in accessoiresEntities)
                    {
                        bodyEntity.AttachObjectToBone(bone.Name, entity, bone.Orientation);
                    }

                    // The body, carrying all its attached parts, joins the scene graph only after
                    // the attachments are made.
                    node.AttachObject(bodyEntity);

                    {
                        // One skin material, built from the same texture file in both slots, is
                        // shared by the "skin" sub-entities of head, ears and nose; their colour
                        // is set later through SetSkinAndHairColour.
                        var material = PersonMaterialHelpers.MakeMaterialSplitPerson("transparent4x4_alpha4.dds", "transparent4x4_alpha4.dds", id + "_material_skin", false);
                        headEntity.GetSubEntity("skin").MaterialName = material;
                        earsEntity.GetSubEntity("skin").MaterialName = material;
                        noseEntity.GetSubEntity("skin").MaterialName = material;
                    }
                }
            }
            // Set by any texture or colour case, so colours are applied once after the loop rather
            // than once per flag.
            bool colour = false;
            {
                Type t_type = typeof(ChangedParts);
                var t_type_fields = t_type.GetFields();

                // Starts at 1 to pass over the enum's instance value field, which is expected to
                // come first and has no constant value.
                for(int i = 1; i < t_type_fields.Length; ++i)
                {
                    var f = t_type_fields[i];

                    ChangedParts flag = (ChangedParts)f.GetRawConstantValue();

                    // A flag counts when all its bits are in changed. NONE is excluded because it
                    // matches every mask. ALL matches only a full rebuild and, like Scene,
                    // Briefcase, Segway and the other mesh flags, falls to default. Example:
                    // changed = Texture_Legs | Colour runs the legs case and the Colour case, then
                    // sets colours once.
                    if((flag & changed) == flag
                        && flag != ChangedParts.NONE)
                        switch(flag)
                        {
                            case ChangedParts.Colour: colour = true; break;
#region Mesh Nose
                            case ChangedParts.Mesh_Nose:
                            {
                                // Scale multiplies the node's current scale, so the old factor is
                                // undone before the new one is applied. For example, with previous
                                // 1.2 and new 1.5, scaling by 1/1.2 and then by 1.5 leaves the
                                // nose at 1.5 overall.
                                float value = 1F / previousNoseScale;
                                noseNode.Scale(value, value, value);

                                noseNode.Scale(noseScale, noseScale, noseScale);
                                previousNoseScale = noseScale;
                                break;
                            }
#endregion // Mesh Nose
#region Texture Torsos
                            case ChangedParts.Texture_Torsos:
                            {
                                {
                                    // Each texture case makes a material named from id and
                                    // texture, passes whether the entity has a skeleton, and
                                    // assigns it to that body part's sub-entity. The torso mesh
                                    // must therefore provide sub-entities named "torso", "legs",
                                    // "hands" and "feet".
                                    var material = PersonMaterialHelpers.MakeMaterialSplitPerson(textureTorsos, "transparent4x4_alpha4.dds", id + "material_torso_" + textureTorsos, bodyEntity.Skeleton != null);
                                    bodyEntity.GetSubEntity("torso").MaterialName = material;
                                    colour = true;
                                }
                                break;
                            }
#endregion // Texture Torsos
#region Texture Legs
                            case ChangedParts.Texture_Legs:
                            {
                                {
                                    var material = PersonMaterialHelpers.MakeMaterialSplitPerson(textureLegs, "transparent4x4_alpha4.dds", id + "material_legs_" + textureLegs, bodyEntity.Skeleton != null);
                                    bodyEntity.GetSubEntity("legs").MaterialName = material;
                                    colour = true;
                                }
                                break;
                            }
#endregion // Texture Legs
#region Texture Hands
                            case ChangedParts.Texture_Hands:
                            {
                                {
                                    var material = PersonMaterialHelpers.MakeMaterialSplitPerson(textureHands, "transparent4x4_alpha4.dds", id + "material_hands_" + textureHands, bodyEntity.Skeleton != null);
                                    bodyEntity.GetSubEntity("hands").MaterialName = material;
                                    colour = true;
                                }
                                break;
                            }
#endregion // Texture Hands
#region Texture Hair
                            case ChangedParts.Texture_Hair:
                            {
                                {
                                    // Hair passes the decal as the first texture and the hair
                                    // texture as the second, and assigns the result to the hair
                                    // mesh's first sub-entity.
                                    var material = PersonMaterialHelpers.MakeMaterialSplitPerson(textureHairDecal, textureHair, id + "material_hair_" + textureHair, hairEntity.Skeleton != null);
                                    hairEntity.GetSubEntity(0u).MaterialName = material;
                                    colour = true;
                                }
                                break;
                            }
#endregion // Texture Hair
#region Texture Feet
                            case ChangedParts.Texture_Feet:
                            {
                                {
                                    var material = PersonMaterialHelpers.MakeMaterialSplitPerson(textureFeet, "transparent4x4_alpha4.dds", id + "material_feet_" + textureFeet, bodyEntity.Skeleton != null);
                                    bodyEntity.GetSubEntity("feet").MaterialName = material;
                                    colour = true;
                                }
                                break;
                            }
#endregion // Texture Feet
#region Texture Eye
                            case ChangedParts.Texture_Eye:
                            {
                                {
                                    // The eye texture is chosen from sex, mood and eye type, so a
                                    // mood change produces a different material name.
                                    var eyeMat = PersonManager.Instance.eyeTexture(isMale, eyeMood, eyeType);
                                    var material = PersonMaterialHelpers.MakeMaterialSplitPerson(eyeMat, "transparent4x4_alpha4.dds", id + "_material_head_eyes_" + eyeMat, headEntity.Skeleton != null);
                                    headEntity.GetSubEntity("eyes").MaterialName = material;
                                    colour = true;
                                }
                                break;
                            }
#endregion // Texture Eye
#region Texture Mouth
                            case ChangedParts.Texture_Mouth:
                            {
                                {
                                    // mouthMatNormal holds the texture for the person's own
                                    // mouthType; mouthMat holds the one for MouthType.normal.
                                    var mouthMatNormal = PersonManager.Instance.mouthTexture(isMale, mouthMood, mouthType);
                                    var mouthMat       = PersonManager.Instance.mouthTexture(isMale, mouthMood, PersonManager.MouthType.normal);

                                    // Women and non-beard mouth types use the own-type texture
                                    // alone. A male with a beard mouth type passes the
                                    // normal-mouth texture first and the own-type texture second.
                                    if(PersonManager.IsNonBeardMouthType(mouthType) || !isMale)
                                    {
                                        var material = PersonMaterialHelpers.MakeMaterialSplitPerson(mouthMatNormal, "transparent4x4_alpha4.dds", id + "_material_head_mouth_" + mouthMat + "_" + mouthMatNormal, headEntity.Skeleton != null);
                                        headEntity.GetSubEntity("mouth").MaterialName = material;
                                    }
                                    else
                                    {
                                        var material = PersonMaterialHelpers.MakeMaterialSplitPerson(mouthMat, mouthMatNormal, id + "_material_head_mouth_" + mouthMat + "_" + mouthMatNormal, headEntity.Skeleton != null);
                                        headEntity.GetSubEntity("mouth").MaterialName = material;
                                    }
                                    colour = true;
                                }
                                break;
                            }
#endregion // Texture Mouth
                            default: break;
                        }
                }

                // Colours go to the five main entities but not to the accessories.
                if(colour) SetSkinAndHairColour();
            }
        }

        void SetSkinAndHairColour()
        {
            SetSkinAndHairColour(bodyEntity);
            SetSkinAndHairColour(headEntity);
            SetSkinAndHairColour(noseEntity);
            SetSkinAndHairColour(earsEntity);
            SetSkinAndHairColour(hairEntity);
        }

        void SetSkinAndHairColour(Entity entity)
        {
            PersonMaterialHelpers.SetEntitySkinColor(entity, skinColour);
            PersonMaterialHelpers.SetEntityHairColor(entity, hairColourBase, hairColourHighlight);
        }

        Bone GetHeadBone(Entity bodyEntity)
        {
            // Bones are scanned by index, so the lowest-indexed match wins; the result is null
            // when no bone matches.
            for(ushort boneIndex=0; boneIndex<bodyEntity.Skeleton.NumBones; ++boneIndex)
            {
                Bone bone = bodyEntity.Skeleton.GetBone(boneIndex);
                if(bone.Name.Contains("Head"))
                {
                    return bone;
                }
            }
            return null;
        }

        /// <summary>
        /// Nose scale currently applied to noseNode; it is 1 after creation or after DeleteCurrent.
        /// </summary>
        float previousNoseScale = 1.0F;
    }
}
