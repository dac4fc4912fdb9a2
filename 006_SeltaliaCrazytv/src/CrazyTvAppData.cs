/*
 * Supplies this game's application data: name and version strings read from assembly attributes,
 * and typed settings backed by the configuration store. InitConfig registers each key with a
 * default and a callback that fills a private field. Most public setters write only to the store
 * and leave the field to that callback. The class also scales the base music volume by a modifier,
 * tracks unlocked campaign missions through a stored code, and holds regex patterns for
 * localization keys.
 */
using System;
using System.Windows.Forms;
using Seltalia.Util;
using Seltalia.Util.Calculation;
using Seltalia.Util.Configuration;
using Seltalia.Util.LogSystem;
using Seltalia.Util.Reflection;
using Seltalia.Util.Threading;
using Seltalia.Crazytv.Client;
using Mogre;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.Server;
using Seltalia.Network;
using System.Reflection;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameSystem.SaveLoad;
using Seltalia.Crazytv.Client.Visualization;
using Seltalia.Audio;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameActions;
using Seltalia.Crazytv.GameState.Campaign;
using System.Runtime.InteropServices;

namespace Seltalia.Crazytv
{
    public class CrazyTvAppData : GameApplicationData
    {
        public override bool IncludePublisherInApplicationPath
        {
            get { return false; }
        }

        public override string ApplicationName
        {
            get
            {
                // Returns null when the assembly has no product attribute, as do the configuration
                // and informational version getters below.
                AssemblyProductAttribute productAttribute = AssemblyTools.GetAssemblyAttribute<AssemblyProductAttribute>(GetType().Assembly);
                if (productAttribute == null)
                {
                    return null;
                }
                return productAttribute.Product;
            }
        }

        public override string ApplicationVersion
        {
            get
            {
                System.Version version = GetType().Assembly.GetName().Version;
                if (version == null)
                {
                    return null;
                }
                return version.ToString();
            }
        }

		public override string ApplicationConfiguration {
			get 
			{
				AssemblyConfigurationAttribute configurationAttribute = AssemblyTools.GetAssemblyAttribute<AssemblyConfigurationAttribute> (GetType ().Assembly);
				if (configurationAttribute == null) {
					return null;
				}
				return configurationAttribute.Configuration;
			}
		}

        public override string ApplicationInformationalVersion
        {
            get
            {
                AssemblyInformationalVersionAttribute configurationAttribute = AssemblyTools.GetAssemblyAttribute<AssemblyInformationalVersionAttribute>(GetType().Assembly);
                if (configurationAttribute == null)
                {
                    return null;
                }
                return configurationAttribute.InformationalVersion;
            }
        }

		public const float DEFAULT_GAMMA = 1.0f;

		protected override void InitConfig() {
			// Base settings are registered first. Each line below then registers one key, its
			// default, and a callback that stores the value read for that key in the matching
			// field.
			base.InitConfig();

			Config.Init("Graphic.shadow",			k => _Graphic_shadow = Bool.Get(k, true));
			Config.Init("Graphic.gamma",			k => _Graphic_gamma = Float.Get(k, DEFAULT_GAMMA));
			Config.Init("Graphic.Optimize.characters",	k => _Graphic_Optimize_characters = Bool.Get(k, true));
			Config.Init("Misc.confirm",				k => _Misc_confirm = Bool.Get(k, true));
			Config.Init("Audio.Volume.tv",			k => _Audio_Volume_tv = Float.Get(k, 0.5f));
			Config.Init("Audio.Volume.tvmuted",		k => _Audio_Volume_tvmuted = Bool.Get(k, false));
			Config.Init("Player.avatar",			k => _Avatar_File_Name = String.Get(k, "Mat"));
			// The player name defaults to the operating-system user name.
			Config.Init("Player.name", k => _Player_Name = String.Get(k, Environment.UserName));
			Config.Init("Video.enabled", k => _Video_enabled = Bool.Get(k, true));
            Config.Init("Misc.Menu.Background.cameraSwitchInterval", k => _Misc_Menu_Background_cameraSwitchInterval = Float.Get(k, 0f));
            // Without a stored code, AvailableMissions falls to its default case and reports one
            // mission.
            Config.Init("Mission.password", k => _Mission_Password = String.Get(k, string.Empty));
		}

        // =======================
        // AUDIO EFFECT VOLUME HANDLING STUFF
        public float Audio_Volume_music_modifier {
            get { return musicModifier; }
            set {
                // The old volume is the base times the old modifier, so it must be read before
                // musicModifier is replaced. For example, base 0.8 with the modifier going from 1
                // to 0.5 sends 0.8 as the old volume and 0.4 as the new.
                float oldVol = Audio_Volume_music;
                float newVol = base.Audio_Volume_music * value;
                musicModifier = value;
                // The audio manager is told of the change as old and new volume strings under the
                // music category key.
                Seltalia.Audio.AudioManager.UpdateCategoryVolumes("Audio.Volume.music", oldVol.ToString(), newVol.ToString());
            }
        }

        public override float Audio_Volume_music {
            get {
                // Every read applies the modifier, so the base value in configuration stays
                // unchanged.
                return base.Audio_Volume_music * musicModifier;
            }
        }

        // =======================
        // GRAPHICS STUFF!
        private bool _Graphic_shadow;
        public bool Graphic_shadow {
            get { return _Graphic_shadow; }
            // This setter writes only to the configuration store. The field is assigned only by
            // the callback registered in InitConfig, never by the setter, and the same holds for
            // the other store-only setters below.
            set { Bool["Graphic.shadow"] = value; }
        }

        private float _Graphic_gamma;
        public float Graphic_gamma {
            get { return _Graphic_gamma; }
            set { Float["Graphic.gamma"] = value; }
        }

        private bool _Graphic_Optimize_characters;
        public bool Graphic_Optimize_characters {
            get { return _Graphic_Optimize_characters; }
            set { Bool["Graphic.Optimize.characters"] = value; }
        }

        // =======================
        // CONFIRM STUFF!
        private bool _Misc_confirm;
        public bool Misc_Confirm {
            get { return _Misc_confirm; }
            set { Bool["Misc.confirm"] = value; }
        }

        private float _Misc_Menu_Background_cameraSwitchInterval;
        public float Misc_Menu_Background_cameraSwitchInterval {
            get { return _Misc_Menu_Background_cameraSwitchInterval; }
            set { Float["Misc.Menu.Background.cameraSwitchInterval"] = value; }
        }

        // =======================
        // AUDIO EFFECT STUFF! (not music!)
        private bool _Audio_Volume_tvmuted;
        public bool Audio_Volume_tvmuted {
            get { return _Audio_Volume_tvmuted; }
            set { Bool["Audio.Volume.tvmuted"] = value; }
        }

        private float _Audio_Volume_tv;
        public float Audio_Volume_tv {
            get { return _Audio_Volume_tv; }
            // The value is passed through MathHelper.MinMax with bounds 0 and 1 before it is
            // stored.
            set { Float["Audio.Volume.tv"] = MathHelper.MinMax(0f, value, 1f); }
        }

        // =======================
        // AVATAR STUFF!
        private string _Avatar_File_Name;
        public string Avatar_File_Name {
            get { return _Avatar_File_Name; }
            set { String["Player.avatar"] = value; }
        }

        private string _Player_Name;
        public string Player_Name {
            get { return _Player_Name; }
            set {
                // Unlike the other setters, this one also assigns the field directly, so the
                // getter returns the new name at once.
                _Player_Name = value;
                String["Player.name"] = value;
            }
        }

        // =======================
        // VIDEO STUFF!
        private bool _Video_enabled;

        public bool Video_enabled {
            get { return _Video_enabled; }
            set { Bool["Video.enabled"] = value; }
        }

        // =======================
        // MISSION STUFF!
        private string _Mission_Password;

        public int AvailableMissions {
            get {
                // Any code that matches none of the cases, including an unset one, counts as one
                // available mission.
                switch (_Mission_Password) {
                    case MISSION_2:
                        return 2;
                    case MISSION_3:
                        return 3;
                    case MISSION_4:
                        return 4;
                    case MISSION_5:
                        return 5;
                    case MISSION_6:
                        return 6;
                    case MISSION_7:
                        return 7;
                    default:
                        return 1;
                }
            }
            set {
                int currentlyAvailable = AvailableMissions;
                // Missions are only ever raised. Setting 5 when 3 are available stores the fifth
                // code, while setting 2 leaves everything as it is.
                if (currentlyAvailable >= value) {
                    return; // already reached!
                }

                switch (value) {
                    case 2:
                        _Mission_Password = MISSION_2;
                        break;
                    case 3:
                        _Mission_Password = MISSION_3;
                        break;
                    case 4:
                        _Mission_Password = MISSION_4;
                        break;
                    case 5:
                        _Mission_Password = MISSION_5;
                        break;
                    case 6:
                        _Mission_Password = MISSION_6;
                        break;
                    case 7:
                        _Mission_Password = MISSION_7;
                        break;
                    // Unreachable for values of 1 or less, because the guard above has already
                    // returned. Values above 7 store the highest code.
                    default:
                        _Mission_Password = MISSION_7;
                        break;
                }

                // The field was assigned above, so AvailableMissions reflects the new count at
                // once, and the code is also persisted under Mission.password.
                String["Mission.password"] = _Mission_Password;

            }
        }

        /// <summary>
        /// The getter and setter map these codes to mission counts 2 to 7. The values must stay
        /// distinct, because duplicate string case labels do not compile.
        /// </summary>
        private const string MISSION_2 = "AlTonno";
        private const string MISSION_3 = "ReallyBadGames";
        private const string MISSION_4 = "LoveIntellectual";
        private const string MISSION_5 = "LeeChi";
        private const string MISSION_6 = "Stoned";
        private const string MISSION_7 = "BradTedFredKatFatNed";

        // =======================
        // VARIABLES
        // names are used as regular expressions, so it is important to set regular expression chars, such as [ ] or \d, correctly!
        public const string LOC_FEMALE_FIRSTNAME_PATTERN_EX = @"name_f_\d+_first";
        public const string LOC_MALE_FIRSTNAME_PATTERN_EX = @"name_m_\d+_first";
        public const string LOC_FEMALE_LASTNAME_PATTERN_EX = @"name_f_\d+_last";
        public const string LOC_MALE_LASTNAME_PATTERN_EX = @"name_m_\d+_last";
        public const string LOC_FIRSTNAME_PATTERN_EX = @"name_[mf]_\d+_first";
        public const string LOC_LASTNAME_PATTERN_EX = @"name_[mf]_\d+_last";
        /// <summary>
        /// This pattern has two format placeholders and a \d+ suffix. The placeholders are filled
        /// first, and the result then matches numbered title keys.
        /// </summary>
        public const string LOC_TELECAST_TITLE_PATTERN = @"{0}_title_{1}_\d+";
        public const string LOC_TELECAST_TITLE_MOVIE_SUBPATTERN = @"movie";
        public const string LOC_TELECAST_TITLE_SERIES_SUBPATTERN = @"series";
        public const string LOC_TELECAST_TITLE_SHOW_SUBPATTERN = @"show";
        /// <summary>
        /// This pattern takes one placeholder in the same way and ends in a numbered suffix.
        /// </summary>
        public const string LOC_NEWSTICKER = @"newsline_{0}_\d+";

        /// <summary>
        /// Starts at 1, so the music volume equals the configured base until the modifier is set.
        /// </summary>
        float musicModifier = 1.0f;
    }
}
