/*
 * Copies the pixels of a named texture into a new, manually created 2D texture of the same width,
 * height and format, and can then remove the source. The copy goes through a managed byte array
 * that stays pinned while the two blits run.
 */
using System.Collections.Generic;
using Mogre;

namespace Seltalia.MogreUtil
{
  public class TextureHelpers
  {
    public static unsafe string MakeManagedTexture(string renderTargetName, 
      string outputTextureName, 
      bool removeRenderTarget)
    {
      using (var srcTexPtr = MogreHelper.GetTexturePtrByName(renderTargetName))
      {
        using (var dstTexPtr = TextureManager.Singleton.CreateManual(outputTextureName,
          ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME,
          TextureType.TEX_TYPE_2D,
          srcTexPtr.Width,
          srcTexPtr.Height,
          0,
          srcTexPtr.Format,
          (int)(TextureUsage.TU_DYNAMIC_WRITE_ONLY_DISCARDABLE | TextureUsage.TU_AUTOMIPMAP)))
        {
          using (var srcBuf = srcTexPtr.GetBuffer())
          using(var dstBuf = dstTexPtr.GetBuffer())
          {
            // The array is sized from the source's Size in bytes, and the PixelBox over it
            // describes the whole source.
            uint size = srcTexPtr.Size;
            byte[] bytes = new byte[size];
            fixed (byte* b = &bytes[0])
            {
              var pb = new PixelBox(srcTexPtr.Width, srcTexPtr.Height, srcTexPtr.Depth, srcTexPtr.Format, new System.IntPtr(b));
              srcBuf.BlitToMemory(pb);
              // The same PixelBox is first filled from the source and then written into the
              // destination.
              dstBuf.BlitFromMemory(pb);
            }
          }
        }
      }
      // Removal happens only after the using blocks have released both textures and both buffers.
      if(removeRenderTarget)
        TextureManager.Singleton.Remove(renderTargetName);
      return outputTextureName;
    }
  }
}
