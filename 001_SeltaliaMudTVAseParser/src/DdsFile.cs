/*
 * Loads the top-level image of a DXT-compressed DDS file into a MemDxt record. ReadFile checks the
 * 4-byte magic and the 124-byte header size, then lets FillHeader consume the rest of the header
 * in on-disk field order. It derives block-aligned dimensions and the expected byte count from
 * GetStorageRequirements, checks that count against the header's linear size, and reads that many
 * bytes. A size mismatch or a non-DXT format raises an exception.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using Seltalia.Util;

namespace Seltalia.MudTV.AseParser
{
    public partial class DdsFile
    {
        #region Imports

        /// <summary>
        /// Bit values for the header's flags field; the raw int is cast to this type without any
        /// check during reading.
        /// </summary>
        [Flags]
        private enum SurfaceFlags : int
        {
            DDSD_CAPS = 1,
            DDSD_HEIGHT = 2,
            DDSD_WIDTH = 4,
            DDSD_PITCH = 8,
            DDSD_PIXELFORMAT = 0x1000,
            DDSD_MIPMAPCOUNT = 0x20000,
            DDSD_LINEARSIZE = 0x80000,
            DDSD_DEPTH = 0x800000
        }

        private enum CapsBase : int
        {
            DDSCAPS_COMPLEX = 0x8,
            DDSCAPS_TEXTURE = 0x1000,
            DDSCAPS_MIPMAP = 0x400000
        }

        private enum PixelFormatFlags : int
        {
            DDPF_ALPHAPIXELS = 0x1,
            DDPF_FOURCC = 0x4,
            DDPF_RGB = 0x40
        }

        /// <summary>
        /// Compared against the first four bytes decoded as ASCII, trailing space included.
        /// </summary>
        private const string MAGIC_NUMER = "DDS ";

        /// <summary>
        /// Field order mirrors the on-disk header after the magic: seven ints, 11 reserved ints, a
        /// 32-byte pixel format, 16 bytes of caps and one reserved int, 124 bytes in all.
        /// </summary>
        private class DDSURFACEDESC2
        {
            public int dwSize;
            public SurfaceFlags dwFlags; //required
            public int dwHeight; //required
            public int dwWidth; //required
            public int dwPitchOrLinearSize; //required
            public int dwDepth;
            public int dwMipMapCount;
            public int[] dwReserved1 = new int[11];
            public DDPIXELFORMAT ddpfPixelFormat; //required
            public DDSCAPS2 ddsCaps; //required
            public int dwReserved2;
        }

        private class DDPIXELFORMAT
        {
            public int dwSize;
            public PixelFormatFlags dwFlags;
            public String FourCc;
            public int dwRGBBitCount;
            public int dwRBitMask;
            public int dwGBitMask;
            public int dwBBitMask;
            public int dwRGBAlphaBitMask;
        }

        private class DDSCAPS2
        {
            public CapsBase dwCaps1;
            public CapsAdditional dwCaps2;
            public int[] Reserved = new int[2];
        }

        #endregion

        #region Public methods and properties

        public DdsFile()
        {
        }

        /// <summary>
        /// Reads a raw DXTx file into memory.
        /// </summary>
        /// <param name="sFile">Path of a valid DXTx dds file</param>
        /// <returns>A struct with the raw data read from the file and some miscellaneous info.</returns>
        public MemDxt ReadFile(String sFile)
        {
            DDSURFACEDESC2 header = new DDSURFACEDESC2();

            MemDxt data = new MemDxt();


            BinaryReader read = new BinaryReader(File.Open(sFile, FileMode.Open, FileAccess.Read));

            byte[] bytes = read.ReadBytes(4);
            if (Encoding.ASCII.GetString(bytes) != MAGIC_NUMER)
                throw new Exception("File is not a dds file");

            header.dwSize = read.ReadInt32();
            // Any size other than 124 is rejected before the rest of the header is read.
            if (header.dwSize != 124)
                throw new Exception("Unsupported file format. DirectX 10.0?");

            // dwSize is already nonzero here, so FillHeader does not read the size field again and
            // starts at the flags.
            this.FillHeader(ref header, read);

            data.name = new FileInfo(sFile).Name;
            data.imageWidth = header.dwWidth;
            data.imageHeight = header.dwHeight;
            // Clamping to 4 makes an image smaller than one block, such as 2x2, still count as one
            // full 4x4 block.
            data.realWidth = Math.Max(4, data.imageWidth);
            data.realHeight = Math.Max(4, data.imageHeight);
            data.format = header.ddpfPixelFormat.FourCc;
            data.size = this.GetStorageRequirements(data.realWidth, data.realHeight, data.format);

            // Only an exact match with the computed size is accepted; for example, a 256x128 DXT5
            // file must declare 32768.
            if (header.dwPitchOrLinearSize != data.size)
                throw new Exception("Wrong data length");

            // Only the first image's bytes are read, and any data after them stays unread in the
            // file.
            data.data = read.ReadBytes(data.size);

            read.Close();

            return data;
        }

        public void WriteFile(String sFile, MemDxt data)
        {
        }

        #endregion

        #region Methods

        private void FillHeader(ref DDSURFACEDESC2 header, BinaryReader read)
        {
            // A zero size means the caller has not consumed the size field yet, so it is read
            // here; otherwise the stream must already sit just past it.
            if (header.dwSize == 0)
                header.dwSize = read.ReadInt32();
            else
                header.dwSize = 124;
            header.dwFlags = (SurfaceFlags)read.ReadInt32();
            header.dwHeight = read.ReadInt32();
            header.dwWidth = read.ReadInt32();
            header.dwPitchOrLinearSize = read.ReadInt32();
            header.dwDepth = read.ReadInt32();
            header.dwMipMapCount = read.ReadInt32();
            for (int i = 0; i < header.dwReserved1.Length; ++i)
            {
                header.dwReserved1[i] = read.ReadInt32();
            }

            header.ddpfPixelFormat = new DDPIXELFORMAT();
            DDPIXELFORMAT pFormat = header.ddpfPixelFormat;
            pFormat.dwSize = read.ReadInt32();
            pFormat.dwFlags = (PixelFormatFlags)read.ReadInt32();
            // The FourCC is four raw bytes read as ASCII. The prefix test accepts any code that
            // starts with DXT, and every code other than DXT1 is later sized at 16 bytes per
            // block.
            pFormat.FourCc = Encoding.ASCII.GetString(read.ReadBytes(4));
            if (!pFormat.FourCc.StartsWith("DXT"))
                throw new Exception("Bad format: " + pFormat.FourCc + " Only dxt pixel formats are currently supported");
            pFormat.dwRGBBitCount = read.ReadInt32();
            pFormat.dwRBitMask = read.ReadInt32();
            pFormat.dwGBitMask = read.ReadInt32();
            pFormat.dwBBitMask = read.ReadInt32();
            pFormat.dwRGBAlphaBitMask = read.ReadInt32();

            header.ddsCaps = new DDSCAPS2();
            DDSCAPS2 sCaps = header.ddsCaps;
            sCaps.dwCaps1 = (CapsBase)read.ReadInt32();
            sCaps.dwCaps2 = (CapsAdditional)read.ReadInt32();
            for (int i = 0; i < sCaps.Reserved.Length; ++i)
            {
                sCaps.Reserved[i] = read.ReadInt32();
            }

            header.dwReserved2 = read.ReadInt32();
        }

        /// <summary>
        /// Counts 4x4 blocks, rounding each side up, then multiplies by the block size; 256x128
        /// gives 64*32 = 2048 blocks, which is 16384 bytes for DXT1 or 32768 for the others.
        /// </summary>
        private int GetStorageRequirements(int width, int height, String format)
        {
            //works for dxt1, dxt3, dxt5 formats
            int blocks = ((width + 3) / 4) * ((height + 3) / 4);
            int bytespp = format == "DXT1" ? 8 : 16; //bytes per block
            return blocks * bytespp;
        }

        #endregion

        /// <summary>
        /// Result of ReadFile: imageWidth and imageHeight are the header values, realWidth and
        /// realHeight are those values clamped to at least 4, size is the byte length of data, and
        /// name is the file name without its directory.
        /// </summary>
        public class MemDxt
        {
            public String name;
            public int imageWidth;
            public int imageHeight;
            public int realWidth;
            public int realHeight;
            public int size;
            public String format;
            public byte[] data;
        }

    }
}
