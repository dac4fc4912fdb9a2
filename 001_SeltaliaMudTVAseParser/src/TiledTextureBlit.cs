/*
 * Packs several DXT-compressed DDS textures into one atlas without decompressing them, by copying
 * their 4x4 blocks into a single buffer sized for the atlas. AddTexture finds each file in an Ogre
 * resource group, loads it and checks that it shares the atlas's compression format. For entries
 * placed automatically, it also checks that a simulated layout still fits. CreateTexture then
 * places the entries left to right in rows, writes their borders and blocks, and records each
 * texture's UV rectangle by name. GetRuntimeTexture uploads the buffer as a manual Ogre texture,
 * building it first if needed, and SaveToDisk writes it as a DDS file. The addressing mode sets
 * the border width and UV inset, so set it before adding textures.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

using Mogre;
using Seltalia.MogreUtil;

namespace Seltalia.MudTV.AseParser
{
    internal partial class TiledTextureBlit : IDisposable
    {
        /// <summary>
        /// Modes with Border in the name reserve a 4-pixel gap around each texture;
        /// NoBorder_CenterAddress insets the UV rectangle by half a pixel instead.
        /// </summary>
        public enum TextureAddressing
        {
            NoBorder_EdgeAddress,
            Border_EdgeAddress,
            NoBorder_CenterAddress,
            BorderBlockRepeat_EdgeAddress,
        }

        /// <summary>
        /// Shared by all instances, so names from UniqueId stay distinct across atlases.
        /// </summary>
        private static int id;

        private const int kDxt1 = (1 << 0);
        private const int kDxt3 = (1 << 1);
        private const int kDxt5 = (1 << 2);
        private const int kColourIterativeClusterFit = (1 << 8);
        private const int kColourClusterFit = (1 << 3);
        private const int kColourRangeFit = (1 << 4);
        private const int kColourMetricPerceptual = (1 << 5);
        private const int kColourMetricUniform = (1 << 6);
        private const int kWeightColourByAlpha = (1 << 7);

        private const int BLOCK_PIXELSIZE = 4;
        private const int BLOCK_BYTESIZE_DXT1 = 8;
        private const int BLOCK_BYTESIZE_DXT5 = 16;
        /// <summary>
        /// Bytes per 4x4 block in the atlas, set by CreateTexture: 8 for DXT1 and 16 otherwise.
        /// </summary>
        private int blockByteSize;

        [System.Runtime.InteropServices.DllImport("msvcrt.dll")]
        private static extern unsafe void memset(void* dest, int c, int count);

        [System.Runtime.InteropServices.DllImport("msvcrt.dll")]
        private unsafe static extern void memcpy(void* dest, void* src, int count);

        private int width, height;
        private bool allowDuplicates;
        /// <summary>
        /// Atlas size in 4x4 blocks; a 256-pixel wide atlas has 64 blocks per row.
        /// </summary>
        private int allBlocksX, allBlocksY;
        /// <summary>
        /// Bytes in one row of blocks across the whole atlas, which is the stride between block
        /// rows: 64 blocks × 16 bytes = 1024 for a 256-wide DXT5 atlas.
        /// </summary>
        private int lineByteSize;

        private float pixelWidthX, pixelWidthY;
        private float halfPixelWidthX, halfPixelWidthY;
        private string name;
        /// <summary>
        /// Compression format name taken from the first texture added; every later texture must
        /// match it.
        /// </summary>
        private string format;


        private struct TexEntry
        {
            public DdsFile.MemDxt dxtData;

            /// <summary>
            /// True when no position was given; the entry is then placed by the row layout after
            /// the previous entry.
            /// </summary>
            public bool autoPos;
            public int posX, posY;
        }

        /// <summary>
        /// Names are recorded only when duplicates are not allowed, for the check in AddTexture.
        /// </summary>
        List<string> addedNames = new List<string>();

        List<TexEntry> textures = new List<TexEntry>();
        byte[] binData;

        /// <summary>
        /// UV rectangles by texture name, filled while CreateTexture writes each entry.
        /// </summary>
        Dictionary<string, Vector2[]> textureCoordinates = new Dictionary<string, Vector2[]>();

        TextureAddressing textureAddressingMode = TextureAddressing.NoBorder_EdgeAddress;

        BorderGenerator borderGenerator = new BorderGenerator();

        public TextureAddressing TextureAddressingMode
        {
            get { return textureAddressingMode; }
            set { textureAddressingMode = value; }
        }

        public TiledTextureBlit( string name, int width, int height )
            : this( name, width, height, true )
        {
        }

        public TiledTextureBlit( string name, int width, int height, bool allowDuplicates )
        {
            this.name = name;
            this.width = width;
            this.height = height;
            // Integer division drops partial blocks, so the width and height are expected to be
            // multiples of 4.
            this.allBlocksX = width / 4;
            this.allBlocksY = height / 4;
            // Size of one pixel in UV units: 1/256 = 0.00390625 for a 256-wide atlas.
            pixelWidthX = 1.0f / width;
            pixelWidthY = 1.0f / height;
            halfPixelWidthX = pixelWidthX * 0.5f;
            halfPixelWidthY = pixelWidthY * 0.5f;
            this.allowDuplicates = allowDuplicates;
        }

        public void Dispose()
        {
        }

        private int BorderWidthX
        {
            get
            {
                if( textureAddressingMode == TextureAddressing.BorderBlockRepeat_EdgeAddress ||
                    textureAddressingMode == TextureAddressing.Border_EdgeAddress )
                    return 4;

                return 0;
            }
        }

        private int BorderWidthY
        {
            get
            {
                if( textureAddressingMode == TextureAddressing.BorderBlockRepeat_EdgeAddress ||
                    textureAddressingMode == TextureAddressing.Border_EdgeAddress )
                    return 4;

                return 0;
            }
        }

        public bool AddTexture( string name, string group )
        {
            return AddTexture( name, group, -1, -1 );
        }

        public bool AddTexture( string name, string group, int x, int y )
        {
            if ( !allowDuplicates )
            {
                // A repeated name is reported as success without being added a second time.
                if ( addedNames.Contains( name )) return true;
            }
            
            using(FileInfoListPtr files = ResourceGroupManager.Singleton.FindResourceFileInfo( group, name ))
            {                
                if( files.Count > 1 ) throw new Exception( name + " not found" );
                // No matching file is treated as success, with nothing added.
                if( files.Count == 0 ) return true;
                
                FileInfo_NativePtr fileinfo = files[0];
                string realfilename = Path.Combine( fileinfo.archive.Name, fileinfo.filename );
                files.Dispose();                

                DdsFile dds = new DdsFile();
                DdsFile.MemDxt dxtData = dds.ReadFile( realfilename );

                // The first texture fixes the atlas format, and a later texture in another format
                // is refused with false. The format is recorded even if this texture then fails to
                // fit.
                if (string.IsNullOrEmpty(format))
                {
                    format = dxtData.format;
                }
                else if (format != dxtData.format)
                {
                    return false;
                }

                TexEntry tex = new TexEntry();
                tex.dxtData = dxtData;
                // A negative x or y means automatic placement.
                if (x < 0 || y < 0)
                {
                    tex.autoPos = true;
                }
                else
                {
                    tex.autoPos = false;
                    tex.posX = x;
                    tex.posY = y;
                }

                // Returning false leaves the list unchanged, so the caller can try another texture
                // or atlas.
                if( !DoesMatch( tex ) )
                {
                    return false;
                }

                if ( !allowDuplicates ) addedNames.Add( name );
                textures.Add(tex);

                return true;
            }
        }

        private bool DoesMatch( TexEntry tex )
        {
            // Entries with a fixed position are accepted without simulation.
            if (!tex.autoPos) return true;
            int emulatedPosX = 0; // is neither real posX nor posY, but conceptual place
            int emulatedPosY = 0;
            int emulatedMaxHeight = 0;
            // Replays the row layout for every entry already added. Each is placed after the
            // previous one and wraps to a new row when its width plus a border would pass the
            // atlas width. Example: width 256, no border and two entries of 128x64. After the loop
            // X is 256 and the row height is 64, so a new 64-wide texture wraps to Y 64 and fits
            // if its height is at most height minus 64.
            foreach( TexEntry texEntry in textures )
            {
                if( emulatedPosX + texEntry.dxtData.realWidth + this.BorderWidthX > width )
                {
                    emulatedPosX = 0;
                    emulatedPosY += emulatedMaxHeight;
                    emulatedPosY += BorderWidthY;
                    emulatedMaxHeight = 0;
                }

                if( emulatedPosY + texEntry.dxtData.realHeight > height ) return false;

                emulatedMaxHeight = texEntry.dxtData.realHeight > emulatedMaxHeight ? texEntry.dxtData.realHeight : emulatedMaxHeight;
                emulatedPosX += texEntry.dxtData.realWidth;
                emulatedPosX += BorderWidthX;
            }

            if( emulatedPosX + tex.dxtData.realWidth + this.BorderWidthX > width )
            {
                emulatedPosX = 0;
                emulatedPosY += emulatedMaxHeight;
                emulatedPosY += BorderWidthX;
                emulatedMaxHeight = 0;
            }

            // The new texture fits if it ends within the atlas on both axes at the simulated
            // position.
            if( emulatedPosX + tex.dxtData.realWidth > width || emulatedPosY + tex.dxtData.realHeight > height ) return false;

            // ok now we have currentPosX and currentPosY describing the most top-left available position
            return true;
        }

        public unsafe void CreateTexture( bool UNUSED_IN_TILEDTEXTUREBLIT )
        {
            // With no texture added, the atlas defaults to DXT5.
            if( string.IsNullOrEmpty( format ) ) format = "DXT5";
            
            int storageRequirements;
            if( format == "DXT1" )
            {
                storageRequirements = GetStorageRequirements( width, height, kDxt1 );
                blockByteSize = BLOCK_BYTESIZE_DXT1;
            }
            else
            {
                storageRequirements = GetStorageRequirements( width, height, kDxt5 );
                blockByteSize = BLOCK_BYTESIZE_DXT5;
            }

            lineByteSize = blockByteSize * allBlocksX;

            // The new buffer starts zeroed, so block regions that no texture covers stay zero
            // bytes.
            binData = new byte[ storageRequirements ];

            // posX and posY carry over between entries, so automatic entries after a
            // fixed-position entry continue to its right.
            int posX = 0, posY = 0;

            fixed( byte* destConst = binData )
            {
                int currentMaxBlockHeight = 0;

                foreach( TexEntry tex in textures )
                {
                    if (!tex.autoPos)
                    {
                        posX = tex.posX;
                        posY = tex.posY;
                    }

                    // Wraps when the texture plus its border would pass the right edge. Y moves
                    // down by the tallest texture of the finished row, plus a border except when
                    // leaving the top row.
                    if (posX + tex.dxtData.realWidth + BorderWidthX > width)
                    {
                        // a new line must be set
                        posX = 0;
                        
                        if (posY != 0)
                        {
                            posY += BorderWidthY;
                        }
                        posY += currentMaxBlockHeight;

                        currentMaxBlockHeight = 0;
                    }

                    // A texture that cannot fit here throws, whereas AddTexture returns false.
                    if (posY + tex.dxtData.realHeight + BorderWidthY > height)
                    {
                        throw new Exception("Textures do not match into the target");
                    }
                    
                    currentMaxBlockHeight = tex.dxtData.realHeight > currentMaxBlockHeight ? 
                        tex.dxtData.realHeight : currentMaxBlockHeight;

                    // WriteTextureDXT advances posX past the written texture.
                    WriteTextureDXT(ref posX, posY, tex.dxtData, destConst);

                }

            }

        }

        private byte[] GetDxt5Black()
        {
            return new byte[]{ 0,0,73,146,36,73,146,36,0,0,0,0,170,170,170,170 };
        }

        private unsafe void WriteTextureDXT( ref int posX, int posY, DdsFile.MemDxt tex, byte* destConst )
        {
            // Pixel sizes become block counts, so a 64x32 texture is 16 by 8 blocks.
            int numBlocksX = tex.realWidth / BLOCK_PIXELSIZE;
            int numBlocksY = tex.realHeight / BLOCK_PIXELSIZE;

            // For a 64x32 DXT5 texture each source block row is 16 × 16 = 256 bytes, copied into
            // the atlas at lineByteSize intervals.
            int srcLineByteSize = numBlocksX * blockByteSize;

            // Pixel positions are truncated to the containing block, so positions are expected to
            // be multiples of 4.
            byte* dest = destConst + GetAddressOf(posX, posY);
            
            fixed( byte* srcConst = tex.data )
            {
                byte* source = srcConst;
                
                // first write borders then image. So the image will overlap the borders at >= interpolation
                if ( WriteTextureBorders(ref posX, ref posY, srcConst, dest, numBlocksX, numBlocksY, srcLineByteSize, lineByteSize ) )
                {
                    // When WriteTextureBorders returns true it may have moved posX and posY
                    // through its ref parameters, so the destination is recomputed from them.
                    dest = destConst + GetAddressOf( posX, posY );
                }

                // Copies one block row per iteration. The source is tightly packed, while the
                // destination skips to the same column of the next atlas block row.
                for( int line = 0; line < numBlocksY; line++ )
                {
                    memcpy( dest, source, srcLineByteSize );

                    dest += lineByteSize;
                    source += srcLineByteSize;
                }

            }

            // The coordinates span imageWidth × imageHeight from the written position, while posX
            // advances by realWidth.
            AddTextureCoordinates( posX, posY, tex );
            posX += tex.realWidth;
        }

        private unsafe void GetEdgeBlockPointers( byte* pCenter, out byte* pOne, out byte* pTwo, out byte* pThree, out byte* pFour )
        {
            // Gives the blocks next to the centre block: one is above, two to the right, three
            // below and four to the left. Nothing checks bounds, so the centre must not lie on the
            // atlas edge on a side being read.
            pOne = pCenter - lineByteSize;
            pTwo = pCenter + blockByteSize;
            pThree = pCenter + lineByteSize;
            pFour = pCenter - blockByteSize;
        }

        private int GetAddressOf( int posX, int posY )
        {
            int blockPosX = posX / BLOCK_PIXELSIZE;
            int blockPosY = posY / BLOCK_PIXELSIZE;

            // Row-major block index times block size: posX 8 and posY 12 in a 64-block-wide DXT5
            // atlas give (64 × 3 + 2) × 16 = 3104.
            return ( allBlocksX * blockPosY + blockPosX ) * blockByteSize;
        }

        private void AddTextureCoordinates( int posX, int posY, DdsFile.MemDxt tex )
        {
            Vector2[] coordinates = new Vector2[2]; // topleft (upper) and bottomright (lower)

            // The first rectangle recorded for a name is kept; a later texture with the same name
            // gets none.
            if( textureCoordinates.ContainsKey( tex.name ) ) return;

            // Example: in a 256-wide atlas, posX 64 and imageWidth 32 give x from 0.25 to 0.375.
            coordinates[0].x = pixelWidthX * posX;
            coordinates[0].y = pixelWidthY * posY;
            posX += tex.imageWidth;
            posY += tex.imageHeight;
            coordinates[1].x = pixelWidthX * posX;
            coordinates[1].y = pixelWidthY * posY;

            // Moves each edge half a pixel inward, so 0.25 becomes 0.25 + 1/512 in a 256-wide
            // atlas.
            if (textureAddressingMode == TextureAddressing.NoBorder_CenterAddress)
            {
                coordinates[0].x += halfPixelWidthX;
                coordinates[0].y += halfPixelWidthY;
                coordinates[1].x -= halfPixelWidthX;
                coordinates[1].y -= halfPixelWidthY;
            }

            textureCoordinates.Add( tex.name, coordinates );
        }

        public Vector2[] GetTextureCoordinates( string texture )
        {
            Vector2[] coordinates;

            if( !textureCoordinates.TryGetValue( texture, out coordinates ) )
            {
                // Unknown names throw IndexOutOfRangeException rather than returning null.
                // Coordinates exist only after CreateTexture has written the texture.
                throw new IndexOutOfRangeException();
            }

            return coordinates;
        }

        /// <summary>
        /// The texture is created as DXT1 for a DXT1 atlas, otherwise as DXT5.
        /// </summary>
        public unsafe TexturePtr GetRuntimeTexture()
        {
            TexturePtr texture = null;
            // Builds the atlas on first use. Later calls reuse binData, so textures added
            // afterwards are not included.
            if( binData == null ) CreateTexture( false );
            
            try
            {
                // The texture takes the atlas name in the default resource group, with no mipmaps
                // and in the atlas's DXT format.
                texture = TextureManager.Singleton.CreateManual(
                    name,
                    ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME,
                    TextureType.TEX_TYPE_2D,
                    (uint)width,
                    (uint)height,
                    0,
                    format == "DXT1" ? PixelFormat.PF_DXT1 : PixelFormat.PF_DXT5,
                    (int)TextureUsage.TU_DEFAULT
                );
                // binData is pinned only for the blit, so the PixelBox pointer is valid just
                // inside this block.
                fixed( byte* binDataAsPtrPtr = binData )
                {
                    PixelBox pixelBox = new PixelBox( (uint)width, (uint)height, 1, format == "DXT1" ? PixelFormat.PF_DXT1 : PixelFormat.PF_DXT5 );
                    pixelBox.data = new IntPtr(binDataAsPtrPtr);
                        
                    using( HardwarePixelBufferSharedPtr texBuffer = texture.GetBuffer() )
                    {
                        // blit the pixel data
                        texBuffer.BlitFromMemory( pixelBox );
                    }
                }
            }
            catch( System.Runtime.InteropServices.SEHException )
            {
                // An SEHException that Ogre reports as its own exception is absorbed, and the
                // method returns whatever texture was created, or null. Any other SEHException is
                // rethrown.
                if( OgreException.IsThrown )
                {
                    string description = OgreException.LastException.FullDescription;
                }
                else throw;
            }

            return texture;
        }

        private string UniqueId()
        {
            string str = "TiledTexture::";
            // Post-increment, so the first call gives TiledTexture::0 and the next gives
            // TiledTexture::1.
            int siv = id++;
            string result = str + siv.ToString();

            return result;
        }

        public void TestShow( SceneManager scene )
        {
            #region test

            // Shows the atlas on a 100x100 plane facing -Z at distance 1, under a new child of the
            // root node, with alpha blending. Each call uses three new unique names.
            using( TexturePtr runtimeTexture = GetRuntimeTexture() )
            {
                using( ResourcePtr resMatPtr = MaterialManager.Singleton.Create(UniqueId(), ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME ) )
                {
                    using( MaterialPtr matCtrlTile = (MaterialPtr)resMatPtr )
                    {
                        matCtrlTile.GetTechnique(0).GetPass(0).CreateTextureUnitState( runtimeTexture.Name );
                        matCtrlTile.GetTechnique(0).GetPass(0).SetSceneBlending( SceneBlendType.SBT_TRANSPARENT_ALPHA );

                        string planeName = UniqueId() + ".mesh";
                        using( MeshPtr resPlanePtr = MeshManager.Singleton.CreatePlane( planeName, 
                            ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME, new Plane( -Vector3.UNIT_Z, 1 ), 100, 100 ) )
                        {
                            Entity entityPostPerf = scene.CreateEntity( UniqueId(), planeName );
                            entityPostPerf.SetMaterial( matCtrlTile );
                            SceneNode nodePostPerf = scene.RootSceneNode.CreateChildSceneNode();
                            nodePostPerf.AttachObject( entityPostPerf );
                        }
                    }
                }
            }

            #endregion
        }

        public unsafe void SaveToDisk( string filename )
        {
            // binData must exist, so CreateTexture or GetRuntimeTexture has to run first.
            fixed( byte* dataAsPtr = binData )
            {
                SaveDDS( dataAsPtr, filename );
            }
        }

        private unsafe void SaveDDS( byte* data, string filename )
        {
            // The header and byte count follow the atlas format: DXT1 for a DXT1 atlas, otherwise
            // DXT5.
            int dataSize = GetStorageRequirements( width, height, format == "DXT1" ? kDxt1 : kDxt5 );

            // BinaryWriter writes each int as four little-endian bytes, which is how DDS header
            // fields are stored.
            BinaryWriter writer = new BinaryWriter( File.Open( filename, FileMode.Create, FileAccess.Write ), Encoding.ASCII );

            writer.Write( Encoding.ASCII.GetBytes( "DDS " ) );

            // The 124-byte header follows the magic: size, flags, height, width, linear size of
            // the top image and depth, then a mipmap count of 1.
            writer.Write( 124 );
            writer.Write( DdsFile.DDSD_WIDTH | DdsFile.DDSD_HEIGHT | DdsFile.DDSD_CAPS | DdsFile.DDSD_PIXELFORMAT | DdsFile.DDSD_LINEARSIZE );

            writer.Write( height );
            writer.Write( width );

            writer.Write( dataSize );
            writer.Write( 0 );

            writer.Write( 1 );
            // Eleven reserved fields complete the header before the 32-byte pixel format.
            for( int i = 0; i < 11; ++i ) writer.Write( 0 );

            writer.Write( 32 ); // size
            writer.Write( 4 );  // flags: fourcc
            writer.Write( Encoding.ASCII.GetBytes( format == "DXT1" ? "DXT1" : "DXT5" ) ); // FOURCC
            writer.Write( 0 ); // rgb bit count

            writer.Write( 0 );   // red mask
            writer.Write( 0 ); // green mask
            writer.Write( 0 );  // blue mask
            writer.Write( 0 ); // alpha mask

            writer.Write( DdsFile.DDSCAPS_TEXTURE );
            writer.Write( 0 ); // caps2

            writer.Write( 0 ); // unused
            writer.Write( 0 ); // unused
            writer.Write( 0 ); // unused

            // Writes the block data byte by byte; for a 256x256 DXT5 atlas that is 65536 bytes
            // after the 128 bytes of magic and header.
            for( int i = 0; i < dataSize; i++ )
            {
                writer.Write( data[ i ] );
            }

            writer.Close();
        }

        private int GetStorageRequirements( int width, int height, int flags )
        {
            // get the amount of storage required for a single image

            int storageRequirements = GetStorageRequirementsSingle( width, height, flags );

            // we're done
            return storageRequirements;
        }

        private int GetStorageRequirementsSingle( int width, int height, int flags )
        {
            // Partial blocks round up, so a 5x5 image needs 2 × 2 blocks, or 32 bytes in DXT1. A
            // 256x128 DXT1 image needs 64 × 32 × 8 = 16384 bytes.
            int numBlocks = ( ( width + 3 ) / 4 ) * ( ( height + 3 ) / 4 );

            int blockSize = ( flags & kDxt1 ) != 0 ? 8 : 16;

            int size = numBlocks * blockSize;
            return size;
        }

    }
}
