/*
 * Extension methods for Mogre types: one clones a material with a different texture, and two turn
 * four-way and eight-way directions into rotations about the Y axis. Clone first looks the texture
 * up by name and otherwise tries to load it from the resource group that holds it. It clones the
 * material only when a texture is available, so a failed load is logged and gives null. Directions
 * index a table of quaternions that is built once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mogre;
using Seltalia.Util.Data;
using Seltalia.Util.LogSystem;
namespace Seltalia.MogreUtil
{
  public static class Extensions
  {
    #region Material
    public static MaterialPtr Clone(this MaterialPtr baseMaterial, string newName, string replaceTexture)
    {
      TexturePtr tex = MogreHelper.GetTexturePtrByName(replaceTexture);
      if (tex == null)
      {
        try
        {
          // If no group holds the resource, the default group is used.
          var group = ResourceGroupManager.Singleton.FindGroupContainingResource(replaceTexture) ??
                ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME;
          tex = TextureManager.Singleton.Load(replaceTexture, group);
        }
        catch (Exception e)
        {
          try
          {
            // Discards the entry left by the failed load; an error here is logged as well and does
            // not stop the method.
            TextureManager.Singleton.Remove(replaceTexture);
          }
          catch (Exception e2)
          {
            Logging.Warn("Error when discarding failed texture {0}: {1}", replaceTexture, e2);
          }

          Logging.Warn("Error when loading texture {0}: {1}", replaceTexture, e);
        }
      }
      if (tex != null)
      {
        if (!tex.IsLoaded)
          tex.Load();
        tex.Dispose();
        MaterialPtr newMat = baseMaterial.Clone(newName);
        // Only the first texture unit of the first pass of the first technique gets the new
        // texture; all other units keep the base material's textures.
        Pass pass = newMat.GetTechnique(0).GetPass(0);
        var tus = pass.GetTextureUnitState(0);
        tus.SetTextureName(replaceTexture);
        return newMat;
      }
      return null;
    }
    #endregion Material
    #region Other

    /// <summary>
    /// ToQuaternion indexes this table with (int)EightWayDirection, so the entries must stay in the
    /// enum's numeric order.
    /// </summary>
    private static Quaternion[] EIGHT_WAY_QUATERNIONS =
    {
      new Quaternion((Radian)(float)EightWayDirection.East.ToRadians(), Vector3.UNIT_Y),
      new Quaternion((Radian)(float)EightWayDirection.NorthEast.ToRadians(),
             Vector3.UNIT_Y),
      new Quaternion((Radian)(float)EightWayDirection.North.ToRadians(),
             Vector3.UNIT_Y),
      new Quaternion((Radian)(float)EightWayDirection.NorthWest.ToRadians(),
             Vector3.UNIT_Y),
      new Quaternion((Radian)(float)EightWayDirection.West.ToRadians(),
             Vector3.UNIT_Y),
      new Quaternion((Radian)(float)EightWayDirection.SouthWest.ToRadians(),
             Vector3.UNIT_Y),
      new Quaternion((Radian)(float)EightWayDirection.South.ToRadians(),
             Vector3.UNIT_Y),
      new Quaternion((Radian)(float)EightWayDirection.SouthEast.ToRadians(),
             Vector3.UNIT_Y),
    };

    public static Quaternion ToQuaternion(this FourWayDirection self)
    {
      // Doubles the four-way value to pick the matching eight-way entry; for example, a value of 1
      // reads entry 2, which is North in the table.
      return EIGHT_WAY_QUATERNIONS[(int)self * 2];
    }

    public static Quaternion ToQuaternion(this EightWayDirection self)
    {
      return EIGHT_WAY_QUATERNIONS[(int)self];
    }
    #endregion Other
  }
}
