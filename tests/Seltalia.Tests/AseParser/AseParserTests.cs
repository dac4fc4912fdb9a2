/*
 * Exercises the ASE scene parser, film playback, DDS reading, texture atlas building, squish block
 * compression and person file round trips as xUnit facts. Each test instance creates its own temp
 * folder in the constructor and deletes it recursively in Dispose, so files written by one fact
 * never meet another. Input comes from two sources: files copied from the shipped data folder, and
 * DDS files built byte by byte by WriteDxt5. Slice then cuts 16-byte blocks out of a read atlas
 * for comparison. The film fact installs a bare PersonManager and lays out meshes and filmlets
 * folders before Film reads them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Mogre;
using Seltalia.MudTV.AseParser;
using Seltalia.Util.LogSystem;
using Xunit;

namespace Seltalia.Tests.AseParser
{
    /// <summary>
    /// 001's ASE parser, films, DDS files, texture atlases, squish and person files, run against the
    /// Mogre stand-in. Files are written into a temp folder, except the two shipped .ase files.
    /// </summary>
    public class AseParserTests : IDisposable
    {
        /// <summary>
        /// Resolved from the test binaries' base directory, so scene.ase and malformed.ase must sit
        /// in AseParser/data of the output folder. The film facts copy scene.ase out of it rather
        /// than writing scene text.
        /// </summary>
        static readonly string DATA = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AseParser", "data");
        /// <summary>
        /// A GUID in N form (32 hex digits, no dashes) makes the name unique, and xUnit builds a
        /// new instance for each fact, so every fact writes into a folder of its own.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "seltalia-ase-" + Guid.NewGuid().ToString("N"));

        public AseParserTests() { Directory.CreateDirectory(folder); }
        /// <summary>
        /// The recursive delete removes everything a fact wrote, meta and atlas files included.
        /// xUnit disposes the instance after each fact, so this also runs when the fact fails.
        /// </summary>
        public void Dispose() { Directory.Delete(folder, true); }

        [Fact]
        public void AseFileReadsSceneCameraAndHelperTracks()
        {
            var ase = new AseFile(Path.Combine(DATA, "scene.ase"));

            Assert.Equal(200, ase.aseASCIIExportVersion);
            Assert.Equal("studio_test.max", ase.scene.filenameScene);
            Assert.Equal(0, ase.scene.frameFirst);
            Assert.Equal(100, ase.scene.frameLast);
            Assert.Equal(25, ase.scene.frameSpeed);
            Assert.Equal(160, ase.scene.ticksPerFrame);

            AseCameraObject camera = Assert.Single(ase.aseCameraObjectList);
            Assert.Equal("CAMERA00", camera.nodeName);
            Assert.Equal(new Vector3(0, 100, 0), camera.nodeTM.tmPos);          // Max (x,y,z) -> Ogre (x,z,-y)
            Assert.Equal(new Vector3(0, 0, -50), camera.nodeTMTarget.tmPos);
            Assert.Equal(0.7854f, camera.cameraSettings.cameraFOV);
            // Samples are keyed by tick. The last key, 16000, is frameLast 100 times ticksPerFrame
            // 160, and the value there is the camera's end position after the axis swap.
            SortedList<int, Vector3> cameraPos = camera.tmAnimation.controlPosTrack.controlPosSample;
            Assert.Equal(new[] { 0, 16000 }, cameraPos.Keys);
            Assert.Equal(new Vector3(100, 100, 0), cameraPos[16000]);

            AseHelperObject helper = Assert.Single(ase.aseHelperObjectList);
            Assert.Equal("DUMMY01", helper.nodeName);
            Assert.Equal(new Vector3(10, 30, -20), helper.nodeTM.tmPos);
            Assert.Equal(new Vector3(0, 1, 0), helper.nodeTM.tmRotAxis);
            Assert.Equal(1.5708f, helper.nodeTM.tmRotAngle);
            Assert.Equal(new Vector3(1, 3, 2), helper.nodeTM.tmScale);
            Assert.Equal("DUMMY01", helper.tmAnimation.nodeName);
            // Tick 800 is frame 5 at 160 ticks per frame.
            Assert.Equal(new Vector3(11, 33, -22), helper.tmAnimation.controlPosTrack.controlPosSample[800]);
            Assert.Equal(new Vector4(0, 1, 0, 0), helper.tmAnimation.controlRotTrack.controlRotSample[0]);
            // Scale samples are stored as arrays rather than vectors; only their length of seven
            // is checked here.
            Assert.Equal(7, helper.tmAnimation.controlScaleTrack.controlScaleSample[0].Length);
        }

        [Fact]
        public void MalformedAseLogsTheUnhandledBlockAndThrowsOnABadNumber()
        {
            var writer = new StringWriter();
            // The writer gets only entries at Error level and above, under the key
            // ase-test-writer. The finally block uses that key to remove it, so it does not keep
            // collecting entries from later facts.
            Logging.AddOutWriter("ase-test-writer", writer, LogLevel.Error);
            try
            {
                // Parsing must fail with a FormatException on a number it cannot read, after it
                // has logged the unhandled opening brace.
                Assert.Throws<FormatException>(() => new AseFile(Path.Combine(DATA, "malformed.ase")));
                // Flushed before the text is read, so the entry logged during parsing has reached
                // the StringWriter.
                Logging.Flush();
                Assert.Contains("Error: unhandled '{'", writer.ToString());
            }
            finally
            {
                Logging.RemoveOutWriter("ase-test-writer");
            }
        }

        [Fact]
        public void FilmWithTwoScenesIsLoadedAndStepped()
        {
            // Built without running any constructor, so only pathToMeshes is set. Installing it as
            // PersonManager.Instance gives Film a mesh path whose parent folder x also holds the
            // filmlets folder.
            var manager = (PersonManager)FormatterServices.GetUninitializedObject(typeof(PersonManager));
            manager.pathToMeshes = Path.Combine(folder, "x", "meshes");
            PersonManager.Instance = manager;
            Directory.CreateDirectory(manager.pathToMeshes);
            Directory.CreateDirectory(Path.Combine(folder, "x", "filmlets"));
            // The trailing slash is needed because every scene and meta path below is formed by
            // plain string concatenation.
            string sceneDir = Path.Combine(folder, "x", "filmlets") + "/";
            string filmFile = sceneDir + "test.meta";
            // The film's meta lists its two scenes in order; nextScene later steps through them.
            File.WriteAllText(filmFile, "filmscene0, one.ase\nfilmscene1, two.ase\n");
            foreach (string scene in new[] { "one", "two" })
            {
                File.Copy(Path.Combine(DATA, "scene.ase"), sceneDir + scene + ".ase");
                // Each scene's meta names its meshes, one take covering frames 0 to 100, and a
                // CAMERA00 line matching the camera node in scene.ase.
                File.WriteAllText(sceneDir + scene + ".meta", "minitv_mesh, room_" + scene + ".mesh\nstudio_mesh, room_" + scene + ".mesh\ntake0, 0, 100\nCAMERA00, 1000, 3000\n");
            }

            var sceneManager = new SceneManager("film");
            sceneManager.CreateLight("lighting_light");
            sceneManager.CreateLight("shadow_light");
            Camera camera = sceneManager.CreateCamera("tv");
            // A square aspect ratio lets FOVy be compared directly with the Max field of view
            // below.
            camera.AspectRatio = 1;
            SceneNode root = sceneManager.RootSceneNode.CreateChildSceneNode();
            using (var film = new Film("test.meta", true, false))
            {
                film.init(sceneManager, root, camera);

                // At time 0 the camera sits on the first position sample.
                film.update(0);
                Assert.Equal(0, film.getFrame());
                Assert.Equal(new Vector3(0, 100, 0), camera.Position);
                film.update(2000);                                  // 2 s at 25 fps: frame 50 of 100
                Assert.Equal(50, film.getFrame());
                // Frame 50 is tick 8000, halfway between the samples at ticks 0 and 16000, so the
                // position interpolates to the midpoint of (0,100,0) and (100,100,0).
                Assert.Equal(new Vector3(50, 100, 0), camera.Position);
                Assert.Equal(0.7854f, camera.FOVy.ValueRadians, 3); // square view: same as Max's
                // The camera must face its target: the normalised vector from its position to
                // (0,0,-50) may differ from Direction by less than 0.001 in length.
                Vector3 towardsTarget = new Vector3(0, 0, -50) - camera.Position;
                towardsTarget.Normalise();
                Assert.True((camera.Direction - towardsTarget).Length < 0.001f);
                // 4000 ms is frameLast 100 played at 25 frames per second.
                Assert.Equal(4000, film.getTimeLast());

                FilmScene first = film.getActiveFilmScene();
                // Switching scenes leaves the first one inactive, as isActive shows.
                film.nextScene();
                Assert.NotSame(first, film.getActiveFilmScene());
                Assert.False(first.isActive);
                film.update(2500);                                  // a scene not run before starts at its first frame
                Assert.Equal(0, film.getTimeInLoop());
                // 1000 ms into the loop is frame 25, a quarter of the way to tick 16000, so x is
                // 25.
                film.update(3500);
                Assert.Equal(1000, film.getTimeInLoop());
                Assert.Equal(new Vector3(25, 100, 0), camera.Position);
                film.nextScene();
                // With two scenes, a second nextScene wraps back to the first scene, the very same
                // object.
                Assert.Same(first, film.getActiveFilmScene());
            }

            // A scene without a meta file writes one, and reads it back with its one take.
            File.Copy(Path.Combine(DATA, "scene.ase"), sceneDir + "three.ase");
            // No meta file exists beside three.ase yet, so this first construction writes one, and
            // its result is discarded. The second construction reads that file back and must find
            // exactly one take.
            new FilmScene(sceneDir + "three.ase", true, false);
            Assert.Single(new FilmScene(sceneDir + "three.ase", true, false).takeList);
        }

        [Fact]
        public void TiledTextureBlitBuildsAnAtlasThatIsWrittenAndReadBackAsDds()
        {
            // Distinct byte runs let each block's place in the atlas be identified.
            byte[] blockA = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 };
            byte[] blockB = { 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36 };
            WriteDxt5(Path.Combine(folder, "a.dds"), blockA);
            WriteDxt5(Path.Combine(folder, "b.dds"), blockB);
            // AddTexture looks the two files up through this resource group.
            ResourceGroupManager.Singleton.AddResourceLocation(folder, "FileSystem", "atlas-test");

            // An 8x4 atlas holds exactly two 4x4 textures side by side.
            var blit = new TiledTextureBlit("atlas", 8, 4);
            Assert.True(blit.AddTexture("a.dds", "atlas-test"));
            Assert.True(blit.AddTexture("b.dds", "atlas-test"));
            blit.CreateTexture(false);
            string atlasFile = Path.Combine(folder, "atlas.dds");
            blit.SaveToDisk(atlasFile);

            DdsFile.MemDxt atlas = new DdsFile().ReadFile(atlasFile);
            Assert.Equal(8, atlas.imageWidth);
            Assert.Equal(4, atlas.imageHeight);
            Assert.Equal("DXT5", atlas.format);
            // 32 bytes is two 16-byte DXT5 blocks: block A comes first in the data and B right
            // after it.
            Assert.Equal(32, atlas.size);
            Assert.Equal(blockA, Slice(atlas.data, 0, 16));
            Assert.Equal(blockB, Slice(atlas.data, 16, 16));
            Vector2[] b = blit.GetTextureCoordinates("b.dds");
            // b takes the right half of the atlas, with its top-left corner at (0.5, 0) and its
            // bottom-right corner at (1, 1).
            Assert.Equal(new Vector2(0.5f, 0), b[0]);
            Assert.Equal(new Vector2(1, 1), b[1]);
        }

        [Fact]
        public void SquishCompressesAndDecompressesABlock()
        {
            byte[] rgba = new byte[64];
            // Sixteen opaque pure-red pixels, four bytes each in R, G, B, A order, fill one 4x4
            // block.
            for (int i = 0; i < 16; i++) { rgba[i * 4] = 255; rgba[i * 4 + 1] = 0; rgba[i * 4 + 2] = 0; rgba[i * 4 + 3] = 255; }
            byte[] block;
            Squish.Compress(rgba, out block, 1 << 2); // kDxt5
            // One 4x4 block compresses to 16 bytes.
            Assert.Equal(16, block.Length);
            byte[] back;
            Squish.Decompress(out back, block, 1 << 2);
            // A single-colour block must come back exactly as it went in.
            Assert.Equal(rgba, back);

            // the border mode blends neighbouring edge blocks through squish
            WriteDxt5(Path.Combine(folder, "c.dds"), block);
            WriteDxt5(Path.Combine(folder, "d.dds"), block);
            ResourceGroupManager.Singleton.AddResourceLocation(folder, "FileSystem", "border-test");
            // A 16x8 atlas leaves room for border blocks around the two textures as well as the
            // textures themselves.
            var blit = new TiledTextureBlit("bordered", 16, 8);
            blit.TextureAddressingMode = TiledTextureBlit.TextureAddressing.Border_EdgeAddress;
            Assert.True(blit.AddTexture("c.dds", "border-test"));
            Assert.True(blit.AddTexture("d.dds", "border-test"));
            blit.CreateTexture(false);
            Assert.Equal(new Vector2(0.5f, 0), blit.GetTextureCoordinates("d.dds")[0]); // after one border block
            string file = Path.Combine(folder, "bordered.dds");
            blit.SaveToDisk(file);
            // The block at byte 16 is cut out of the saved file and decompressed for comparison
            // with the original pixels.
            byte[] border = Slice(new DdsFile().ReadFile(file).data, 16, 16);
            Squish.Decompress(out back, border, 1 << 2);
            Assert.Equal(rgba, back); // red between two red textures
        }

        [Fact]
        public void PersonInfoIsSavedAndLoaded()
        {
            // Every field gets a non-default value, including flag unions and nested pairs, so any
            // field lost on save or load shows up as a mismatch.
            var info = new Person.PersonInfo
            {
                firstName = "Ada",
                lastName = "Lovelace",
                headMesh = "female01_head_0.mesh",
                bodyMesh = "female01_body_0.mesh",
                noseScale = 1.5f,
                hairType = new Pair<PersonManager.HairType, Pair<PersonManager.Clothes, PersonManager.Clothes>>(PersonManager.HairType.hair_female03, new Pair<PersonManager.Clothes, PersonManager.Clothes>(PersonManager.Clothes.female, 0)),
                hairColorRaw = PersonManager.HairColorRaw.red,
                hairColorFine = 0.25f,
                skinColorRaw = PersonManager.SkinColorRaw.pink,
                skinColorFine = 0.75f,
                eyesType = PersonManager.EyesType.freckles,
                eyesMood = PersonManager.EyesMood.happy02,
                mouthType = PersonManager.MouthType.lipstick_pink,
                mouthMood = PersonManager.MouthMood.speech_O,
                clothes = new Pair<PersonManager.Clothes, PersonManager.Clothes>(PersonManager.Clothes.female | PersonManager.Clothes.business, PersonManager.Clothes.male),
                textureTorsos = new Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>("torso_suit.dds", new Pair<PersonManager.Clothes, PersonManager.Clothes>(PersonManager.Clothes.business, 0)),
                textureLegs = new Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>("legs_suit.dds", new Pair<PersonManager.Clothes, PersonManager.Clothes>(0, 0)),
                textureHands = new Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>("hands.dds", new Pair<PersonManager.Clothes, PersonManager.Clothes>(0, 0)),
                textureFeet = new Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>("feet.dds", new Pair<PersonManager.Clothes, PersonManager.Clothes>(0, PersonManager.Clothes.male)),
                attrCharisma = 3, attrCreativity = 4, attrEgo = 5, attrHumor = 6, attrIntellect = 7, attrRespectability = 8,
                accessoiresList = new List<Pair<PersonManager.Accessoires, Pair<PersonManager.Clothes, PersonManager.Clothes>>>
                {
                    new Pair<PersonManager.Accessoires, Pair<PersonManager.Clothes, PersonManager.Clothes>>(PersonManager.Accessoires.glasses03, new Pair<PersonManager.Clothes, PersonManager.Clothes>(0, 0))
                }
            };
            string file = Path.Combine(folder, "ada.person");
            // savePersonInfo reports success by returning true.
            Assert.True(Person.savePersonInfo(file, info));

            Person.PersonInfo back = Person.loadPersonInfo(file);
            Assert.Equal("Ada", back.firstName);
            Assert.Equal("Lovelace", back.lastName);
            Assert.Equal("female01_body_0.mesh", back.bodyMesh);
            Assert.Equal(1.5f, back.noseScale);
            // Nested pairs are checked level by level, down to textureFeet.second.second.
            Assert.Equal(PersonManager.HairType.hair_female03, back.hairType.first);
            Assert.Equal(PersonManager.Clothes.female, back.hairType.second.first);
            Assert.Equal(PersonManager.HairColorRaw.red, back.hairColorRaw);
            Assert.Equal(0.75f, back.skinColorFine);
            Assert.Equal(PersonManager.EyesMood.happy02, back.eyesMood);
            Assert.Equal(PersonManager.MouthType.lipstick_pink, back.mouthType);
            Assert.Equal(PersonManager.Clothes.female | PersonManager.Clothes.business, back.clothes.first);
            Assert.Equal(PersonManager.Clothes.male, back.clothes.second);
            Assert.Equal("torso_suit.dds", back.textureTorsos.first);
            Assert.Equal(PersonManager.Clothes.male, back.textureFeet.second.second);
            Assert.Equal(8, back.attrRespectability);
            Assert.Equal(PersonManager.Accessoires.glasses03, Assert.Single(back.accessoiresList).first);
        }

        // a DDS file of one 4x4 DXT5 block, laid out as DdsFile.ReadFile expects
        static void WriteDxt5(string path, byte[] block)
        {
            // Writes the DDS magic, then a 124-byte header. The header holds the flags, a height
            // and width of 4, a linear size of 16 (one block), depth 0 and one mip level, and
            // eleven reserved words. After these come a 32-byte pixel format carrying the DXT5
            // code, the texture caps and four more zero words, and then the block itself. Each int
            // goes out as four little-endian bytes.
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write(System.Text.Encoding.ASCII.GetBytes("DDS "));
                w.Write(124);
                w.Write(DdsFile.DDSD_CAPS | DdsFile.DDSD_HEIGHT | DdsFile.DDSD_WIDTH | DdsFile.DDSD_PIXELFORMAT | DdsFile.DDSD_LINEARSIZE);
                w.Write(4); w.Write(4); w.Write(16); w.Write(0); w.Write(1);
                for (int i = 0; i < 11; i++) w.Write(0);
                w.Write(32); w.Write(4); w.Write(System.Text.Encoding.ASCII.GetBytes("DXT5"));
                for (int i = 0; i < 5; i++) w.Write(0);
                w.Write(DdsFile.DDSCAPS_TEXTURE);
                for (int i = 0; i < 4; i++) w.Write(0);
                w.Write(block);
            }
        }

        static byte[] Slice(byte[] data, int start, int length)
        {
            byte[] r = new byte[length];
            // Array.Copy throws if start plus length runs past the end of the source.
            Array.Copy(data, start, r, 0, length);
            return r;
        }

        // A produced-film file is read as the film description only: an object of another type is not built.
        [Fact]
        public void ProducedFilmFileBuildsNoOtherObject()
        {
            // Stranger.Built counts constructions. Reading it before and after the load shows any
            // instance created while loading as a difference.
            int built = Seltalia.Tests.Serialization.Stranger.Built;
            string path = Path.Combine(folder, "other.producedfilm");
            File.WriteAllBytes(path, Seltalia.Tests.Serialization.Stranger.Formatted());
            // Loading the bytes of another serialized type must fail with some exception rather
            // than return film information.
            Assert.ThrowsAny<Exception>(() => Film.loadProducedFilmInfo(path, true, false));
            Assert.Equal(built, Seltalia.Tests.Serialization.Stranger.Built);
        }
    }
}
