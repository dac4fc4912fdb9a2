/*
 * Holds one global ZIPTYPE value in a static field.
 */
using System.IO.Compression;

namespace Seltalia
{
     public static class LoadSaveOptions
     {
          public static int ZIPTYPE;
     }
}
