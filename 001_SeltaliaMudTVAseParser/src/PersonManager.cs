/*
 * Builds a catalog of the options for assembling a character's look: body-part textures, meshes,
 * hair, face types, accessories, and hair and skin colour ramps. Most entries carry a pair of
 * Clothes masks, first the required flags and second the notAllowed flags, read from .meta text
 * files as the constructor loads everything. The filtering getters keep an entry only when neither
 * mask clashes with a requested pair, and the random pickers choose among what the filters leave.
 * The static converters turn names into enum values by reflection, and saveMeta writes a mask pair
 * back to the .meta path that loadMeta recorded.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Seltalia.Util.LogSystem;
using Seltalia.Util;
using System.IO;
using Seltalia.Util.Text;
using Mogre;

namespace Seltalia.MudTV.AseParser
{
    /// <summary>
    /// Whoever constructs it last is the one the static Instance points at. Every list is filled in
    /// the constructor and later only read, or replaced per entry by saveMeta.
    /// </summary>
    public class PersonManager
    {
        #region nested types

        /// <summary>
        /// 64-bit flag set, so show_talk can take the top bit, 0x8000000000000000. Masks combine
        /// members with OR, for example male | worker gives 0x28. Every member is a single nonzero
        /// bit, so the checks of the form (mask &amp; flag) == flag simply test whether that bit is
        /// set.
        /// </summary>
        [Flags]
        public enum Clothes : ulong
        {
            standard = 1,
            unknown = 2,
            selectable = 4,
            male = 8,
            female = 0x10,
            worker = 0x20,
            business = 0x10000,
            leger = 0x20000,
            normal = 0x40000,
            tights = 0x80000,
            tigths_net = 0x100000,
            overall = 0x200000,
            masseur = 0x10000000,
            show_host = 0x100000000,
            mr_t = 0x1000000000,
            chuck_norris = 0x2000000000,
            merilyn_monroe = 0x4000000000,
            movie_action = 0x10000000000,
            movie_comedy = 0x20000000000,
            movie_country = 0x40000000000,
            movie_crime = 0x80000000000,
            movie_documentary = 0x100000000000,
            movie_drama = 0x200000000000,
            movie_erotica = 0x400000000000,
            movie_scifi = 0x800000000000,
            series_action = 0x1000000000000,
            series_comedy = 0x2000000000000,
            series_crime = 0x4000000000000,
            series_documentary = 0x8000000000000,
            series_docusoap = 0x10000000000000,
            series_drama = 0x20000000000000,
            series_erotica = 0x40000000000000,
            series_scifi = 0x80000000000000,
            show_casting = 0x100000000000000,
            show_comedy = 0x200000000000000,
            show_cooking = 0x400000000000000,
            show_culture = 0x800000000000000,
            show_game = 0x1000000000000000,
            show_music = 0x2000000000000000,
            show_quiz = 0x4000000000000000,
            show_talk = 0x8000000000000000,
        }

        public enum ClothesBFlag: byte
        {
          notAllowed,
          required
        }

        /// <summary>
        /// Member order matters: randomHairColorRaw casts 0 to 2 straight to black, blonde or
        /// brown, and the hair ramp images are loaded per member.
        /// </summary>
        public enum HairColorRaw
        {
            black,
            blonde,
            brown,
            red
        };

        /// <summary>
        /// Member order matters: randomSkinColorRaw casts a random 0 to 2 to this type, which gives
        /// brown, pink or red.
        /// </summary>
        public enum SkinColorRaw
        {
            brown,
            pink,
            red,
            yellow
        };

        /// <summary>
        /// Each member's name is also the base name of a hair .meta file and of its hair textures.
        /// hairTypeList holds one entry per member, in declaration order.
        /// </summary>
        public enum HairType
        {
                hair_male01,
                hair_male02,
                hair_male03,
                hair_male04,
                hair_male05,
                hair_male06,
                hair_male07,
                hair_male08,
                hair_male09,
                hair_male10,
                hair_female01,
                hair_female02,
                hair_female03,
                hair_female04,
                hair_female05,
                hair_female06,
                hair_female07,
                hair_female08,
                hair_female09,
                hair_female10,
                hat_chuck_norris,
                hair_Mr_T,
                hair_Raab,
                hair_Ricci,
                hair_marilyn_monroe,
                hair_Uma,
                hat_baret01,
                hat_baret02,
                hat_baret03,
                hat_basecap01,
                hat_basecap02,
                hat_basecap03,
                hat_bobblecap01,
                hat_bobblecap02,
                hat_bobblecap03,
                hat_cap01,
                hat_cap02,
                hat_cook01,
                hat_cowboy01,
                hat_cowboy02,
                hat_folklore,
                hat_headband01,
                hat_headband02,
                hat_headband03,
                hat_helmet01,
                hat_melon01,
                hat_melon02,
                hat_police01,
                hair_ace_ventura,
                hair_amy,
                hair_dita,
                hair_lara,
                hair_leeloo,
                hair_nicholson,
                hair_spock,
                hair_will_smith,
                hair_brad_pitt,
                hair_hasselhoff,
                hair_xena,
                hat_Agent
        };

        public enum EyesType
        {
            normal,
            angular,
            block,
            chuck_norris,
            line,
            eyeshadow_blue,
            eyeshadow_brown,
            eyeshadow_green,
            eyeshadow_pink,
            hairy,
            freckles,
            wrinkles
        };

        public enum MouthType
        {
            normal,
            lipstick_red,
            marilyn_monroe,
            beard_chin,
            beard_full_beard,
            beard_henriquatre,
            beard_moust_chin,
            beard_moustache,
            chuck_norris,
            Mr_T,
            pickel,
            piercing,
            raab,
            wrinkles,
            lipstick_bright_red,
            lipstick_bright_red_fleck,
            lipstick_brown,
            lipstick_brown_fleck,
            lipstick_dark_red,
            lipstick_dark_red_fleck,
            lipstick_pink,
            lipstick_pink_fleck
        };

        /// <summary>
        /// angry01, with value 0, is what stringToEyesMood returns for an empty name or one
        /// starting with #.
        /// </summary>
        public enum EyesMood
        {
            angry01,
            angry02,
            angry03,
            blink01,
            evil_grin01,
            happy01,
            happy02,
            happy03,
            innocent01,
            neutral01,
            painful01,
            sad01,
            sad02,
            surprised01,
            surprised02
        };

        /// <summary>
        /// angry01, with value 0, is what stringToMouthMood returns for an empty name or one
        /// starting with #.
        /// </summary>
        public enum MouthMood
        {
            angry01,
            angry02,
            angry03,
            evil_grin01,
            happy01,
            happy02,
            happy03,
            innocent01,
            neutral01,
            painful01,
            sad01,
            sad02,
            surprised01,
            surprised02,
            speech_A,
            speech_E,
            speech_O
        };

        /// <summary>
        /// Each member's name is the base name of a .meta file under characters/accessoires. The
        /// seven members give accessoiresList its seven entries, a count that randomAccessoires
        /// relies on.
        /// </summary>
        public enum Accessoires
        {
            glasses01,
            glasses02,
            glasses03,
            glasses04,
            glasses05,
            glasses06,
            glasses_will_smith
        };


        #endregion nested types

        /// <summary>
        /// Root folders, joined with fixed subpaths such as /characters/hair/. textureExtension is
        /// appended straight to built names and also serves as the file-search suffix.
        /// </summary>
        public string pathToMeshes;
        public string pathToTextures;
        /// <summary>
        /// Name of the quality subfolder under each body-part texture folder, for example
        /// Male/Torsos/&lt;quality&gt;.
        /// </summary>
        private string textureQuality;
        public string textureExtension;

        public static PersonManager Instance;

        /// <summary>
        /// Texture file name (no directory) paired with its required and notAllowed masks. Male and
        /// female files share one list and are told apart only by their masks.
        /// </summary>
        private List<Pair<string, Pair<Clothes, Clothes>>> torsosList =
            new List<Pair<string, Pair<Clothes, Clothes>>>();
        private List<Pair<string, Pair<Clothes, Clothes>>> legsList =
            new List<Pair<string, Pair<Clothes, Clothes>>>();
        private List<Pair<string, Pair<Clothes, Clothes>>> handsList =
            new List<Pair<string, Pair<Clothes, Clothes>>>();
        private List<Pair<string, Pair<Clothes, Clothes>>> feetList =
            new List<Pair<string, Pair<Clothes, Clothes>>>();
        public List<EyesMood> eyesMoodList =
            new List<EyesMood>();
        public List<MouthMood> mouthMoodList =
            new List<MouthMood>();
        public List<EyesType> maleEyesTypeList =
            new List<EyesType>();
        public List<MouthType> maleMouthTypeList =
            new List<MouthType>();
        public List<MouthType> femaleMouthTypeList =
            new List<MouthType>();
        public List<EyesType> femaleEyesTypeList =
            new List<EyesType>();
        public List<Pair<HairType, Pair<Clothes, Clothes>>> hairTypeList =
            new List<Pair<HairType, Pair<Clothes, Clothes>>>();
        /// <summary>
        /// One ramp image per colour, keyed by enum value. getHairColorMain and getSkinColor read a
        /// pixel of the first row from these.
        /// </summary>
        private SortedList<HairColorRaw, Image> hairSliderList =
            new SortedList<HairColorRaw, Image>();
        private SortedList<HairColorRaw, Image> hairThumbnailList =
            new SortedList<HairColorRaw, Image>();
        private SortedList<SkinColorRaw, Image> skinSliderList =
            new SortedList<SkinColorRaw, Image>();
        private SortedList<SkinColorRaw, Image> skinThumbnailList =
            new SortedList<SkinColorRaw, Image>();
        public List<Pair<Accessoires, Pair<Clothes, Clothes>>> accessoiresList =
            new List<Pair<Accessoires, Pair<Clothes, Clothes>>>();

        /// <summary>
        /// Parallel arrays, built by reflection in the constructor: clothesNames[i] is the member
        /// name of the flag clothesValues[i]. saveMeta walks both to write one line per set flag.
        /// </summary>
        public string[] clothesNames;
        public Clothes[] clothesValues;

        /// <summary>
        /// Mesh file names, sorted, filled by populateMeshList. The random mesh pickers index into
        /// these.
        /// </summary>
        public List<string> meshMaleHairList = new List<string>();
        public List<string> meshMaleHeadList = new List<string>();
        public List<string> meshMaleBodyList = new List<string>();
        public List<string> meshFemaleHairList = new List<string>();
        public List<string> meshFemaleHeadList = new List<string>();
        public List<string> meshFemaleBodyList = new List<string>();

        /// <summary>
        /// Maps a .meta file name without directory, such as torso01.meta, to the full path it was
        /// loaded from. loadMeta adds entries, skipping default.meta, and saveMeta looks the full
        /// path up again to rewrite the file.
        /// </summary>
        internal SortedList<string, string> metaFilenameList =
            new SortedList<string, string>();

        /// <summary>
        /// Used by the clothes-based and colour pickers. The head, body, eye and mouth pickers call
        /// Seltalia.Util.Random instead.
        /// </summary>
        private System.Random random = new System.Random();

        private const float MIN_NOSE_SCALE = 1f;
        private const float MAX_NOSE_SCALE = 2f;
        /// <summary>
        /// Threshold for randomSkinColorRaw. A draw from 0 to 100 counts as bright when it is at
        /// most 0.8 * 100 = 80.
        /// </summary>
        private const float BRIGHT_SKIN_PROBABILITY = 0.8f;

        private Localization loc;
        public Localization Loc
        {
            get { return loc; }
        }
        #region constructor & destructor

        /// <summary>
        /// Instance is assigned first, and the paths are stored before the populate calls, because
        /// every loader builds file names from them. Each loader appends to its lists, so a second
        /// call on the same object would duplicate entries.
        /// </summary>
        public PersonManager(string pathToMeshes, string pathToTextures, string textureQuality, string textureExtension, Localization loc)
        {
            Instance = this;
            this.loc = loc;
            // GetFields on an enum also returns the instance backing field. The loops here skip
            // index 0 on the basis that it comes first, which is why the arrays are one shorter
            // than the field list.
            FieldInfo[] clothesInfo = typeof(Clothes).GetFields();
            clothesNames = new string[clothesInfo.Length - 1];
            clothesValues = new Clothes[clothesInfo.Length - 1];
            for (int i = 0; i < clothesNames.Length; i++)
            {
                clothesNames[i] = clothesInfo[i + 1].Name;
                clothesValues[i] = (Clothes)clothesInfo[i + 1].GetRawConstantValue();
            }

            this.pathToMeshes = pathToMeshes;
            this.pathToTextures = pathToTextures;
            this.textureQuality = textureQuality;
            this.textureExtension = textureExtension;

            populateTorsosList();
            populateLegsList();
            populateHandsList();
            populateFeetList();
            populateEyesList();
            populateMouthList();
            populateHairList();
            populateSkinList();
            populateAccessoiresList();
            populateMeshList();
        }

        public void Dispose()
        {

        }

        #endregion constructor & destructor

        #region methods
        /// <summary>
        /// Splits on commas, trims each part and ORs the flags together. "male, worker" gives 0x8 |
        /// 0x20 = 0x28. Unknown names add 0 after stringToClothes logs them, and the first element
        /// is converted on its own to seed the OR.
        /// </summary>
        public static Clothes commaSeparatedStringToClothes(string clothesString)
        {
            String[] stringArray = clothesString.Split(new char[] {','});
            Clothes resultClothes = stringToClothes(stringArray[0].Trim());
            for (int i = 1; i < stringArray.Length; i++)
            {
                resultClothes |= stringToClothes(stringArray[i].Trim());
            }
            return resultClothes;
        }

        /// <summary>
        /// "0" maps to the empty mask. Three older names are rewritten first: movie_cook becomes
        /// show_cooking, and movie_folklore and movie_western become movie_country. Anything else
        /// must match a member name exactly and case-sensitively, or an error is logged and 0
        /// returned.
        /// </summary>
        public static Clothes stringToClothes(string clothesString)
        {
            if (clothesString == "0")
                return 0;
            if (clothesString == "movie_cook")
                clothesString = "show_cooking";
            if (clothesString == "movie_folklore" || clothesString == "movie_western")
                clothesString = "movie_country";
            FieldInfo[] clothesInfo = typeof(Clothes).GetFields();
            for (int i = 1; i < clothesInfo.Length; i++)
            {
                if (clothesInfo[i].Name == clothesString)
                {
                    return (Clothes)clothesInfo[i].GetRawConstantValue();
                }
            }
            Logging.Error("I don't know anything about a CothesFlag named: " + clothesString);
            return 0;
        }

        /// <summary>
        /// Lists the member name of every flag set in the mask, in declaration order. A mask of
        /// 0x28 yields male and worker, and 0 yields an empty list.
        /// </summary>
        public static List<string> clothesToString(Clothes clothes) 
        {
            List<string> result = new List<string>();
            FieldInfo[] clothesInfo = typeof(Clothes).GetFields();
            for (int i = 1; i < clothesInfo.Length; i++)
            {
                Clothes clothesFlag = (Clothes) clothesInfo[i].GetValue(null);
                if ((clothes & clothesFlag) == clothesFlag)
                {
                    result.Add(clothesInfo[i].Name);
                }
            }
            return result;
        }

        /// <summary>
        /// An empty name or one starting with # returns angry01 without logging. A name that is not
        /// empty and not a member logs an error and falls back to neutral01.
        /// </summary>
        public static MouthMood stringToMouthMood(string mouthMoodString)
        {
            if (mouthMoodString == "" || mouthMoodString.StartsWith("#"))
                return MouthMood.angry01;
            FieldInfo[] mouthMoodInfo = typeof(MouthMood).GetFields();
            for (int i = 1; i < mouthMoodInfo.Length; i++)
            {
                if (mouthMoodInfo[i].Name == mouthMoodString)
                {
                    return (MouthMood)mouthMoodInfo[i].GetRawConstantValue();
                }
            }
            Logging.Error("I don't know anything about a MouthMood named: " + mouthMoodString);
            return MouthMood.neutral01;
        }

        /// <summary>
        /// True only for normal, wrinkles, piercing and pickel. Every other mouth type, including
        /// the lipsticks, returns false.
        /// </summary>
        public static bool IsNonBeardMouthType(MouthType mouthType)
        {
            if (mouthType == MouthType.normal ||
               mouthType == MouthType.wrinkles ||
               mouthType == MouthType.piercing ||
               mouthType == MouthType.pickel)
              return true;
            else
              return false;
        }

        /// <summary>
        /// Exact, case-sensitive name match. An unknown name silently falls back to normal, with no
        /// log.
        /// </summary>
        public static MouthType stringToMouthType(string eyesMouthString)
        {
            FieldInfo[] mouthMoodInfo = typeof(MouthType).GetFields();
            for (int i = 1; i < mouthMoodInfo.Length; i++)
            {
                if (mouthMoodInfo[i].Name == eyesMouthString)
                {
                    return (MouthType)mouthMoodInfo[i].GetRawConstantValue();
                }
            }
            return MouthType.normal;
        }

        public static EyesMood stringToEyesMood(string eyesMoodString)
        {
            if (eyesMoodString == "" || eyesMoodString.StartsWith("#"))
                return EyesMood.angry01;
            FieldInfo[] eyesMoodInfo = typeof(EyesMood).GetFields();
            for (int i = 1; i < eyesMoodInfo.Length; i++)
            {
                if (eyesMoodInfo[i].Name == eyesMoodString)
                {
                    return (EyesMood)eyesMoodInfo[i].GetRawConstantValue();
                }
            }
            Logging.Error("I don't know anything about a EyesMood named: " + eyesMoodString);
            return EyesMood.neutral01;
        }

        /// <summary>
        /// Assembles the eye texture name from gender, mood and type. A male face with mood
        /// happy01, type normal and extension ".dds" gives male_eyes_happy01_normal.dds.
        /// </summary>
        public String eyeTexture(bool isMale, EyesMood mood, EyesType type)
        {
            return ((isMale) ? "male" : "female") +
              "_eyes_" + mood.ToString() + "_" + type.ToString() + textureExtension;
        }

        /// <summary>
        /// Same scheme as eyeTexture with _mouth_. A female face, mood sad01, type lipstick_red
        /// gives female_mouth_sad01_lipstick_red plus the extension.
        /// </summary>
        public String mouthTexture(bool isMale, MouthMood mood, MouthType type) 
        {
            String retString = ((isMale) ? "male" : "female") +
              "_mouth_" + mood.ToString() + "_" + type.ToString() + textureExtension;
            return retString;
        }

        /// <summary>
        /// Unknown names fall back to normal without logging, and the three converters that follow
        /// do the same with their own defaults.
        /// </summary>
        public static EyesType stringToEyesType(string eyesTypeString)
        {
            FieldInfo[] eyesTypeInfo = typeof(EyesType).GetFields();
            for (int i = 1; i < eyesTypeInfo.Length; i++)
            {
                if (eyesTypeInfo[i].Name == eyesTypeString)
                {
                    return (EyesType)eyesTypeInfo[i].GetRawConstantValue();
                }
            }
            return EyesType.normal;
        }


        public static HairType stringToHairType(string hairTypeString)
        {
            FieldInfo[] hairTypeInfo = typeof(HairType).GetFields();
            for (int i = 1; i < hairTypeInfo.Length; i++)
            {
                if (hairTypeInfo[i].Name == hairTypeString)
                {
                    return (HairType)hairTypeInfo[i].GetRawConstantValue();
                }
            }
            return HairType.hair_male01;
        }

        public static HairColorRaw stringToHairColorRaw(string hairColorRawString)
        {
            FieldInfo[] hairColorRawInfo = typeof(HairColorRaw).GetFields();
            for (int i = 1; i < hairColorRawInfo.Length; i++)
            {
                if (hairColorRawInfo[i].Name == hairColorRawString)
                {
                    return (HairColorRaw)hairColorRawInfo[i].GetRawConstantValue();
                }
            }
            return HairColorRaw.blonde;
        }

        public static SkinColorRaw stringToSkinColorRaw(string skinColorRawString)
        {
            FieldInfo[] skinColorRawInfo = typeof(SkinColorRaw).GetFields();
            for (int i = 1; i < skinColorRawInfo.Length; i++)
            {
                if (skinColorRawInfo[i].Name == skinColorRawString)
                {
                    return (SkinColorRaw)skinColorRawInfo[i].GetRawConstantValue();
                }
            }
            return SkinColorRaw.pink;
        }

        public static Accessoires stringToAccessoires(string accessoiresString)
        {
            FieldInfo[] accessoiresInfo = typeof(Accessoires).GetFields();
            for (int i = 1; i < accessoiresInfo.Length; i++)
            {
                if (accessoiresInfo[i].Name == accessoiresString)
                {
                    return (Accessoires)accessoiresInfo[i].GetRawConstantValue();
                }
            }
            return Accessoires.glasses01;
        }

        /// <summary>
        /// Returns a required/notAllowed pair, starting from clothesDefault and changed line by
        /// line by the file. A missing file just returns the defaults, but its name has already
        /// been registered in metaFilenameList. A repeated file name is logged and its contents
        /// ignored, so the first path with that name wins.
        /// </summary>
        private Pair<Clothes, Clothes> loadMeta(string filenameMeta, Pair<Clothes, Clothes> clothesDefault)
        {
            // default.meta files are left out of the registry, so the same name in many folders
            // can be read each time without counting as a duplicate.
            if (!filenameMeta.EndsWith("default.meta"))
            {
                String key = Path.GetFileName(filenameMeta);
                if (metaFilenameList.ContainsKey(key))
                {
                    Logging.Error("Ignoring Duplicate meta file '{0}'", key);
                    return clothesDefault;
                }
                else
                {
                    metaFilenameList.Add(key, filenameMeta);
                }
            }
            Clothes requiredClothes = clothesDefault.first;
            Clothes notAllowedClothes = clothesDefault.second;
            if (System.IO.File.Exists(filenameMeta))
            {
              using (StreamReader fileReader = System.IO.File.OpenText(filenameMeta))
              {
                String line;
                while ((line = fileReader.ReadLine()) != null)
                {
                  line = line.Trim();
                  // Lines shorter than 9 characters, the length of required_, and comment lines
                  // starting with # are skipped. Each line names one flag, since stringToClothes
                  // does not split on commas.
                  if (line.Length >= 9 && !line.StartsWith("#"))
                  {
                    if (line.StartsWith("no_"))
                    {
                      if (line.StartsWith("no_required_"))
                      {
                        // no_required_ is 12 characters. The named flag is cleared from the
                        // required mask, which undoes a flag inherited from default.meta.
                        requiredClothes &= ~stringToClothes(line.Substring(12));
                      }
                      else
                      {
                        // Any other no_ line is read as no_notAllowed_, which is 14 characters,
                        // and the flag is cleared from the notAllowed mask.
                        notAllowedClothes &= ~stringToClothes(line.Substring(14));
                      }
                    }
                    else if (line.StartsWith("required_"))
                    {
                      requiredClothes |= stringToClothes(line.Substring(9));
                    }
                    else
                    {
                      // Any remaining line is taken to begin with the 11-character prefix
                      // notAllowed_, the form saveMeta writes. Its first 11 characters are dropped
                      // without being checked, and the flag is added to the notAllowed mask.
                      notAllowedClothes |= stringToClothes(line.Substring(11));
                    }
                  }
                }
              }
            }
            return new Pair<Clothes, Clothes>(requiredClothes, notAllowedClothes);
        }
        /// <summary>
        /// filename is the entry's name as stored in the lists: a texture file name such as
        /// torso01.dds, or an enum name such as hair_male01 for hair and accessories. Either way
        /// the key becomes torso01.meta or hair_male01.meta, matching what loadMeta registered. A
        /// name never loaded makes the SortedList indexer throw.
        /// </summary>
        public void saveMeta(string filename, Pair<Clothes, Clothes> clothes) 
        {
            string key = filename;
            if (Path.GetExtension(filename) != "meta")
            {
                key = Path.GetFileNameWithoutExtension(filename) + ".meta";
            }
            using (StreamWriter fileWriter = File.CreateText(metaFilenameList[key]))
            {
                // Rewrites the whole file in the line format loadMeta parses. Each set flag in the
                // pair produces one line, and a flag can appear under both prefixes.
                for (int i = 0; i < clothesValues.Length; i++)
                {
                    if ((clothes.first & clothesValues[i]) == clothesValues[i])
                    {
                        fileWriter.WriteLine("required_" + clothesNames[i]);
                    }
                    if ((clothes.second & clothesValues[i]) == clothesValues[i])
                    {
                        fileWriter.WriteLine("notAllowed_" + clothesNames[i]);
                    }
                }
            }
            // Then refreshes the in-memory copy. The lists are searched in a fixed order and only
            // the first entry whose name matches is replaced, so filters see the new masks without
            // a reload.
            for (int i = 0; i < torsosList.Count; i++)
            {
                if (torsosList[i].first == filename)
                {
                    torsosList[i] = new Pair<string, Pair<Clothes, Clothes>>(filename, clothes);
                    return;
                }
            }
            for (int i = 0; i < handsList.Count; i++)
            {
                if (handsList[i].first == filename)
                {
                    handsList[i] = new Pair<string, Pair<Clothes, Clothes>>(filename, clothes);
                    return;
                }
            }
            for (int i = 0; i < legsList.Count; i++)
            {
                if (legsList[i].first == filename)
                {
                    legsList[i] = new Pair<string, Pair<Clothes, Clothes>>(filename, clothes);
                    return;
                }
            }
            for (int i = 0; i < feetList.Count; i++)
            {
                if (feetList[i].first == filename)
                {
                    feetList[i] = new Pair<string, Pair<Clothes, Clothes>>(filename, clothes);
                    return;
                }
            }
            // Hair and accessory entries are keyed by enum value, so they are matched on the
            // enum's name rather than a file name.
            for (int i = 0; i < hairTypeList.Count; i++)
            {
                if (hairTypeList[i].first.ToString() == filename)
                {
                    hairTypeList[i] = new Pair<HairType, Pair<Clothes, Clothes>>(hairTypeList[i].first, clothes);
                    return;
                }
            }
            for (int i = 0; i < accessoiresList.Count; i++)
            {
                if (accessoiresList[i].first.ToString() == filename)
                {
                    accessoiresList[i] = new Pair<Accessoires, Pair<Clothes, Clothes>>(accessoiresList[i].first, clothes);
                    return;
                }
            }
        }

        /// <summary>
        /// The default.meta one folder above texturePath supplies the starting masks for every
        /// texture there. ".../Male/Torsos/high\..\default.meta" resolves to
        /// .../Male/Torsos/default.meta. Each texture's own .meta, with the same base name, then
        /// adjusts those masks.
        /// </summary>
        private void populateTextureNameList(String texturePath, List<Pair<string, Pair<Clothes, Clothes>>> textureNameList)
        {
            Pair<Clothes, Clothes> defaultClothes =
              loadMeta(texturePath + "\\..\\default.meta", new Pair<Clothes, Clothes>(0, 0));
            string[] files = Directory.GetFiles(texturePath, "*" + textureExtension);
            foreach (string fileAbsolute in files)
            {
              string fileMeta = fileAbsolute.Remove(fileAbsolute.Length - Path.GetExtension(fileAbsolute).Length) + ".meta";
              Pair<Clothes, Clothes> clothes = loadMeta(fileMeta, defaultClothes);
              // Both masks being empty means neither file contributed flags, whether the file was
              // missing or its lines cleared everything. The entry is then tagged unknown on both
              // sides, so it is filtered out whenever a request mentions unknown in either mask.
              if (clothes.first == 0 && clothes.second == 0)
              {
                Logging.Error("Couldn't find meta file: \"" + fileMeta + "\", using Clothes.unknown instead.");
                clothes = new Pair<Clothes, Clothes>(Clothes.unknown, Clothes.unknown);
              }
              textureNameList.Add(new Pair<string, Pair<Clothes, Clothes>>(Path.GetFileName(fileAbsolute), clothes));
            }
        }

        /// <summary>
        /// The male and female folders feed one list. The check counts the textures passing a
        /// filter that requires standard plus the gender. That filter only drops entries whose
        /// notAllowed mask has standard or that gender, so a female torso marked notAllowed male is
        /// excluded. The check only logs and does not stop loading.
        /// </summary>
        private void populateTorsosList()
        {
            populateTextureNameList(pathToTextures + "/characters/Male/Torsos/" + textureQuality, torsosList);
            populateTextureNameList(pathToTextures + "/characters/Female/Torsos/" + textureQuality, torsosList);

            if (getTorsosList(new Pair<Clothes, Clothes>(Clothes.standard | Clothes.male, 0)).Count != 1)
              Logging.Error("We need exactly one male default torso texture!");
            if (getTorsosList(new Pair<Clothes, Clothes>(Clothes.standard | Clothes.female, 0)).Count != 1)
              Logging.Error("We need exactly one female default torso texture!");
        }

        private void populateLegsList()
        {
            populateTextureNameList(pathToTextures + "/characters/Male/Legs/" + textureQuality, legsList);
            populateTextureNameList(pathToTextures + "/characters/Female/Legs/" + textureQuality, legsList);

            if (getLegsList(new Pair<Clothes, Clothes>(Clothes.standard | Clothes.male, 0)).Count != 1)
              Logging.Error("We need exactly one male default legs texture!");
            if (getLegsList(new Pair<Clothes, Clothes>(Clothes.standard | Clothes.female, 0)).Count != 1)
              Logging.Error("We need exactly one female default legs texture!");
        }

        private void populateHandsList()
        {
            populateTextureNameList(pathToTextures + "/characters/Male/Hands/" + textureQuality, handsList);
            populateTextureNameList(pathToTextures + "/characters/Female/Hands/" + textureQuality, handsList);

            if (getHandsList(new Pair<Clothes, Clothes>(Clothes.standard | Clothes.male, 0)).Count != 1)
              Logging.Error("We need exactly one male default hands texture!");
            if (getHandsList(new Pair<Clothes, Clothes>(Clothes.standard | Clothes.female, 0)).Count != 1)
              Logging.Error("We need exactly one female default hands texture!");
        }

        private void populateFeetList()
        {
            populateTextureNameList(pathToTextures + "/characters/Male/Feet/" + textureQuality, feetList);
            populateTextureNameList(pathToTextures + "/characters/Female/Feet/" + textureQuality, feetList);

            if (getFeetList(new Pair<Clothes, Clothes>(Clothes.standard | Clothes.male, 0)).Count != 1)
              Logging.Error("We need exactly one male default feet texture!");
            if (getFeetList(new Pair<Clothes, Clothes>(Clothes.standard | Clothes.female, 0)).Count != 1)
              Logging.Error("We need exactly one female default feet texture!");
        }

        /// <summary>
        /// Every eye mood is offered for both genders, while the eye types are hand-picked per
        /// gender. Only the male list has angular, block and chuck_norris, and only the female list
        /// has the eyeshadows.
        /// </summary>
        private void populateEyesList()
        {
            FieldInfo[] eyesMoods = typeof(EyesMood).GetFields();
            for (int i = 1; i < eyesMoods.Length; i++)
            {
                eyesMoodList.Add((EyesMood)eyesMoods[i].GetRawConstantValue());
            }
            maleEyesTypeList.Add(EyesType.normal);
            maleEyesTypeList.Add(EyesType.angular);
            maleEyesTypeList.Add(EyesType.block);
            maleEyesTypeList.Add(EyesType.chuck_norris);
            maleEyesTypeList.Add(EyesType.freckles);
            maleEyesTypeList.Add(EyesType.hairy);
            maleEyesTypeList.Add(EyesType.line);
            maleEyesTypeList.Add(EyesType.wrinkles);

            femaleEyesTypeList.Add(EyesType.normal);
            femaleEyesTypeList.Add(EyesType.eyeshadow_blue);
            femaleEyesTypeList.Add(EyesType.eyeshadow_brown);
            femaleEyesTypeList.Add(EyesType.eyeshadow_green);
            femaleEyesTypeList.Add(EyesType.eyeshadow_pink);
            femaleEyesTypeList.Add(EyesType.hairy);
            femaleEyesTypeList.Add(EyesType.freckles);
            femaleEyesTypeList.Add(EyesType.wrinkles);
        }

        /// <summary>
        /// Mouth moods come from reflection, and the mouth types are fixed per gender: beards for
        /// male, lipsticks for female. normal, pickel, piercing and wrinkles are in both lists.
        /// </summary>
        private void populateMouthList()
        {
            FieldInfo[] mouthMoods = typeof(MouthMood).GetFields();
            for (int i = 1; i < mouthMoods.Length; i++)
            {
                mouthMoodList.Add((MouthMood)mouthMoods[i].GetRawConstantValue());
            }

            maleMouthTypeList.Add(MouthType.normal);
            maleMouthTypeList.Add(MouthType.beard_chin);
            maleMouthTypeList.Add(MouthType.beard_full_beard);
            maleMouthTypeList.Add(MouthType.beard_henriquatre);
            maleMouthTypeList.Add(MouthType.beard_moust_chin);
            maleMouthTypeList.Add(MouthType.beard_moustache);
            maleMouthTypeList.Add(MouthType.chuck_norris);
            maleMouthTypeList.Add(MouthType.Mr_T);
            maleMouthTypeList.Add(MouthType.pickel);
            maleMouthTypeList.Add(MouthType.piercing);
            maleMouthTypeList.Add(MouthType.raab);
            maleMouthTypeList.Add(MouthType.wrinkles);

            femaleMouthTypeList.Add(MouthType.normal);
            femaleMouthTypeList.Add(MouthType.marilyn_monroe);
            femaleMouthTypeList.Add(MouthType.lipstick_red);
            femaleMouthTypeList.Add(MouthType.lipstick_bright_red);
            femaleMouthTypeList.Add(MouthType.lipstick_bright_red_fleck);
            femaleMouthTypeList.Add(MouthType.lipstick_brown);
            femaleMouthTypeList.Add(MouthType.lipstick_brown_fleck);
            femaleMouthTypeList.Add(MouthType.lipstick_dark_red);
            femaleMouthTypeList.Add(MouthType.lipstick_dark_red_fleck);
            femaleMouthTypeList.Add(MouthType.lipstick_pink);
            femaleMouthTypeList.Add(MouthType.lipstick_pink_fleck);
            femaleMouthTypeList.Add(MouthType.pickel);
            femaleMouthTypeList.Add(MouthType.piercing);
            femaleMouthTypeList.Add(MouthType.wrinkles);
        }

        /// <summary>
        /// Every hair type gets an entry, even without a .meta file. Its masks then stay 0/0, which
        /// passes every filter.
        /// </summary>
        private void populateHairList()
        {
            FieldInfo[] hairTypes = typeof(HairType).GetFields();
            for (int i = 1; i < hairTypes.Length; i++)
            {
                HairType hairType = (HairType)hairTypes[i].GetRawConstantValue();
                Pair<Clothes, Clothes> clothes = loadMeta(pathToMeshes + "/characters/hair/" + hairType + ".meta", new Pair<Clothes, Clothes>(0, 0));
                hairTypeList.Add(new Pair<HairType, Pair<Clothes, Clothes>>(hairType, clothes));
            }

            FieldInfo[] hairColorRawInfo = typeof(HairColorRaw).GetFields();
            for (int i = 1; i < hairColorRawInfo.Length; i++)
            {
                HairColorRaw hairHairColorRawInfo = (HairColorRaw)hairColorRawInfo[i].GetRawConstantValue();
                Image hairSlider = new Image();
                // When the extension contains dds, the ramp is loaded by bare file name from the
                // Mogre resource group "shared". Otherwise the full path under the texture root is
                // given. The ramps themselves are .tga either way.
                if (textureExtension.Contains("dds"))
                    hairSlider.Load("hair_slider_" + hairHairColorRawInfo.ToString() + ".tga", "shared");
                else
                    hairSlider.Load(pathToTextures + "/characters/hairslider/hair_slider_" + hairHairColorRawInfo.ToString() + ".tga", "shared");
                hairSliderList.Add(hairHairColorRawInfo, hairSlider);

                Image hairThumbnail = new Image();
                if (textureExtension.Contains("dds"))
                    hairThumbnail.Load(hairHairColorRawInfo.ToString() + "_thumbnail.tga", "shared");
                else
                    hairThumbnail.Load(pathToTextures + "/characters/hairslider/" + hairHairColorRawInfo.ToString() + "_thumbnail.tga", "shared");
                hairThumbnailList.Add(hairHairColorRawInfo, hairThumbnail);
            }
        }

        /// <summary>
        /// Same loading scheme as the hair ramps, with one slider and one thumbnail per skin
        /// colour, keyed by SkinColorRaw.
        /// </summary>
        private void populateSkinList()
        {
            FieldInfo[] skinColorRawInfo = typeof(SkinColorRaw).GetFields();
            for (int i = 1; i < skinColorRawInfo.Length; i++)
            {
                SkinColorRaw skinHairColorRawInfo = (SkinColorRaw)skinColorRawInfo[i].GetRawConstantValue();
                Image skinSlider = new Image();
                if (textureExtension.Contains("dds"))
                    skinSlider.Load("skin_slider_" + skinHairColorRawInfo.ToString() + ".tga", "shared");
                else
                    skinSlider.Load(pathToTextures + "/characters/skinslider/skin_slider_" + skinHairColorRawInfo.ToString() + ".tga", "shared");
                skinSliderList.Add(skinHairColorRawInfo, skinSlider);

                Image skinThumbnail = new Image();
                if (textureExtension.Contains("dds"))
                    skinThumbnail.Load("skin_" + skinHairColorRawInfo.ToString() + "_thumbnail.tga", "shared");
                else
                    skinThumbnail.Load(pathToTextures + "/characters/skinslider/skin_" + skinHairColorRawInfo.ToString() + "_thumbnail.tga", "shared");
                skinThumbnailList.Add(skinHairColorRawInfo, skinThumbnail);
            }
        }
        /// <summary>
        /// One entry per accessory, with masks from &lt;name&gt;.meta under the meshes folder. A
        /// missing file leaves 0/0, so that accessory passes any filter.
        /// </summary>
        private void populateAccessoiresList()
        {
            FieldInfo[] accessoiresTypes = typeof(Accessoires).GetFields();
            for (int i = 1; i < accessoiresTypes.Length; i++)
            {
                Accessoires accessoiresType = (Accessoires)accessoiresTypes[i].GetRawConstantValue();
                Pair<Clothes, Clothes> clothes = loadMeta(pathToMeshes + "/characters/accessoires/" + accessoiresType + ".meta", new Pair<Clothes, Clothes>(0, 0));
                accessoiresList.Add(new Pair<Accessoires, Pair<Clothes, Clothes>>(accessoiresType, clothes));
            }
        }


        /// <summary>
        /// Lists .mesh file names, without directories, by name prefix and sorts each list with
        /// Utils.NaturalFilenameComparison. The pattern male*mesh only matches names that begin
        /// with male, so female files do not leak into the male lists.
        /// </summary>
        private void populateMeshList()
        {
            meshMaleHairList =
                new List<string>(Array.ConvertAll(Directory.GetFiles(pathToMeshes + "/characters/hair/", "hair_male*mesh"), new Converter<string, string>(Path.GetFileName)));
            meshMaleHairList.Sort(Utils.NaturalFilenameComparison);
            meshFemaleHairList =
                new List<string>(Array.ConvertAll(Directory.GetFiles(pathToMeshes + "/characters/hair/", "hair_female*mesh"), new Converter<string, string>(Path.GetFileName)));
            meshFemaleHairList.Sort(Utils.NaturalFilenameComparison);

            meshMaleHeadList =
                new List<string>(Array.ConvertAll(Directory.GetFiles(pathToMeshes + "/characters/head/", "male*mesh"), new Converter<string, string>(Path.GetFileName)));
            meshMaleHeadList.Sort(Utils.NaturalFilenameComparison);
            meshFemaleHeadList =
                new List<string>(Array.ConvertAll(Directory.GetFiles(pathToMeshes + "/characters/head/", "female*mesh"), new Converter<string, string>(Path.GetFileName)));
            meshFemaleHeadList.Sort(Utils.NaturalFilenameComparison);

            meshMaleBodyList =
                new List<string>(Array.ConvertAll(Directory.GetFiles(pathToMeshes + "/characters/body/", "male*mesh"), new Converter<string, string>(Path.GetFileName)));
            meshMaleBodyList.Sort(Utils.NaturalFilenameComparison);
            meshFemaleBodyList =
                new List<string>(Array.ConvertAll(Directory.GetFiles(pathToMeshes + "/characters/body/", "female*mesh"), new Converter<string, string>(Path.GetFileName)));
            meshFemaleBodyList.Sort(Utils.NaturalFilenameComparison);
        }

        /// <summary>
        /// Maps a 0 to 1 fine value onto a column of the colour's ramp and returns the pixel in its
        /// first row. With a width of 256, 0.5 reads column 128, and 1.0 gives 256, which is
        /// clamped to 255. The colour key must be in hairSliderList or the indexer throws.
        /// </summary>
        public ColourValue getHairColorMain(HairColorRaw hairColorRaw, float hairColorFine)
        {
            int x = (int)(hairSliderList[hairColorRaw].Width * hairColorFine);

            Image hairSlider = hairSliderList[hairColorRaw];
            if (x >= hairSlider.Width)
            {
                x = (int)hairSlider.Width - 1;
            }
            ColourValue cv = hairSlider.GetColourAt(x, 0, 0);
            return cv;
        }

        /// <summary>
        /// Every branch, including default, returns the same white ColourValue, so the result does
        /// not depend on either argument.
        /// </summary>
        public ColourValue getHairColorSecond(HairColorRaw hairColorRaw, float hairColorFine)
        {
            switch (hairColorRaw)
            {
                case HairColorRaw.black: //Schwarz
                    return new ColourValue(1.0f, 1.0f, 1.0f);

                case HairColorRaw.blonde:
                    return new ColourValue(1.0f, 1.0f, 1.0f);

                case HairColorRaw.brown:
                    return new ColourValue(1.0f, 1.0f, 1.0f);

                case HairColorRaw.red: //Rot
                    return new ColourValue(1.0f, 1.0f, 1.0f);

                default:
                    return new ColourValue(1.0f, 1.0f, 1.0f);
            }
        }

        /// <summary>
        /// For example hair_male01 with black gives hair_male01_black followed by textureExtension.
        /// </summary>
        public string getHairTexture(HairType hairType, HairColorRaw hairColorRaw)
        {
            return hairType.ToString() + "_" + hairColorRaw.ToString() + textureExtension;
        }

        /// <summary>
        /// Looks for &lt;type&gt;_&lt;colour&gt;_decal plus the extension in the male and then the
        /// female hair texture folders. If neither has it, the fixed transparent4x4_alpha4.dds name
        /// is returned instead, so callers always get a usable texture name.
        /// </summary>
        public string getHairTextureDecal(HairType hairType, HairColorRaw hairColorRaw, bool male)
        {
            string texture = hairType.ToString() + "_" + hairColorRaw.ToString() + "_decal" + textureExtension;
            if (!File.Exists(pathToTextures + "/characters/male/hair/" + texture)
              && !File.Exists(pathToTextures + "/characters/female/hair/" + texture))
            {
              texture = "transparent4x4_alpha4.dds";
            }
            return texture;
          }



        /// <summary>
        /// Same column lookup as getHairColorMain, but on the skin ramp for the given colour.
        /// </summary>
        public ColourValue getSkinColor(SkinColorRaw skinColorRaw, float skinColorFine)
        {
            int x = (int)(skinSliderList[skinColorRaw].Width * skinColorFine);

            Image skinSlider = skinSliderList[skinColorRaw];
            if (x >= skinSlider.Width)
            {
                x = (int)skinSlider.Width - 1;
            }
            ColourValue cv = skinSlider.GetColourAt(x, 0, 0);
            return cv;
        }

        /// <summary>
        /// Keeps an entry when its required flags share no bit with the requested notAllowed and
        /// its notAllowed flags share no bit with the requested required. An entry (required
        /// business, notAllowed female) passes a request (required male | business, notAllowed 0)
        /// but fails one that requires female. A request of 0/0 keeps everything.
        /// </summary>
        private List<Pair<string, Pair<Clothes, Clothes>>> getTextureNameList(List<Pair<string, Pair<Clothes, Clothes>>> textureNameList, Pair<Clothes, Clothes> clothes)
        {
            List<Pair<string, Pair<Clothes, Clothes>>> retValue =
                new List<Pair<string, Pair<Clothes, Clothes>>>();
            foreach (Pair<string, Pair<Clothes, Clothes>> current in textureNameList)
            {
                if (((current.second.first & clothes.second) == 0) && ((current.second.second & clothes.first) == 0))
                    retValue.Add(current);
            }
            return retValue;
        }

        public List<Pair<string, Pair<Clothes, Clothes>>> getTorsosList(Pair<Clothes, Clothes> clothes)
        {
            return getTextureNameList(torsosList, clothes);
        }

        public List<Pair<string, Pair<Clothes, Clothes>>> getLegsList(Pair<Clothes, Clothes> clothes)
        {
            return getTextureNameList(legsList, clothes);
        }

        public List<Pair<string, Pair<Clothes, Clothes>>> getHandsList(Pair<Clothes, Clothes> clothes)
        {
            return getTextureNameList(handsList, clothes);
        }

        public List<Pair<string, Pair<Clothes, Clothes>>> getFeetList(Pair<Clothes, Clothes> clothes)
        {
            return getTextureNameList(feetList, clothes);
        }

        /// <summary>
        /// Same compatibility test as getTextureNameList, applied to the hair entries.
        /// </summary>
        public List<Pair<HairType, Pair<Clothes, Clothes>>> getHairTypeList(Pair<Clothes, Clothes> clothes)
        {
            List<Pair<HairType, Pair<Clothes, Clothes>>> retValue =
                new List<Pair<HairType, Pair<Clothes, Clothes>>>();
            foreach (Pair<HairType, Pair<Clothes, Clothes>> current in hairTypeList)
            {
                if (((current.second.first & clothes.second) == 0) && ((current.second.second & clothes.first) == 0))
                    retValue.Add(current);
            }
            return retValue;
        }

        /// <summary>
        /// Same compatibility test as getTextureNameList, applied to the accessory entries.
        /// </summary>
        public List<Pair<Accessoires, Pair<Clothes, Clothes>>> getAccessoiresList(Pair<Clothes, Clothes> clothes)
        {
            List<Pair<Accessoires, Pair<Clothes, Clothes>>> retValue =
                new List<Pair<Accessoires, Pair<Clothes, Clothes>>>();
            foreach (Pair<Accessoires, Pair<Clothes, Clothes>> current in accessoiresList)
            {
                if (((current.second.first & clothes.second) == 0) && ((current.second.second & clothes.first) == 0))
                    retValue.Add(current);
            }
            return retValue;
        }

        /// <summary>
        /// Reads the lists through the static Instance rather than this object, so it uses
        /// whichever manager was constructed last.
        /// </summary>
        public string randomHeadMesh(bool female) {
          if (female)
            return Instance.meshFemaleHeadList[Seltalia.Util.Random.Next((int)Instance.meshFemaleHeadList.Count)];
          else
            return Instance.meshMaleHeadList[Seltalia.Util.Random.Next((int)Instance.meshMaleHeadList.Count)];
        }

        public string randomBodyMesh(bool female) {
          if (female)
            return Instance.meshFemaleBodyList[Seltalia.Util.Random.Next((int)Instance.meshFemaleBodyList.Count)];
          else
            return Instance.meshMaleBodyList[Seltalia.Util.Random.Next((int)Instance.meshMaleBodyList.Count)];
        }

        /// <summary>
        /// Delegates to Seltalia.Util.Random.NextFloat with the bounds 1 and 2.
        /// </summary>
        public float randomNoseScale()
        {
          return Seltalia.Util.Random.NextFloat(MIN_NOSE_SCALE, MAX_NOSE_SCALE);
        }

        /// <summary>
        /// Next(101) yields 0 to 100, and 81 of those 101 values are at most 80, so pink comes back
        /// about 80.2 percent of the time. The fallback Next(3) yields 0 to 2, that is brown, pink
        /// or red, so pink can also come from the second draw.
        /// </summary>
        public SkinColorRaw randomSkinColorRaw()
        {
          if (random.Next(101) <= BRIGHT_SKIN_PROBABILITY * 100.0f)
            return SkinColorRaw.pink;
          else
            return (SkinColorRaw)random.Next(3);
        }

        /// <summary>
        /// Next(1001) / 1000 gives 0.000 to 1.000 in steps of 0.001. The top value 1.0 is why
        /// getSkinColor clamps the column to width - 1.
        /// </summary>
        public float randomSkinColorFine()
        {
          return random.Next(1001) / 1000.0f;
        }

        public HairColorRaw randomHairColorRaw()
        {
          // Next(3) yields 0 to 2, which casts to black, blonde or brown.
          return (HairColorRaw)random.Next(3);
        }

        public float randomHairColorFine()
        {
          return random.Next(1001) / 1000.0f;
        }

        public List<Pair<Accessoires, Pair<Clothes, Clothes>>> randomAccessoires(Pair<Clothes, Clothes> clothes)
        {
            List<Pair<Accessoires, Pair<Clothes, Clothes>>> list =
                new List<Pair<Accessoires, Pair<Clothes, Clothes>>>();
            // Draws 0 to 70 and uses the draw as an index only when it falls inside
            // accessoiresList. With its seven entries that happens for 7 of 71 draws, about 9.9
            // percent, so the result holds either zero or one accessory.
            int random2 = random.Next(71);
            if (random2 < accessoiresList.Count) //Mehrer Brillen gleichzeitig wirken komisch...
            {
                list.Add(accessoiresList[random2]);
            }

            return list;
        }

        /// <summary>
        /// Picks uniformly among the compatible hair types. When nothing passes the filter, it
        /// falls back to hair_male01 if the requested required mask has male and hair_female01
        /// otherwise, each with empty masks.
        /// </summary>
        public Pair<HairType, Pair<Clothes, Clothes>> randomHairType(Pair<Clothes, Clothes> clothes)
        {
            List<Pair<HairType, Pair<Clothes, Clothes>>> list = getHairTypeList(clothes);
            if (list.Count == 0)
            {
                if ((clothes.first & Clothes.male) == Clothes.male)
                    return new Pair<HairType, Pair<Clothes, Clothes>>(
                      HairType.hair_male01, new Pair<Clothes, Clothes>(0, 0) //so geht es immer...
                    );
                else
                    return new Pair<HairType, Pair<Clothes, Clothes>>(
                      HairType.hair_female01, new Pair<Clothes, Clothes>(0, 0) //so geht es immer...
                );
            }
            return list[random.Next(list.Count)];
        }

        /// <summary>
        /// When no torso passes the filter, it returns a null name with 0/0 masks, so callers must
        /// handle a null texture name. The legs, hands and feet pickers below behave the same way.
        /// </summary>
        public Pair<string, Pair<Clothes, Clothes>> randomTorsos(Pair<Clothes, Clothes> clothes)
        {
            List<Pair<string, Pair<Clothes, Clothes>>> list =
                getTorsosList(clothes);
            if (list.Count == 0)
            {
                return new Pair<string, Pair<Clothes, Clothes>>(
                  null, new Pair<Clothes, Clothes>(0, 0) //so geht es immer...
                );
            }
            return list[random.Next(list.Count)];
        }

        public Pair<string, Pair<Clothes, Clothes>> randomLegs(Pair<Clothes, Clothes> clothes)
        {
            List<Pair<string, Pair<Clothes, Clothes>>> list =
                getLegsList(clothes);
            if (list.Count == 0)
            {
                return new Pair<string, Pair<Clothes, Clothes>>(
                  null, new Pair<Clothes, Clothes>(0, 0) //so geht es immer...
                );
            }
            return list[random.Next(list.Count)];
        }

        public Pair<string, Pair<Clothes, Clothes>> randomHands(Pair<Clothes, Clothes> clothes)
        {
            List<Pair<string, Pair<Clothes, Clothes>>> list =
                getHandsList(clothes);
            if (list.Count == 0)
            {
                return new Pair<string, Pair<Clothes, Clothes>>(
                  null, new Pair<Clothes, Clothes>(0, 0) //so geht es immer...
                );
            }
            return list[random.Next(list.Count)];
        }
        public Pair<string, Pair<Clothes, Clothes>> randomFeet(Pair<Clothes, Clothes> clothes)
        {
            List<Pair<string, Pair<Clothes, Clothes>>> list =
                getFeetList(clothes);
            if (list.Count == 0)
            {
                return new Pair<string, Pair<Clothes, Clothes>>(
                  null, new Pair<Clothes, Clothes>(0, 0) //so geht es immer...
                );
            }
            return list[random.Next(list.Count)];
        }

        /// <summary>
        /// Draws from the gender's eye type list, so a female face never gets angular, block or
        /// chuck_norris.
        /// </summary>
        public EyesType randomEyesType(bool female) {
          if (female)
            return femaleEyesTypeList[Seltalia.Util.Random.Next(femaleEyesTypeList.Count)];
          else
            return maleEyesTypeList[Seltalia.Util.Random.Next(maleEyesTypeList.Count)];
        }

        /// <summary>
        /// Draws from the gender's mouth type list, so beards only come up for male faces and
        /// lipsticks only for female ones.
        /// </summary>
        public MouthType randomMouthType(bool female) {
          if (female)
            return femaleMouthTypeList[Seltalia.Util.Random.Next(femaleMouthTypeList.Count)];
          else
            return maleMouthTypeList[Seltalia.Util.Random.Next(maleMouthTypeList.Count)];
        }

        #endregion methods

    }
      
}
