/*
 * Gives each instance its own clone of a named Mogre material, so texture and shader-constant
 * changes land on the copy rather than on the source material. The constructor registers the clone
 * under a generated unique name. GetZeroPass looks that clone up by name on each call and returns
 * technique 0, pass 0. Subclasses hand that pass to the protected setters, which change one
 * texture unit or one named vertex or fragment program constant. Dispose unregisters the clone
 * from the MaterialManager by name.
 */
using System;
using Mogre;

namespace Seltalia.MogreUtil.Materials
{
    public abstract class MaterialWrapper : IDisposable
    {
        /// <summary>
        /// Shared by all subclasses and read-then-incremented in every constructor, so each clone
        /// gets a distinct numeric suffix. As uint arithmetic in an unchecked context it wraps to 0
        /// after uint.MaxValue.
        /// </summary>
        private static uint ID_COUNTER;

        /// <summary>
        /// Built from GetType(), which concatenates as the full type name. For example, with the
        /// counter at 0, a ColorizerMaterial gets
        /// "Seltalia.MogreUtil.Materials.ColorizerMaterial0".
        /// </summary>
        public string MaterialName { get; private set; }

        protected MaterialWrapper(string materialName)
        {
            MaterialName = GetType() + (ID_COUNTER++).ToString();
            // The returned MaterialPtr is only a handle and is released at once. The clone itself
            // stays registered under MaterialName until Dispose.
            using (MogreHelper.CloneMaterialPtrByName(materialName, MaterialName))
            {
            }
        }

        /// <summary>
        /// Looks the clone up again on every call instead of caching it. The handle used for the
        /// lookup is released before the Pass is returned, and the Pass is still reached through
        /// the registered material.
        /// </summary>
        public Pass GetZeroPass()
        {
            using (var material = MogreHelper.GetMaterialPtrByName(MaterialName))
            {
                return material.GetTechnique(0).GetPass(0);
            }
        }

        /// <summary>
        /// Picks the texture unit by index. The string overload below picks it by the unit's name.
        /// </summary>
        protected void SetTexture(Pass pass, ushort unitState, string name)
        {
            pass.GetTextureUnitState(unitState).SetTextureName(name);
        }

        protected void SetTexture(Pass pass, string unitState, string name)
        {
            pass.GetTextureUnitState(unitState).SetTextureName(name);
        }

        /// <summary>
        /// Each fragment setter follows the same steps: fetch the pass's fragment program
        /// parameters, set the named constant, then release the parameters handle.
        /// </summary>
        protected void SetFragmentParameter(Pass pass, string parameterName, float value)
        {
            using (var parameters = pass.GetFragmentProgramParameters())
            {
                parameters.SetNamedConstant(parameterName, value);
            }
        }

        protected void SetFragmentParameter(Pass pass, string parameterName, int value)
        {
            using (var parameters = pass.GetFragmentProgramParameters())
            {
                parameters.SetNamedConstant(parameterName, value);
            }
        }

        /// <summary>
        /// By-value overloads copy the struct into a local and forward it to the ref overload. This
        /// lets callers pass properties or temporaries that cannot be passed by ref.
        /// </summary>
        protected void SetFragmentParameter(Pass pass, string parameterName, ColourValue value)
        {
            SetFragmentParameter(pass, parameterName, ref value);
        }

        protected void SetFragmentParameter(Pass pass, string parameterName, ref ColourValue value)
        {
            using (var parameters = pass.GetFragmentProgramParameters())
            {
                parameters.SetNamedConstant(parameterName, value);
            }
        }

        protected void SetFragmentParameter(Pass pass, string parameterName, Matrix4 value)
        {
            SetFragmentParameter(pass, parameterName, ref value);
        }

        protected void SetFragmentParameter(Pass pass, string parameterName, ref Matrix4 value)
        {
            using (var parameters = pass.GetFragmentProgramParameters())
            {
                parameters.SetNamedConstant(parameterName, value);
            }
        }

        protected void SetFragmentParameter(Pass pass, string parameterName, Vector3 value)
        {
            SetFragmentParameter(pass, parameterName, ref value);
        }

        protected void SetFragmentParameter(Pass pass, string parameterName, ref Vector3 value)
        {
            using (var parameters = pass.GetFragmentProgramParameters())
            {
                parameters.SetNamedConstant(parameterName, value);
            }
        }

        protected void SetFragmentParameter(Pass pass, string parameterName, Vector4 value)
        {
            SetFragmentParameter(pass, parameterName, ref value);
        }

        protected void SetFragmentParameter(Pass pass, string parameterName, ref Vector4 value)
        {
            using (var parameters = pass.GetFragmentProgramParameters())
            {
                parameters.SetNamedConstant(parameterName, value);
            }
        }

        /// <summary>
        /// Vertex program counterparts of the fragment setters, following the same fetch, set and
        /// release steps on GetVertexProgramParameters.
        /// </summary>
        protected void SetVertexParameter(Pass pass, string parameterName, float value)
        {
            using (var parameters = pass.GetVertexProgramParameters())
            {
                parameters.SetNamedConstant(parameterName, value);
            }
        }

        protected void SetVertexParameter(Pass pass, string parameterName, int value)
        {
            using (var parameters = pass.GetVertexProgramParameters())
            {
                parameters.SetNamedConstant(parameterName, value);
            }
        }

        protected void SetVertexParameter(Pass pass, string parameterName, ColourValue value)
        {
            SetVertexParameter(pass, parameterName, ref value);
        }

        protected void SetVertexParameter(Pass pass, string parameterName, ref ColourValue value)
        {
            using (var parameters = pass.GetVertexProgramParameters())
            {
                parameters.SetNamedConstant(parameterName, value);
            }
        }

        protected void SetVertexParameter(Pass pass, string parameterName, Matrix4 value)
        {
            SetVertexParameter(pass, parameterName, ref value);
        }

        protected void SetVertexParameter(Pass pass, string parameterName, ref Matrix4 value)
        {
            using (var parameters = pass.GetVertexProgramParameters())
            {
                parameters.SetNamedConstant(parameterName, value);
            }
        }

        protected void SetVertexParameter(Pass pass, string parameterName, Vector3 value)
        {
            SetVertexParameter(pass, parameterName, ref value);
        }

        protected void SetVertexParameter(Pass pass, string parameterName, ref Vector3 value)
        {
            using (var parameters = pass.GetVertexProgramParameters())
            {
                parameters.SetNamedConstant(parameterName, value);
            }
        }

        protected void SetVertexParameter(Pass pass, string parameterName, Vector4 value)
        {
            SetVertexParameter(pass, parameterName, ref value);
        }

        protected void SetVertexParameter(Pass pass, string parameterName, ref Vector4 value)
        {
            using (var parameters = pass.GetVertexProgramParameters())
            {
                parameters.SetNamedConstant(parameterName, value);
            }
        }


        /// <summary>
        /// Virtual, so subclasses can release their own resources. An override must still call this
        /// base method, or the clone stays registered in the MaterialManager.
        /// </summary>
        public virtual void Dispose()
        {
            MaterialManager.Singleton.Remove(MaterialName);
        }
    }
}
