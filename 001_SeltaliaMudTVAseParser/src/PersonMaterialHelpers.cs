using System;
using Mogre;

namespace Seltalia.MudTV.AseParser
{
    /// <summary>
    /// Materials of the split (not merged) person, and the skin and hair colours the person
    /// shaders read as custom parameters of each sub-entity.
    /// </summary>
    internal static class PersonMaterialHelpers
    {
        // custom parameter slots: skin colour, hair base colour, hair highlight colour
        const int PARAM_SKIN_COLOUR = 0;
        const int PARAM_HAIR_COLOUR_BASE = 1;
        const int PARAM_HAIR_COLOUR_HIGHLIGHT = 2;

        /// <summary>
        /// Creates the material once per name and returns the name: one pass with the texture,
        /// and over it the overlay texture blended by its alpha (the transparent placeholder
        /// leaves the texture alone). The pass is fixed-function, so a skeletal mesh is skinned
        /// by Ogre in software and needs nothing extra.
        /// </summary>
        public static string MakeMaterialSplitPerson(string texture, string overlayTexture, string materialName, bool skeletal)
        {
            if (!MaterialManager.Singleton.ResourceExists(materialName))
            {
                using (MaterialPtr material = MaterialManager.Singleton.Create(materialName, ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME))
                {
                    Pass pass = material.GetTechnique(0).GetPass(0);
                    pass.CreateTextureUnitState(texture);
                    pass.CreateTextureUnitState(overlayTexture).SetColourOperationEx(LayerBlendOperationEx.LBX_BLEND_TEXTURE_ALPHA, LayerBlendSource.LBS_TEXTURE, LayerBlendSource.LBS_CURRENT);
                }
            }
            return materialName;
        }

        public static void SetEntitySkinColor(Entity entity, ColourValue skinColour)
        {
            if (entity == null) return;
            for (uint i = 0; i < entity.NumSubEntities; i++)
                entity.GetSubEntity(i).SetCustomParameter(PARAM_SKIN_COLOUR, ToVector4(skinColour));
        }

        public static void SetEntityHairColor(Entity entity, ColourValue hairColourBase, ColourValue hairColourHighlight)
        {
            if (entity == null) return;
            for (uint i = 0; i < entity.NumSubEntities; i++)
            {
                entity.GetSubEntity(i).SetCustomParameter(PARAM_HAIR_COLOUR_BASE, ToVector4(hairColourBase));
                entity.GetSubEntity(i).SetCustomParameter(PARAM_HAIR_COLOUR_HIGHLIGHT, ToVector4(hairColourHighlight));
            }
        }

        static Vector4 ToVector4(ColourValue c)
        {
            return new Vector4(c.r, c.g, c.b, c.a);
        }
    }
}
