/*
 * Models one customizable character. It keeps the chosen meshes, clothing textures, hair, skin,
 * face and attribute values, and mirrors each visual change into a PersonOgre render object once
 * init has created one against a scene manager and node. Every clothing item carries a pair of
 * PersonManager.Clothes flag sets; getMatchingRequirements ORs the person's own pair with those of
 * each non-standard item worn, and the random dressing methods keep asking PersonManager for items
 * that fit that growing set. Until init runs, setters only store values, and init then applies
 * them all through one UpdatePerson call. State is saved as a key = value text file, while loading
 * first tries binary deserialization restricted by PersonInfoBinder and falls back to parsing that
 * text.
 */
using System;
using System.Collections.Generic;
using Mogre;
using Seltalia.MogreUtil;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Seltalia.Util.LogSystem;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Drawing;


namespace Seltalia.MudTV.AseParser
{
	public class Person : IDisposable
	{
		#region static
		/// <summary>
		/// Public, static and not readonly, so a reassignment from any code changes it for every
		/// Person at once.
		/// </summary>
		public static global::System.Drawing.Color DEFAULT_SKIN_COLOR = global::System.Drawing.Color.FromArgb(255, 204, 154);
		#endregion //static
		#region fields

		#region constants

		/// <summary>
		/// The constructor assigns this one skeleton to every new person whatever the gender;
		/// skeleton is not part of PersonInfo, which is why Clone copies it by hand.
		/// </summary>
		public const string DEFAULT_SKELETON = "female01_body.mesh.skeleton";

		/// <summary>
		/// setGender picks either the male body/head pair or the female pair; SetRandomAppearance
		/// asks PersonManager for random meshes instead.
		/// </summary>
		public const string DEFAULT_MESH_MALE_BODY = "male01_body_0.mesh";
		public const string DEFAULT_MESH_MALE_HEAD = "male01_head_0.mesh";
		public const string DEFAULT_MESH_FEMALE_BODY = "female01_body_0.mesh";
		public const string DEFAULT_MESH_FEMALE_HEAD = "female01_head_0.mesh";

		/// <summary>
		/// Nose and ears meshes are assigned only by the constructor in this class and are not
		/// saved in PersonInfo.
		/// </summary>
		public const string DEFAULT_MESH_NOSE = "nose01.mesh";
		public const string DEFAULT_MESH_EARS = "ears01.mesh";

		public const PersonManager.EyesType DEFAULT_EYES_TYPE = PersonManager.EyesType.normal;
		public const PersonManager.EyesMood DEFAULT_EYES_MOOD = PersonManager.EyesMood.neutral01;

		public const PersonManager.MouthType DEFAULT_MOUTH_TYPE = PersonManager.MouthType.normal;
		public const PersonManager.MouthMood DEFAULT_MOUTH_MOOD = PersonManager.MouthMood.neutral01;

		/// <summary>
		/// Gender-specific default hair; the constructor itself assigns hair_male01 with the flag
		/// pair (male, 0) directly.
		/// </summary>
		public const PersonManager.HairType DEFAULT_HAIR_TYPE_MALE = PersonManager.HairType.hair_male01;
		public const PersonManager.HairType DEFAULT_HAIR_TYPE_FEMALE = PersonManager.HairType.hair_female01;

		#endregion //constants

		/// <summary>
		/// Instance field copied into noseScale by the constructor; setNoseScale and load overwrite
		/// noseScale, not this default.
		/// </summary>
		private float DEFAULT_NOSE_SCALE = 1.0f;

		/// <summary>
		/// Null until init builds it and set back to null by Dispose; each setter tests it, so
		/// changes made before init are only stored and take effect at init's UpdatePerson call.
		/// </summary>
		public PersonOgre ogreEntity = null;
		protected Entity[] accessoiresEntities;
		// InitializatonParameters:
		SceneManager sceneManager;
		/// <summary>
		/// Cached by init together with sceneManager and handed to every UpdatePerson call; Dispose
		/// only releases ogreEntity while node is set.
		/// </summary>
		SceneNode node;

		/// <summary>
		/// Created by startAnimation, advanced by update and disposed by stopAnimation or Dispose;
		/// null while no animation plays.
		/// </summary>
		AnimationState animationState = null;

		// Person identifier:
		static long uniqueNameCounter = 0;
		static long meshBodyUniqueueNameCounter;
		string _uniqueName;
		/// <summary>
		/// Built once by the constructor from name plus the shared static counter, e.g. the first
		/// Person ever built gets "Bob0" if named "Bob", and the second one built overall, if also
		/// named "Bob", gets "Bob1"; the setter is private, so it stays fixed afterwards.
		/// </summary>
		public string uniqueName
		{
			get { return this._uniqueName; }
			private set { this._uniqueName = value; }
		}
		/// <summary>
		/// Constructor name, used for uniqueName and in the animation error message; separate from
		/// firstName and lastName, which are what save and load carry.
		/// </summary>
		public string name;

		/// <summary>
		/// Attributes start at 1, which is also what getAttributeValue returns for an unknown key
		/// and what loadPersonInfo fills in when a file omits them.
		/// </summary>
		byte attrCharisma = 1;
		byte attrCreativity = 1;
		byte attrEgo = 1;
		byte attrHumor = 1;
		byte attrIntellect = 1;
		byte attrRespectability = 1;

		string firstName = "first name";
		string lastName = "last name";

        public string FirstName
        {
            get { return this.firstName; }
        }

        public string LastName
        {
            get { return this.lastName; }
        }

		/// <summary>
		/// Skeleton file name; in this class only the constructor and Clone assign it.
		/// </summary>
		internal string skeleton;

		public string meshBody;
		public string meshHead;
		public string meshNose;
		public string meshEars;
		public string meshHair;

		/// <summary>
		/// Each garment is a texture file name paired with two Clothes flag sets; init and
		/// loadPerson rewrite the name to its base name plus PersonManager's textureExtension, and
		/// getMatchingRequirements ORs in the flag pair whenever its first set lacks the standard
		/// bit.
		/// </summary>
		public Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>> textureTorsos;
		public Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>> textureLegs;
		public Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>> textureHands;
		public Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>> textureFeet;
		// The texture combination for none-dynamic clothes (just mentioned for reverse lookup in list)

		internal string animation;

		/// <summary>
		/// Computed by changeHairTexture from hairType, hairColorRaw and the male bit; Dispose
		/// removes materials by these names.
		/// </summary>
		public string textureHair;
		public string textureHairDecal;

		/// <summary>
		/// Type changes force a full UpdatePerson, while mood changes go through the lighter
		/// setEyeMood and setMouthMood calls on the render object.
		/// </summary>
		public PersonManager.MouthMood mouthMood;
		public PersonManager.MouthType mouthType;
		public PersonManager.EyesType eyesType;
		public PersonManager.EyesMood eyesMood;

		/// <summary>
		/// Replaced by reference in setAccessoires; getPersonInfo stores this same List instance,
		/// so a clone made with Clone shares it with its source.
		/// </summary>
		public List<Pair<PersonManager.Accessoires, Pair<PersonManager.Clothes, PersonManager.Clothes>>> accessoiresList = new List<Pair<PersonManager.Accessoires, Pair<PersonManager.Clothes, PersonManager.Clothes>>>();

		/// <summary>
		/// Hair enum plus its flag pair; changeHairMesh derives meshHair from the enum member's
		/// name.
		/// </summary>
		public Pair<PersonManager.HairType, Pair<PersonManager.Clothes, PersonManager.Clothes>> hairType;

		/// <summary>
		/// The raw category and fine value together select hairColorMain and hairColorSecond
		/// through PersonManager; only these two inputs are saved.
		/// </summary>
		public PersonManager.HairColorRaw hairColorRaw;
		public float hairColorFine;
		public ColourValue hairColorMain;
		public ColourValue hairColorSecond;

		/// <summary>
		/// skinColor is derived from the raw category and fine value by changeSkinColor; only the
		/// inputs are saved.
		/// </summary>
		public PersonManager.SkinColorRaw skinColorRaw;
		public float skinColorFine;
		public ColourValue skinColor;

		// actual info-state
		public Pair<PersonManager.Clothes, PersonManager.Clothes> clothes = new Pair<PersonManager.Clothes, PersonManager.Clothes>(PersonManager.Clothes.male, 0);

		// Accessoires:
		private bool briefcase;
		/// <summary>
		/// Briefcase and segway flags are pushed to the render object by their setters but are not
		/// part of PersonInfo, so save, load and Clone leave them out.
		/// </summary>
		private bool segway;

		public float noseScale;

		#endregion //fields

		#region constructor and destructor
		/// <summary>
		/// Order matters: setGender(true) sets the male meshes and calls
		/// setRandomClothesMatchingOnly, which also randomizes hair and skin colour, and
		/// resetClothesToDefault then swaps the random garments for the standard ones. The hair
		/// type and the colour fields after that are assigned directly, so meshHair, textureHair
		/// and the derived colours keep what the earlier setter calls computed until a hair or skin
		/// setter runs.
		/// </summary>
		public Person(string name)
		{
			// set name
			this.name = name;
			this.uniqueName = name + uniqueNameCounter++;

			// Meshes
			meshNose = DEFAULT_MESH_NOSE;
			meshEars = DEFAULT_MESH_EARS;
			noseScale = DEFAULT_NOSE_SCALE;

			// Skeleton
			skeleton = DEFAULT_SKELETON;

			// Set male clothes:
			setGender(true);
			resetClothesToDefault();

			// Default mouth and eyes moods
			eyesMood = PersonManager.EyesMood.neutral01;
			eyesType = PersonManager.EyesType.normal;
			mouthMood = PersonManager.MouthMood.neutral01;
			mouthType = PersonManager.MouthType.normal;

			// Hair type is male by default. Please set female clothing
			// before you change it to female hair!
			hairType = new Pair<PersonManager.HairType, Pair<PersonManager.Clothes, PersonManager.Clothes>>(
				PersonManager.HairType.hair_male01,
				new Pair<PersonManager.Clothes, PersonManager.Clothes>(PersonManager.Clothes.male, 0));

			// Some hair and skin colors by default
			hairColorRaw = PersonManager.HairColorRaw.black;
			hairColorFine = 0.5f;

			skinColorRaw = PersonManager.SkinColorRaw.brown;
			skinColorFine = 0.75f;

			if (ogreEntity != null)
			{
				ogreEntity.UpdatePerson(this, sceneManager, node);
			}
		}

		/// <summary>
		/// The new Person first runs the full constructor with its random picks, then load
		/// overwrites everything PersonInfo carries. name and uniqueName come from newName and the
		/// counter; animation, briefcase and segway are not carried over, and the clone has no
		/// render object until Load or init is called on it.
		/// </summary>
		public Person Clone(string newName)
		{
			Person clone = new Person(newName);
			clone.skeleton = this.skeleton;

			// The accessory List is handed over by reference, so both persons then hold the same
			// list object.
			clone.load(this.getPersonInfo());

			return clone;
		}
		#endregion //constructor and &destructor

		#region methods
		/// <summary>
		/// Same as init with the optimized render object and the enlarged bounding box.
		/// </summary>
		public void Load(SceneManager sceneManager, SceneNode node)
		{
			init(sceneManager, node);
		}

		/// <summary>
		/// Puts the own gender into clothes.first and the other gender into clothes.second while
		/// leaving every other bit alone; e.g. for male, first gains male and loses female, and
		/// second gains female and loses male. Default meshes, normal eyes and mouth, and a fresh
		/// matching set of random garments and colours follow, and with a render object present
		/// each of these setters may rebuild it.
		/// </summary>
		public void setGender(bool male)
		{
			// Set male/female flags and fundamental character body values for defaults
			if (male)
			{
				clothes.first |= PersonManager.Clothes.male;
				clothes.first &= ~(PersonManager.Clothes)PersonManager.Clothes.female;
				clothes.second |= PersonManager.Clothes.female;
				clothes.second &= ~(PersonManager.Clothes)PersonManager.Clothes.male;

				setBodyMesh(DEFAULT_MESH_MALE_BODY);
				setHeadMesh(DEFAULT_MESH_MALE_HEAD);
			}
			else
			{
				clothes.first |= PersonManager.Clothes.female;
				clothes.first &= ~(PersonManager.Clothes)PersonManager.Clothes.male;
				clothes.second |= PersonManager.Clothes.male;
				clothes.second &= ~(PersonManager.Clothes)PersonManager.Clothes.female;

				setBodyMesh(DEFAULT_MESH_FEMALE_BODY);
				setHeadMesh(DEFAULT_MESH_FEMALE_HEAD);
			}

			setEyesType(PersonManager.EyesType.normal);
			setMouthType(PersonManager.MouthType.normal);
			setRandomClothesMatchingOnly();
		}

		public void init(SceneManager sceneManager, SceneNode node)
		{
			init(sceneManager, node, true, true);
		}

		public void init(SceneManager sceneManager, SceneNode node, bool disableBoundingboxTest)
		{
			init(sceneManager, node, disableBoundingboxTest, true);
		}

		/// <summary>
		/// Any previous render object, animation state and garment materials are released first, so
		/// init can be called again to rebuild the person in another scene or node.
		/// </summary>
		public void init(SceneManager sceneManager, SceneNode node, bool disableBoundingboxTest, bool optimize)
		{
			Dispose();

			// update cached information:
			this.sceneManager = sceneManager;
			this.node = node;

			// prepare the textures
			textureTorsos = new Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>(Path.GetFileNameWithoutExtension(textureTorsos.first) + PersonManager.Instance.textureExtension, textureTorsos.second);
			// Each garment name is cut to its bare file name and given PersonManager's
			// textureExtension, e.g. "cloth/shirt01.png" becomes "shirt01" followed by that
			// extension; the flag pair is kept unchanged.
			textureHands = new Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>(Path.GetFileNameWithoutExtension(textureHands.first) + PersonManager.Instance.textureExtension, textureHands.second);
			textureLegs = new Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>(Path.GetFileNameWithoutExtension(textureLegs.first) + PersonManager.Instance.textureExtension, textureLegs.second);
			textureFeet = new Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>(Path.GetFileNameWithoutExtension(textureFeet.first) + PersonManager.Instance.textureExtension, textureFeet.second);

			// generate entity if possible and update it
			if (optimize)
				this.ogreEntity = new PersonOgreOptimized();
			else
				this.ogreEntity = new PersonOgreSplit();

			// One UpdatePerson builds the whole look from the fields stored so far.
			ogreEntity.UpdatePerson(this, sceneManager, node);

			if (disableBoundingboxTest)
			{
				// Needs the render object created just above, since it reads the mesh from it.
				this.MakeHugeBoundingBox();
			}

			// Dispose leaves the animation name in place, so an animation started before a re-init
			// resumes on the new render object.
			if (animation != null)
			{
				startAnimation(animation);
			}
		}

		/// <summary>
		/// Called at the start of every init as well as by IDisposable users; it keeps the
		/// animation name, sceneManager and node.
		/// </summary>
		public void Dispose()
		{
			if (this.animationState != null)
			{
				this.animationState.Dispose();
				animationState = null;
			}

			// The render object is released only when a node was cached by an earlier init.
			if (this.node != null && this.ogreEntity != null)
			{
				ogreEntity.Dispose();
				ogreEntity = null;
			}

			// dispose textures
			MaterialManager.Singleton.Remove(textureTorsos.first);
			// Materials are removed by the garment and hair names held right now; inside init this
			// runs before the names are rewritten, so the names from the previous build are the
			// ones removed.
			MaterialManager.Singleton.Remove(textureHands.first);
			MaterialManager.Singleton.Remove(textureLegs.first);
			MaterialManager.Singleton.Remove(textureFeet.first);
			MaterialManager.Singleton.Remove(textureHair);
			MaterialManager.Singleton.Remove(textureHairDecal);
		}

		/// <summary>
		/// stopAnimation clears the stored name, so it is set again afterwards; the name is kept
		/// even without a render object, which lets init start it later. A null name just stops
		/// playback.
		/// </summary>
		public void startAnimation(string animation)
		{
			stopAnimation();

			this.animation = animation;

			if (animation == null)
				return;

			if (ogreEntity == null)
				return;

			try
			{
				// The state is enabled and looped, and update then sets its time position from the
				// loop time.
				animationState = ogreEntity.getAnimatedEntity().GetAnimationState(animation);
				animationState.Enabled = true;
				animationState.Loop = true;
			}
			catch (Exception e)
			{
				// After the message box the exception is thrown on, so callers still see the
				// failure.
				MessageBox.Show("Couldn't start animation \"" + animation + "\" of character \"" + name + "\" - "
					+ "Did you specify the right skeleton in *.meta file?");
				throw e;
			}
		}

		/// <summary>
		/// Clearing the name stops a later init from restarting this animation.
		/// </summary>
		public void stopAnimation()
		{
			animation = null;

			if (animationState != null)
			{
				animationState.Dispose();
				animationState = null;
			}
		}

		/// <summary>
		/// Returns the first bone in index order whose name contains "Head" as a case-sensitive
		/// substring, so a longer name such as "Bip Head Nub" also matches; null when no bone
		/// matches.
		/// </summary>
		private Bone getHeadBone(Entity bodyEntity)
		{
			for (ushort i = 0; i < bodyEntity.Skeleton.NumBones; ++i)
			{
				if (bodyEntity.Skeleton.GetBone(i).Name.Contains("Head"))
				{
					return bodyEntity.Skeleton.GetBone(i);
				}
			}

			return null;
		}

		/// <summary>
		/// Same scan as getHeadBone with the substring "R Hand".
		/// </summary>
		private Bone getRightHandBone(Entity bodyEntity)
		{
			for (ushort i = 0; i < bodyEntity.Skeleton.NumBones; ++i)
			{
				if (bodyEntity.Skeleton.GetBone(i).Name.Contains("R Hand"))
				{
					return bodyEntity.Skeleton.GetBone(i);
				}
			}

			return null;
		}

		#region setter and getter
		/// <summary>
		/// Each garment and mesh setter follows this pattern: store the value and, once a render
		/// object exists, rebuild it through UpdatePerson; there is no equality check, so repeating
		/// a value still rebuilds.
		/// </summary>
		public void setBodyMesh(string meshBody)
		{
			this.meshBody = meshBody;
			if (ogreEntity != null)
			{
				ogreEntity.UpdatePerson(this, sceneManager, node);
			}
		}

		public void setHeadMesh(string meshHead)
		{
			this.meshHead = meshHead;
			if (ogreEntity != null)
			{
				ogreEntity.UpdatePerson(this, sceneManager, node);
			}
		}

		public void setTorsos(Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>> textureTorsos)
		{
			this.textureTorsos = textureTorsos;
			if (ogreEntity != null)
			{
				ogreEntity.UpdatePerson(this, sceneManager, node);
			}
		}

		public void setHands(Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>> textureHands)
		{
			this.textureHands = textureHands;
			if (ogreEntity != null)
			{
				ogreEntity.UpdatePerson(this, sceneManager, node);
			}
		}

		public void setLegs(Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>> textureLegs)
		{
			this.textureLegs = textureLegs;
			if (ogreEntity != null)
			{
				ogreEntity.UpdatePerson(this, sceneManager, node);
			}
		}

		public void setFeet(Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>> textureFeet)
		{
			this.textureFeet = textureFeet;
			if (ogreEntity != null)
			{
				ogreEntity.UpdatePerson(this, sceneManager, node);
			}
		}

		/// <summary>
		/// Only the male bit of clothes.first counts, so a person whose first set has neither
		/// gender bit is treated as female by every caller here.
		/// </summary>
		public bool isMale()
		{
			// Check for male GE field in clothes.first first:

			return (clothes.first & PersonManager.Clothes.male) == PersonManager.Clothes.male;
		}

		/// <summary>
		/// An unchanged mood returns early; a changed one only goes to the render object's
		/// setEyeMood, not a full rebuild.
		/// </summary>
		public void setEyesMood(PersonManager.EyesMood eyesMood)
		{
			if (this.eyesMood == eyesMood)
				return;

			this.eyesMood = eyesMood;
			if (ogreEntity != null)
			{
				ogreEntity.setEyeMood(eyesMood);
			}
		}

		/// <summary>
		/// A type change needs a full UpdatePerson, unlike a mood change.
		/// </summary>
		public void setEyesType(PersonManager.EyesType eyesType)
		{
			if (this.eyesType == eyesType)
				return;

			this.eyesType = eyesType;
			if (ogreEntity != null)
			{
				ogreEntity.UpdatePerson(this, sceneManager, node);
			}
		}

		public void setMouthMood(PersonManager.MouthMood mouthMood)
		{
			if (this.mouthMood == mouthMood)
				return;

			this.mouthMood = mouthMood;
			if (ogreEntity != null)
			{
				ogreEntity.setMouthMood(mouthMood);
			}
		}

		public void setMouthType(PersonManager.MouthType mouthType)
		{
			if (this.mouthType == mouthType)
				return;

			this.mouthType = mouthType;
			if (ogreEntity != null)
			{
				ogreEntity.UpdatePerson(this, sceneManager, node);
			}
		}

		/// <summary>
		/// first is the eyes mood and second the mouth mood; each half is skipped if already
		/// current.
		/// </summary>
		public void setFaceMood(Pair<PersonManager.EyesMood, PersonManager.MouthMood> faceMood)
		{
			setEyesMood(faceMood.first);
			setMouthMood(faceMood.second);
		}

		/// <summary>
		/// Recomputes both hair colours and both hair textures from the current hairType, colour
		/// inputs and male bit, then rebuilds; only the decal lookup depends on gender.
		/// </summary>
		public void changeHairTexture()
		{
			hairColorMain = PersonManager.Instance.getHairColorMain(hairColorRaw, hairColorFine);
			hairColorSecond = PersonManager.Instance.getHairColorSecond(hairColorRaw, hairColorFine);

			textureHair = PersonManager.Instance.getHairTexture(hairType.first, hairColorRaw);
			textureHairDecal = PersonManager.Instance.getHairTextureDecal(hairType.first, hairColorRaw, (clothes.first & PersonManager.Clothes.male) == PersonManager.Clothes.male);

			if (ogreEntity != null)
			{
				ogreEntity.UpdatePerson(this, sceneManager, node);
			}
		}

		/// <summary>
		/// The mesh name is the enum member's name plus ".mesh", e.g. hair_male01 gives
		/// "hair_male01.mesh".
		/// </summary>
		public void changeHairMesh()
		{
			meshHair = hairType.first.ToString() + ".mesh";

			changeHairTexture();
		}

		/// <summary>
		/// Runs through changeHairMesh and changeHairTexture, so one call gives one rebuild with
		/// the new mesh and textures.
		/// </summary>
		public void setHairType(Pair<PersonManager.HairType, Pair<PersonManager.Clothes, PersonManager.Clothes>> hairType)
		{
			this.hairType = hairType;

			changeHairMesh();
		}

		/// <summary>
		/// Unlike the eye and mouth setters, the hair and skin setters have no early return, so
		/// they always recompute and rebuild.
		/// </summary>
		public void setHairColorRaw(PersonManager.HairColorRaw hairColorRaw)
		{
			this.hairColorRaw = hairColorRaw;

			changeHairTexture();
		}

		public void setHairColorFine(float hairColorFine)
		{
			this.hairColorFine = hairColorFine;

			changeHairTexture();
		}

		/// <summary>
		/// PersonManager maps the raw category and fine value to skinColor.
		/// </summary>
		private void changeSkinColor()
		{
			skinColor = PersonManager.Instance.getSkinColor(skinColorRaw, skinColorFine);

			if (ogreEntity != null)
			{
				ogreEntity.UpdatePerson(this, sceneManager, node);
			}
		}

		public void setSkinColorRaw(PersonManager.SkinColorRaw skinColorRaw)
		{
			this.skinColorRaw = skinColorRaw;

			changeSkinColor();
		}

		public void setSkinColorFine(float skinColorFine)
		{
			this.skinColorFine = skinColorFine;

			changeSkinColor();
		}

		/// <summary>
		/// Keeps the caller's list object itself; later edits through either reference are seen by
		/// both.
		/// </summary>
		public void setAccessoires(List<Pair<PersonManager.Accessoires, Pair<PersonManager.Clothes, PersonManager.Clothes>>> accessoiresList)
		{
			this.accessoiresList = accessoiresList;

			if (ogreEntity != null)
			{
				ogreEntity.UpdatePerson(this, sceneManager, node);
			}
		}

		public void setBriefcase(bool briefcase)
		{
			this.briefcase = briefcase;
			if (ogreEntity != null)
			{
				ogreEntity.UpdatePerson(this, sceneManager, node);
			}
		}

        public bool Briefcase
        {
            get { return this.briefcase; }
        }

		public void setSegway(bool segway)
		{
			this.segway = segway;
			if (ogreEntity != null)
			{
				ogreEntity.UpdatePerson(this, sceneManager, node);
			}
		}

        public bool Segway
        {
            get { return this.segway; }
        }

		public void setNoseScale(float noseScale)
		{
			this.noseScale = noseScale;
			if (ogreEntity != null)
			{
				ogreEntity.UpdatePerson(this, sceneManager, node);
			}
		}


		/// <summary>
		/// Attribute setters only store the byte; the render object is not touched and any value 0
		/// to 255 is taken.
		/// </summary>
		public void setAttrCharisma(byte attributeValue)
		{
			this.attrCharisma = attributeValue;
		}

		public void setAttrCreativity(byte attributeValue)
		{
			this.attrCreativity = attributeValue;
		}

		public void setAttrEgo(byte attributeValue)
		{
			this.attrEgo = attributeValue;
		}

		public void setAttrHumor(byte attributeValue)
		{
			this.attrHumor = attributeValue;
		}

		public void setAttrIntellect(byte attributeValue)
		{
			this.attrIntellect = attributeValue;
		}

		public void setAttrRespectability(byte attributeValue)
		{
			this.attrRespectability = attributeValue;
		}

		/// <summary>
		/// Names are only stored; save and load carry them through PersonInfo.
		/// </summary>
		public void setFirstName(string name)
		{
			this.firstName = name;
		}

		public void setLastName(string name)
		{
			this.lastName = name;
		}

		/// <summary>
		/// The parameters come as torsos, legs, hands, feet but the setters run torsos, hands,
		/// legs, feet; with a render object present that means up to four rebuilds.
		/// </summary>
		public void changeClothes(Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>> textureTorsos, Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>> textureLegs, Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>> textureHands, Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>> textureFeet)
		{
			setTorsos(textureTorsos);
			setHands(textureHands);
			setLegs(textureLegs);
			setFeet(textureFeet);
		}

		#endregion //getter and setter

		/// <summary>
		/// Sets the absolute time position in seconds from a millisecond count, e.g. 2500 gives
		/// 2.5; nothing happens without an active animation.
		/// </summary>
		internal void update(long timeInLoop)
		{
			// Updates the animated entity - if any:
			if (this.animationState != null)
			{
				this.animationState.TimePosition = timeInLoop / 1000.0f;
			}
		}

		/// <summary>
		/// Each garment is drawn against the person's own clothes flags only, so the items are not
		/// checked against each other; eyes and mouth are picked for the current gender, where
		/// !isMale() means female.
		/// </summary>
		public void setRandomClothes()
		{
			// Dresses up in ANY clothes even if they do not match to each other:

			// Random Others
			setEyesType(PersonManager.Instance.randomEyesType(!this.isMale()));
			setMouthType(PersonManager.Instance.randomMouthType(!this.isMale()));
			setSkinColorRaw(PersonManager.Instance.randomSkinColorRaw());
			setSkinColorFine(PersonManager.Instance.randomSkinColorFine());
			setHairColorRaw(PersonManager.Instance.randomHairColorRaw());
			setHairColorFine(PersonManager.Instance.randomHairColorFine());

			// Random Clothes:
			setHairType(PersonManager.Instance.randomHairType(this.clothes));
			setTorsos(PersonManager.Instance.randomTorsos(this.clothes));
			setHands(PersonManager.Instance.randomHands(this.clothes));
			setLegs(PersonManager.Instance.randomLegs(this.clothes));
			setFeet(PersonManager.Instance.randomFeet(this.clothes));
		}

		/// <summary>
		/// Skin and hair colours are randomized once, then up to 10 attempts run. Each attempt
		/// draws hair against the person's own flags, then torso, hands, legs and feet in that
		/// order, each against getMatchingRequirements recomputed after the previous pick, so every
		/// chosen item narrows what the next may be. A pick with a null name means PersonManager
		/// found no candidate and ends that attempt.
		/// </summary>
		public bool setRandomClothesMatchingOnly()
		{
			// Dresses up in clothes that match to each other and to the current state:
			setSkinColorRaw(PersonManager.Instance.randomSkinColorRaw());
			setSkinColorFine(PersonManager.Instance.randomSkinColorFine());
			setHairColorRaw(PersonManager.Instance.randomHairColorRaw());
			setHairColorFine(PersonManager.Instance.randomHairColorFine());

			const int MAX_TRIES = 10;
			for (int i = 0; i < MAX_TRIES; ++i)
			{
				// Starting each attempt from the standard items keeps leftovers of a failed
				// attempt from constraining the next one.
				resetClothesToDefault();

				// Random Clothes:
				setHairType(PersonManager.Instance.randomHairType(this.clothes));

				// Get matching requirements (for the first try, it will just use the defaults provided above)
				// All further items must match them
				// resetClothesToDefault() guarantuees that the first items (with type standard) must not appear in it
				Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes> > matchingItem =
					PersonManager.Instance.randomTorsos(getMatchingRequirements());
				if (matchingItem.first != null)
				{ // Successfully found a matching torso
					setTorsos(matchingItem);

					matchingItem = PersonManager.Instance.randomHands(getMatchingRequirements());
					if (matchingItem.first != null)
					{ // Successfully found a matching set of hands
						setHands(matchingItem);

						matchingItem = PersonManager.Instance.randomLegs(getMatchingRequirements());
						if (matchingItem.first != null)
						{ // Successfully found a matching set of legs
							setLegs(matchingItem);

							matchingItem = PersonManager.Instance.randomFeet(getMatchingRequirements());
							if (matchingItem.first != null)
							{ // Successfully found a matching pair of feet

								// found a matching set of clothes
								setFeet(matchingItem);
								return true;
							}
						}
					}
				}
			}

			// After 10 failed attempts the person wears the standard items, while the random
			// colours chosen above stay.
			resetClothesToDefault();
			Logging.Warn("Couldn't find matching clothes in setRandomClothesMatchingOnly()");
			return false;
		}

		/// <summary>
		/// Works in three stages. Each worn item whose flag pair clashes with the person's own pair
		/// is reset to its standard item; then, while the aggregated requirements still have a bit
		/// set in both halves, items are reset one at a time in the order hands, feet, legs,
		/// torsos, hair, each such reset marking its category for a new pick; finally up to 10
		/// attempts restore the kept items and redraw only the marked categories.
		/// </summary>
		public bool setRandomClothesMatchingOnlyPreserveAlreadyDressedIfPossible()
		{
			// Dresses up in clothes that match to each other and to the current state:
			// Does not randomly choose skin or hair colours - it will preserve already dressed colours if possible

			// Prepare what we gotta wear by using already dressed elements
			// First, check it there are already dressed elements that we do not want to change
			// Hair bool: If true, it does not find a matching set of torsos but will reset it
			bool hairPresetCausedTrouble = false;
			// Example: a male person has clothes (male, female); hair whose second set contains
			// male shares that bit with clothes.first and is reset.
			if ((clothes.first & hairType.second.second) != 0 || // Already dressed on hair type nonstandard
				(clothes.second & hairType.second.first) != 0) // Already dressed on hair type standard
				resetHairToDefault();

			// Torsos bool: If true, it does not find a matching set of torsos but will reset it
			bool torsosPresetCausedTrouble = false;
			if ((clothes.first & textureTorsos.second.second) != 0 || // Already dressed on torsos type nonstandard
				(clothes.second & textureTorsos.second.first) != 0) // Already dressed on torsos type standard
				resetTorsosToDefault();

			// Legs bool: If true, it does not find a matching set of torsos but will reset it
			bool legsPresetCausedTrouble = false;
			if ((clothes.first & textureLegs.second.second) != 0 || // Already dressed on legs type nonstandard
				(clothes.second & textureLegs.second.first) != 0) // Already dressed on legs type standard
				resetLegsToDefault();

			// Feet bool: If true, it does not find a matching set of torsos but will reset it
			bool feetPresetCausedTrouble = false;
			if ((clothes.first & textureFeet.second.second) != 0 || // Already dressed on feet type nonstandard
				(clothes.second & textureFeet.second.first) != 0) // Already dressed on feet type standard
				resetFeetToDefault();

			// Hands bool: If true, it does not find a matching set of torsos but will reset it
			bool handsPresetCausedTrouble = false;
			if ((clothes.first & textureHands.second.second) != 0 || // Already dressed on hands type nonstandard
				(clothes.second & textureHands.second.first) != 0) // Already dressed on hands type standard
				resetHandsToDefault();

			// Now see what was dressed preserving the GE gender flag were the aggregation of those already-dressed
			// ones will not match one of them already
			Pair<PersonManager.Clothes, PersonManager.Clothes> matchingRequirements = getMatchingRequirements();
			// Each test recomputes the requirements, so once a reset removes the clash the later
			// tests find none and keep their items; only these resets set the retry flags.
			if ((matchingRequirements.first & matchingRequirements.second) != 0)
			{
				resetHandsToDefault();
				handsPresetCausedTrouble = true;
			}

			matchingRequirements = getMatchingRequirements();
			if ((matchingRequirements.first & matchingRequirements.second) != 0)
			{
				resetFeetToDefault();
				feetPresetCausedTrouble = true;
			}

			matchingRequirements = getMatchingRequirements();
			if ((matchingRequirements.first & matchingRequirements.second) != 0)
			{
				resetLegsToDefault();
				legsPresetCausedTrouble = true;
			}

			matchingRequirements = getMatchingRequirements();
			if ((matchingRequirements.first & matchingRequirements.second) != 0)
			{
				resetTorsosToDefault();
				torsosPresetCausedTrouble = true;
			}

			matchingRequirements = getMatchingRequirements();
			if ((matchingRequirements.first & matchingRequirements.second) != 0)
			{
				resetHairToDefault();
				hairPresetCausedTrouble = true;
			}

			// Backup old clothes:
			Pair<PersonManager.HairType, Pair<PersonManager.Clothes, PersonManager.Clothes>> backupHairType = this.hairType;
			// The state after the resets is saved so each attempt restarts from it.
			Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>> backupTorsos = this.textureTorsos;
			Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>> backupHands = this.textureHands;
			Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>> backupLegs = this.textureLegs;
			Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>> backupFeet = this.textureFeet;

			const int MAX_TRIES = 10;
			for (int i = 0; i < MAX_TRIES; ++i)
			{
				// Restore current clothes
				this.hairType = backupHairType;
				// Restored by direct assignment, so nothing is rebuilt here; only the setters
				// called further on reach the render object.
				this.textureTorsos = backupTorsos;
				this.textureHands = backupHands;
				this.textureLegs = backupLegs;
				this.textureFeet = backupFeet;

				// Marked categories are redrawn in the order hair, torsos, hands, legs, feet, each
				// against requirements that include the picks made before it, and a failed draw
				// abandons the attempt with continue; with no marked category the first attempt
				// returns true at once.
				if (hairPresetCausedTrouble)
					setHairType(PersonManager.Instance.randomHairType(getMatchingRequirements()));

				// Get matching requirements (for the first try, it will just use the defaults provided above)
				// All further items must match them
				Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes> > matchingItem;

				if (torsosPresetCausedTrouble)
				{
					matchingItem = PersonManager.Instance.randomTorsos(getMatchingRequirements());
					if (matchingItem.first == null)
						continue;

					setTorsos(matchingItem);
				}

				if (handsPresetCausedTrouble)
				{
					matchingItem = PersonManager.Instance.randomHands(getMatchingRequirements());
					if (matchingItem.first == null)
						continue;

					setHands(matchingItem);
				}

				if (legsPresetCausedTrouble)
				{
					matchingItem = PersonManager.Instance.randomLegs(getMatchingRequirements());
					if (matchingItem.first == null)
						continue;

					setLegs(matchingItem);
				}

				if (feetPresetCausedTrouble)
				{
					matchingItem = PersonManager.Instance.randomFeet(getMatchingRequirements());
					if (matchingItem.first == null)
						continue;

					setFeet(matchingItem);
				}

				// found a matching set of clothes
				return true;
			}

			// After 10 failed attempts nothing is reset, so the fields keep whatever the last
			// attempt had set.
			Logging.Warn("Couldn't find matching clothes in setRandomClothesMatchingOnlyPreserveAlreadyDressedIfPossible()");
			return false;
		}

		/// <summary>
		/// Unlike setGender, the random head, body, nose, eyes and mouth are chosen from the female
		/// argument directly and the gender flags are written only afterwards; the matching-clothes
		/// pass then also randomizes hair and skin colour.
		/// </summary>
		public void SetRandomAppearance(bool female)
		{
			this.setHeadMesh(PersonManager.Instance.randomHeadMesh(female));
			this.setBodyMesh(PersonManager.Instance.randomBodyMesh(female));
			this.setNoseScale(PersonManager.Instance.randomNoseScale());

			this.setEyesType(PersonManager.Instance.randomEyesType(female));
			this.setMouthType(PersonManager.Instance.randomMouthType(female));

			// Same bit changes as setGender, e.g. female: first gains female and loses male,
			// second gains male and loses female.
			if (female)
			{
				clothes.first |= PersonManager.Clothes.female;
				clothes.first &= ~(PersonManager.Clothes)PersonManager.Clothes.male;
				clothes.second |= PersonManager.Clothes.male;
				clothes.second &= ~(PersonManager.Clothes)PersonManager.Clothes.female;
			}
			else
			{
				clothes.first |= PersonManager.Clothes.male;
				clothes.first &= ~(PersonManager.Clothes)PersonManager.Clothes.female;
				clothes.second |= PersonManager.Clothes.female;
				clothes.second &= ~(PersonManager.Clothes)PersonManager.Clothes.male;
			}

			this.setRandomClothesMatchingOnly();
		}

		// Warns if default is messed up
		[Conditional("PERSON_WARN_DEFAULTMISS")]
		private void warnDefaultMiss(string msg)
		{
			// Part of the build only when PERSON_WARN_DEFAULTMISS is defined, because the
			// Conditional attribute drops the calls otherwise.
			Logging.Warn(msg);
		}

		// Resets clothes to default item of each category
		internal void resetHairToDefault()
		{
			// The list is filtered with (gender | standard, 0) from GetStandardClothes. No entry
			// leaves the hair as it is without a warning, one entry is used, and several entries
			// log a warning and use the first; the four garment resets below follow the same rule.
			List<Pair<PersonManager.HairType, Pair<PersonManager.Clothes, PersonManager.Clothes>>> defList = PersonManager.Instance.getHairTypeList(this.GetStandardClothes());

			switch (defList.Count)
			{
				case 1:
					this.setHairType(defList[0]);
					break;
				case 0:
					break;
				default:
					Logging.Warn("More than one default hair, using first one (" + ((this.clothes.first & PersonManager.Clothes.male) > 0 ? "male" : "female") + ")");
					this.setHairType(defList[0]);
					break;
			}
		}

		internal void resetTorsosToDefault()
		{
			List<Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>> defList = PersonManager.Instance.getTorsosList(this.GetStandardClothes());

			switch (defList.Count)
			{
				case 1:
					this.setTorsos(defList[0]);
					break;
				case 0:
					break;
				default:
					Logging.Warn("More than one default torsos, using first one (" + ((this.clothes.first & PersonManager.Clothes.male) > 0 ? "male" : "female") + ")");
					this.setTorsos(defList[0]);
					break;
			}
		}

		internal void resetHandsToDefault()
		{
			List<Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>> defList = PersonManager.Instance.getHandsList(this.GetStandardClothes());

			switch (defList.Count)
			{
				case 1:
					this.setHands(defList[0]);
					break;
				case 0:
					break;
				default:
					Logging.Warn("More than one default hands, using first one (" + ((this.clothes.first & PersonManager.Clothes.male) > 0 ? "male" : "female") + ")");
					this.setHands(defList[0]);
					break;
			}
		}

		internal void resetLegsToDefault()
		{
			List<Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>> defList = PersonManager.Instance.getLegsList(this.GetStandardClothes());

			switch (defList.Count)
			{
				case 1:
					this.setLegs(defList[0]);
					break;
				case 0:
					break;
				default:
					Logging.Warn("More than one default legs, using first one (" + ((this.clothes.first & PersonManager.Clothes.male) > 0 ? "male" : "female") + ")");
					this.setLegs(defList[0]);
					break;
			}
		}

		internal void resetFeetToDefault()
		{
			List<Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>> defList = PersonManager.Instance.getFeetList(this.GetStandardClothes());

			switch (defList.Count)
			{
				case 1:
					this.setFeet(defList[0]);
					break;
				case 0:
					break;
				default:
					Logging.Warn("More than one default feet, using first one (" + ((this.clothes.first & PersonManager.Clothes.male) > 0 ? "male" : "female") + ")");
					this.setFeet(defList[0]);
					break;
			}
		}

		/// <summary>
		/// Runs hair, torsos, hands, legs, feet in that order, each through its setter, so a
		/// present render object is rebuilt up to five times.
		/// </summary>
		public void resetClothesToDefault()
		{
			this.resetHairToDefault();
			this.resetTorsosToDefault();
			this.resetHandsToDefault();
			this.resetLegsToDefault();
			this.resetFeetToDefault();
		}

		/// <summary>
		/// e.g. a male person gives (male | standard, 0), with an empty second set.
		/// </summary>
		private Pair<PersonManager.Clothes, PersonManager.Clothes> GetStandardClothes()
		{
			PersonManager.Clothes matchReq = this.isMale() ?
				PersonManager.Clothes.male | PersonManager.Clothes.standard :
				PersonManager.Clothes.female | PersonManager.Clothes.standard;

			return new Pair<PersonManager.Clothes, PersonManager.Clothes>(matchReq, 0);
		}

		#region getAlternativeClothesLists

		/// <summary>
		/// These lists filter by the person's own clothes flags only, ignoring what is worn; the
		/// MatchingOnly versions further down use the aggregated requirements instead.
		/// </summary>
		public List<Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>> getTorsosList()
		{
			return PersonManager.Instance.getTorsosList(clothes);
		}

		public List<Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>> getLegsList()
		{
			return PersonManager.Instance.getLegsList(clothes);
		}

		public List<Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>> getHandsList()
		{
			return PersonManager.Instance.getHandsList(clothes);
		}

		public List<Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>> getFeetList()
		{
			return PersonManager.Instance.getFeetList(clothes);
		}

		public List<Pair<PersonManager.HairType, Pair<PersonManager.Clothes, PersonManager.Clothes>>> getHairTypeList()
		{
			return PersonManager.Instance.getHairTypeList(clothes);
		}

		/// <summary>
		/// Returns PersonManager's own list object for the gender, so changes to it affect every
		/// person.
		/// </summary>
		public List<PersonManager.EyesType> getEyesTypeList()
		{
			// Return gender-specific eye list
			if (isMale())
				return PersonManager.Instance.maleEyesTypeList;
			else
				return PersonManager.Instance.femaleEyesTypeList;
		}

		public List<PersonManager.MouthType> getMouthTypeList()
		{
			// Return gender-specific mouth list
			if (isMale())
				return PersonManager.Instance.maleMouthTypeList;
			else
				return PersonManager.Instance.femaleMouthTypeList;
		}

		public List<Pair<PersonManager.Accessoires, Pair<PersonManager.Clothes, PersonManager.Clothes>>> getAccessoiresList()
		{
			return PersonManager.Instance.getAccessoiresList(clothes);
		}

		#endregion //getAlternativeClothesLists

		/* Returns new aggregated clothes:
		 * Bitwise "or"
		 * For further operations, the GE gender is removed from the second
		 * since its already in the first part
		 */
		internal Pair<PersonManager.Clothes, PersonManager.Clothes> getMatchingRequirements()
		{
			// Starts from the person's own pair and ORs in the pairs of torso, hands, legs, feet
			// and hair, skipping each one whose first set has the standard bit. Example: a male
			// person (male, female) wearing a non-standard torso with pair (male | X, Y) and
			// standard items elsewhere yields (male | X, female | Y). Accessories are not
			// included.
			PersonManager.Clothes ge = this.clothes.first;
			PersonManager.Clothes nge = this.clothes.second;

			// Get matching requirements from each garment looking at a) the GE field and b) the nGE field

			// torso
			if ((this.textureTorsos.second.first & PersonManager.Clothes.standard) != PersonManager.Clothes.standard) // torso gender is not standard
			{
				ge |= this.textureTorsos.second.first;
				nge |= this.textureTorsos.second.second;
			}

			// hand
			if ((this.textureHands.second.first & PersonManager.Clothes.standard) != PersonManager.Clothes.standard) // hand gender is not standard
			{
				ge |= this.textureHands.second.first;
				nge |= this.textureHands.second.second;
			}

			// leg
			if ((this.textureLegs.second.first & PersonManager.Clothes.standard) != PersonManager.Clothes.standard) // leg gender is not standard
			{
				ge |= this.textureLegs.second.first;
				nge |= this.textureLegs.second.second;
			}

			// foot
			if ((this.textureFeet.second.first & PersonManager.Clothes.standard) != PersonManager.Clothes.standard) // foot gender is not standard
			{
				ge |= this.textureFeet.second.first;
				nge |= this.textureFeet.second.second;
			}

			// hair
			if ((this.hairType.second.first & PersonManager.Clothes.standard) != PersonManager.Clothes.standard) // hair gender is not standard
			{
				ge |= this.hairType.second.first;
				nge |= this.hairType.second.second;
			}

			return new Pair<PersonManager.Clothes, PersonManager.Clothes>(ge, nge);
		}

		#region getMatchingClothesLists

		/// <summary>
		/// Same lists, filtered by getMatchingRequirements so only items fitting what is already
		/// worn are offered.
		/// </summary>
		public List<Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>> getTorsosListMatchingOnly()
		{
			return PersonManager.Instance.getTorsosList(getMatchingRequirements());
		}

		public List<Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>> getLegsListMatchingOnly()
		{
			return PersonManager.Instance.getLegsList(getMatchingRequirements());
		}

		public List<Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>> getHandsListMatchingOnly()
		{
			return PersonManager.Instance.getHandsList(getMatchingRequirements());
		}

		public List<Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>> getFeetListMatchingOnly()
		{
			return PersonManager.Instance.getFeetList(getMatchingRequirements());
		}

		public List<Pair<PersonManager.HairType, Pair<PersonManager.Clothes, PersonManager.Clothes>>> getHairTypeListMatchingOnly()
		{
			return PersonManager.Instance.getHairTypeList(getMatchingRequirements());
		}

		public List<Pair<PersonManager.Accessoires, Pair<PersonManager.Clothes, PersonManager.Clothes>>> getAccessoiresListMatchingOnly()
		{
			return PersonManager.Instance.getAccessoiresList(getMatchingRequirements());
		}

		#endregion //getMatchingClothesLists

		/// <summary>
		/// Keys are matched exactly and case-sensitively; any other key, null included, returns 1.
		/// The byte fields are widened to int.
		/// </summary>
		public int getAttributeValue(string employeeAttribute)
		{
			switch (employeeAttribute)
			{
				case "Charisma":
					return attrCharisma;
				case "Creativity":
					return attrCreativity;
				case "Ego":
					return attrEgo;
				case "Humor":
					return attrHumor;
				case "Intellect":
					return attrIntellect;
				case "Respectability":
					return attrRespectability;
			}
			return 1;
		}

		// Save/Load Person Info
		public bool save(string filename)
		{
			// generate info to save
			PersonInfo personInfo = getPersonInfo();

			// False means writing failed; savePersonInfo swallows any exception thrown while
			// writing.
			return Person.savePersonInfo(filename, personInfo);
		}

		/// <summary>
		/// Reads either format through loadPersonInfo and applies it via loadPerson.
		/// </summary>
		public void load(string filename)
		{
			PersonInfo personInfo = Person.loadPersonInfo(filename);

			loadPerson(personInfo);
		}

		/// <summary>
		/// Rewrites the garment names this person holds right now to base name plus
		/// textureExtension, then load replaces all four garments with those from personInfo
		/// through their setters.
		/// </summary>
		public void loadPerson(PersonInfo personInfo)
		{
			// update raw names:
			this.textureTorsos = new Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>(Path.GetFileNameWithoutExtension(textureTorsos.first) + PersonManager.Instance.textureExtension, textureTorsos.second);
			this.textureHands = new Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>(Path.GetFileNameWithoutExtension(textureHands.first) + PersonManager.Instance.textureExtension, textureHands.second);
			this.textureLegs = new Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>(Path.GetFileNameWithoutExtension(textureLegs.first) + PersonManager.Instance.textureExtension, textureLegs.second);
			this.textureFeet = new Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>>(Path.GetFileNameWithoutExtension(textureFeet.first) + PersonManager.Instance.textureExtension, textureFeet.second);

			this.load(personInfo);
		}

		/// <summary>
		/// Writes one "key = value" text line per field with blank lines between groups; pairs come
		/// out as first:second:third, the clothes entry as first:second: with a trailing colon, and
		/// each accessory gets its own line. These are exactly the keys the text parser in
		/// loadPersonInfo reads. Any exception returns false; a null accessoiresList throws inside
		/// the loop, leaving a partly written file.
		/// </summary>
		public static bool savePersonInfo(string filename, PersonInfo personInfo)
		{
			try
			{
                using (StreamWriter sw = new StreamWriter(filename))
                {
                    sw.WriteLine("firstName = " + personInfo.firstName);
                    sw.WriteLine("lastName = " + personInfo.lastName);
                    sw.WriteLine();

                    sw.WriteLine("headMesh = " + personInfo.headMesh);
                    sw.WriteLine("bodyMesh = " + personInfo.bodyMesh);
                    sw.WriteLine("noseScale = " + personInfo.noseScale);
                    sw.WriteLine();

                    sw.WriteLine("hairType = " + personInfo.hairType.first + ":" + personInfo.hairType.second.first + ":" + personInfo.hairType.second.second);
                    sw.WriteLine("hairColorRaw = " + personInfo.hairColorRaw);
                    sw.WriteLine("hairColorFine = " + personInfo.hairColorFine);
                    sw.WriteLine();

                    sw.WriteLine("skinColorRaw = " + personInfo.skinColorRaw);
                    sw.WriteLine("skinColorFine = " + personInfo.skinColorFine);
                    sw.WriteLine();

                    sw.WriteLine("eyesType = " + personInfo.eyesType);
                    sw.WriteLine("eyesMood = " + personInfo.eyesMood);
                    sw.WriteLine("mouthType = " + personInfo.mouthType);
                    sw.WriteLine("mouthMood = " + personInfo.mouthMood);
                    sw.WriteLine();

                    sw.WriteLine("clothes = " + personInfo.clothes.first + ":" + personInfo.clothes.second + ":");
                    sw.WriteLine();

                    sw.WriteLine("textureTorsos = " + personInfo.textureTorsos.first + ":" + personInfo.textureTorsos.second.first + ":" + personInfo.textureTorsos.second.second);
                    sw.WriteLine("textureLegs = " + personInfo.textureLegs.first + ":" + personInfo.textureLegs.second.first + ":" + personInfo.textureLegs.second.second);
                    sw.WriteLine("textureHands = " + personInfo.textureHands.first + ":" + personInfo.textureHands.second.first + ":" + personInfo.textureHands.second.second);
                    sw.WriteLine("textureFeet = " + personInfo.textureFeet.first + ":" + personInfo.textureFeet.second.first + ":" + personInfo.textureFeet.second.second);
                    sw.WriteLine();

                    sw.WriteLine("attrCharisma = " + personInfo.attrCharisma);
                    sw.WriteLine("attrCreativity = " + personInfo.attrCreativity);
                    sw.WriteLine("attrEgo = " + personInfo.attrEgo);
                    sw.WriteLine("attrHumor = " + personInfo.attrHumor);
                    sw.WriteLine("attrIntellect = " + personInfo.attrIntellect);
                    sw.WriteLine("attrRespectability = " + personInfo.attrRespectability);
                    sw.WriteLine();

                    // Write accessoires
                    for (int i = 0; i < personInfo.accessoiresList.Count; ++i)
                    {
                        sw.WriteLine("accessoires = " + personInfo.accessoiresList[i].first + ":" + personInfo.accessoiresList[i].second.first + ":" + personInfo.accessoiresList[i].second.second);
                    }
                    sw.WriteLine();
                }

                return true;
            }
            catch (Exception)
			{
				return false;
			}
		}

		public static PersonInfo loadPersonInfo(string filename)
		{
			// Starts as the default struct, so any key missing from a text file stays null, zero
			// or the enum's zero value, except the attributes, which get 1 below.
			PersonInfo personInfo = new PersonInfo();

			try
			{
                using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    // PersonInfoBinder throws for any type outside its allow list, which lands in
                    // the catch below just like a file that is not binary at all.
                    bf.Binder = new PersonInfoBinder();
                    personInfo = (PersonInfo)bf.Deserialize(fs);

                    // Add default clothes attributes
                    personInfo.attrCharisma = 1;
                    // After a binary read the stored attributes and accessories are discarded:
                    // attributes become 1 and the accessory list starts empty.
                    personInfo.attrCreativity = 1;
                    personInfo.attrEgo = 1;
                    personInfo.attrHumor = 1;
                    personInfo.attrIntellect = 1;
                    personInfo.attrRespectability = 1;

					// Add missing accessoire lists
					personInfo.accessoiresList = new List<Pair<PersonManager.Accessoires, Pair<PersonManager.Clothes, PersonManager.Clothes>>>();
                }
			}
			catch (Exception)
			{
				// Problems? Reset from Scratch and read the text format
				personInfo.attrCharisma = 1;
				personInfo.attrCreativity = 1;
				personInfo.attrEgo = 1;
				personInfo.attrHumor = 1;
				personInfo.attrIntellect = 1;
				personInfo.attrRespectability = 1;

				// Add missing accessoire lists
				personInfo.accessoiresList = new List<Pair<PersonManager.Accessoires, Pair<PersonManager.Clothes, PersonManager.Clothes>>>();

				// The file is opened again and parsed as text; exceptions raised here are not
				// caught and reach the caller.
				using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
				{
					StreamReader sr = new StreamReader(fs);

					string line = null;
					while ((line = sr.ReadLine()) != null)
					{
						// Blank lines and lines starting with # are skipped; unknown keys fall
						// through the switch and are ignored.
						if ((line == "") || (line.StartsWith("#")))
							continue;

						// A line without '=' makes temp[1] throw IndexOutOfRangeException; only
						// the text between the first and second '=' is the value, so a name
						// containing '=' is cut there.
						string[] temp = line.Split(new char[] { '=' });
						string varVal = temp[0].Trim();
						string value = temp[1].Trim();

						switch (varVal)
						{
							case "firstName":
								personInfo.firstName = value;
								break;
							case "lastName":
								personInfo.lastName = value;
								break;
							// The Loc keys look the value up through PersonManager.Instance.Loc
							// instead of using it as the name; whichever of firstName and
							// firstNameLoc comes later in the file wins.
							case "firstNameLoc":
								personInfo.firstName = PersonManager.Instance.Loc[value];
								break;
							case "lastNameLoc":
								personInfo.lastName = PersonManager.Instance.Loc[value];
								break;
							case "headMesh":
								personInfo.headMesh = value;
								break;
							case "bodyMesh":
								personInfo.bodyMesh = value;
								break;
							case "noseScale":
								// float.Parse uses the current culture, the same one the string
								// concatenation in savePersonInfo formats floats with.
								personInfo.noseScale = float.Parse(value);
								break;
							// Three colon-separated parts are needed: hair enum name, then the two
							// flag sets as comma-separated text; fewer parts throw.
							case "hairType":
								string[] splitted = value.Split(new char[] { ':' });
								personInfo.hairType.first = PersonManager.stringToHairType(splitted[0].Trim());
								personInfo.hairType.second = new Pair<PersonManager.Clothes, PersonManager.Clothes>(PersonManager.commaSeparatedStringToClothes(splitted[1].Trim()), PersonManager.commaSeparatedStringToClothes(splitted[2].Trim()));
								break;
							case "hairColorRaw":
								personInfo.hairColorRaw = PersonManager.stringToHairColorRaw(value);
								break;
							case "hairColorFine":
								personInfo.hairColorFine = float.Parse(value);
								break;
							case "skinColorRaw":
								personInfo.skinColorRaw = PersonManager.stringToSkinColorRaw(value);
								break;
							case "skinColorFine":
								personInfo.skinColorFine = float.Parse(value);
								break;
							case "eyesType":
								personInfo.eyesType = PersonManager.stringToEyesType(value);
								break;
							case "eyesMood":
								personInfo.eyesMood = PersonManager.stringToEyesMood(value);
								break;
							case "mouthType":
								personInfo.mouthType = PersonManager.stringToMouthType(value);
								break;
							case "mouthMood":
								personInfo.mouthMood = PersonManager.stringToMouthMood(value);
								break;
							// Two parts are read; the trailing colon savePersonInfo writes only
							// yields an ignored third part.
							case "clothes":
								splitted = value.Split(new char[] { ':' });
								personInfo.clothes = new Pair<PersonManager.Clothes, PersonManager.Clothes>(PersonManager.commaSeparatedStringToClothes(splitted[0].Trim()), PersonManager.commaSeparatedStringToClothes(splitted[1].Trim()));
								break;
							case "textureTorsos":
								splitted = value.Split(new char[] { ':' });
								personInfo.textureTorsos.first = splitted[0].Trim();
								personInfo.textureTorsos.second = new Pair<PersonManager.Clothes, PersonManager.Clothes>(PersonManager.commaSeparatedStringToClothes(splitted[1].Trim()), PersonManager.commaSeparatedStringToClothes(splitted[2].Trim()));
								break;
							case "textureLegs":
								splitted = value.Split(new char[] { ':' });
								personInfo.textureLegs.first = splitted[0].Trim();
								personInfo.textureLegs.second = new Pair<PersonManager.Clothes, PersonManager.Clothes>(PersonManager.commaSeparatedStringToClothes(splitted[1].Trim()), PersonManager.commaSeparatedStringToClothes(splitted[2].Trim()));
								break;
							case "textureHands":
								splitted = value.Split(new char[] { ':' });
								personInfo.textureHands.first = splitted[0].Trim();
								personInfo.textureHands.second = new Pair<PersonManager.Clothes, PersonManager.Clothes>(PersonManager.commaSeparatedStringToClothes(splitted[1].Trim()), PersonManager.commaSeparatedStringToClothes(splitted[2].Trim()));
								break;
							case "textureFeet":
								splitted = value.Split(new char[] { ':' });
								personInfo.textureFeet.first = splitted[0].Trim();
								personInfo.textureFeet.second = new Pair<PersonManager.Clothes, PersonManager.Clothes>(PersonManager.commaSeparatedStringToClothes(splitted[1].Trim()), PersonManager.commaSeparatedStringToClothes(splitted[2].Trim()));
								break;
							case "attrCharisma":
								// byte.Parse throws for values outside 0 to 255.
								personInfo.attrCharisma = byte.Parse(value);
								break;
							case "attrCreativity":
								personInfo.attrCreativity = byte.Parse(value);
								break;
							case "attrEgo":
								personInfo.attrEgo = byte.Parse(value);
								break;
							case "attrHumor":
								personInfo.attrHumor = byte.Parse(value);
								break;
							case "attrIntellect":
								personInfo.attrIntellect = byte.Parse(value);
								break;
							case "attrRespectability":
								personInfo.attrRespectability = byte.Parse(value);
								break;

							// Each accessoires line appends one entry, so entries keep file order
							// and duplicates stay.
							case "accessoires":
								splitted = value.Split(new char[] { ':' });
								personInfo.accessoiresList.Add(new Pair<PersonManager.Accessoires, Pair<PersonManager.Clothes, PersonManager.Clothes>>(PersonManager.stringToAccessoires(splitted[0].Trim()), new Pair<PersonManager.Clothes, PersonManager.Clothes>(PersonManager.commaSeparatedStringToClothes(splitted[1].Trim()), PersonManager.commaSeparatedStringToClothes(splitted[2].Trim()))));
								break;
						}
					}
				}
			}

			return personInfo;
		}

		// Only lets the person and produced-film description types through when reading binary files
		internal sealed class PersonInfoBinder : SerializationBinder
		{
			/// <summary>
			/// Resolves the type from assembly and type name; an unresolved or disallowed type
			/// throws SerializationException, which aborts the whole deserialization.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type type = Type.GetType(typeName + ", " + assemblyName);
				if (type == null || !IsAllowed(type))
					throw new SerializationException("Type not allowed: " + typeName);
				return type;
			}

			/// <summary>
			/// Arrays are judged by their element type and generic types by their definition and
			/// each type argument, recursively; the base cases are primitives, string, PersonInfo,
			/// Film.FilmInfo, Film.FilmSceneInfo and enums declared inside PersonManager. Example:
			/// a Pair of PersonManager enums inside a List passes, while a Dictionary or a DateTime
			/// field fails, so a new PersonInfo field of another type must be allowed here too.
			/// </summary>
			private static bool IsAllowed(Type type)
			{
				if (type.IsArray)
					return IsAllowed(type.GetElementType());
				if (type.IsPrimitive || type == typeof(string) || type == typeof(PersonInfo) || type == typeof(Film.FilmInfo) || type == typeof(Film.FilmSceneInfo))
					return true;
				if (type.IsEnum)
					return type.DeclaringType == typeof(PersonManager);
				if (type.IsGenericType)
				{
					Type definition = type.GetGenericTypeDefinition();
					if (definition != typeof(Pair<,>) && definition != typeof(List<>))
						return false;
					foreach (Type argument in type.GetGenericArguments())
					{
						if (!IsAllowed(argument))
							return false;
					}
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Sets the bounds of the mesh resource behind the animated entity to a box from -100000 to
		/// 100000 on each axis; since the mesh itself changes, every entity using that mesh gets
		/// these bounds. Needs ogreEntity, so it only works after init has created one.
		/// </summary>
		public void MakeHugeBoundingBox()
		{
			using (MeshPtr mesh = this.ogreEntity.getAnimatedEntity().GetMesh())
			{
				mesh._setBounds(new AxisAlignedBox(-100000f, -100000f, -100000f, 100000f, 100000f, 100000f));
			}
		}

		// Save/Load Person Info
		public PersonInfo getPersonInfo()
		{
			// Snapshot of what save and Clone carry; fields are assigned into the struct, but the
			// accessory List is the same object.
			return new PersonInfo(this);
		}

		/// <summary>
		/// clothes is set first, so the hair setters read the new gender bit when choosing the hair
		/// decal. The hair and skin setters each recompute and rebuild, so hair is recomputed three
		/// times and skin twice, while eye and mouth setters skip unchanged values. Skeleton, name,
		/// animation, briefcase and segway are left as they are.
		/// </summary>
		public void load(PersonInfo personInfo)
		{
			this.firstName = personInfo.firstName;
			this.lastName = personInfo.lastName;

			this.clothes = personInfo.clothes;

			this.setHeadMesh(personInfo.headMesh);
			this.setBodyMesh(personInfo.bodyMesh);
			this.setNoseScale(personInfo.noseScale);


			this.setHairType(personInfo.hairType);
			this.setHairColorRaw(personInfo.hairColorRaw);
			this.setHairColorFine(personInfo.hairColorFine);

			this.setSkinColorRaw(personInfo.skinColorRaw);
			this.setSkinColorFine(personInfo.skinColorFine);

			this.setEyesType(personInfo.eyesType);
			this.setEyesMood(personInfo.eyesMood);
			this.setMouthType(personInfo.mouthType);
			this.setMouthMood(personInfo.mouthMood);

			this.setTorsos(personInfo.textureTorsos);
			this.setHands(personInfo.textureHands);
			this.setLegs(personInfo.textureLegs);
			this.setFeet(personInfo.textureFeet);

			this.attrCharisma = personInfo.attrCharisma;
			this.attrCreativity = personInfo.attrCreativity;
			this.attrEgo = personInfo.attrEgo;
			this.attrHumor = personInfo.attrHumor;
			this.attrIntellect = personInfo.attrIntellect;
			this.attrRespectability = personInfo.attrRespectability;

			this.setAccessoires(personInfo.accessoiresList);
		}

		#region PersonInfo
		/// <summary>
		/// Value type shared by the text and binary formats; the binary reader checks every field's
		/// type with PersonInfoBinder, so a new field needs a type IsAllowed accepts.
		/// </summary>
		[Serializable]
		public struct PersonInfo
		{
			public string firstName;
			public string lastName;
			public string headMesh;
			public string bodyMesh;
			public float noseScale;

			public Pair<PersonManager.HairType, Pair<PersonManager.Clothes, PersonManager.Clothes>> hairType;
			public PersonManager.HairColorRaw hairColorRaw;
			public float hairColorFine;

			public PersonManager.SkinColorRaw skinColorRaw;
			public float skinColorFine;

			public PersonManager.EyesType eyesType;
			public PersonManager.EyesMood eyesMood;
			public PersonManager.MouthType mouthType;
			public PersonManager.MouthMood mouthMood;

			public Pair<PersonManager.Clothes, PersonManager.Clothes> clothes;
			public Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>> textureTorsos;
			public Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>> textureLegs;
			public Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>> textureHands;
			public Pair<string, Pair<PersonManager.Clothes, PersonManager.Clothes>> textureFeet;

			public byte attrCharisma;
			public byte attrCreativity;
			public byte attrEgo;
			public byte attrHumor;
			public byte attrIntellect;
			public byte attrRespectability;

			public List<Pair<PersonManager.Accessoires, Pair<PersonManager.Clothes, PersonManager.Clothes>>> accessoiresList;

			/// <summary>
			/// Takes each field from the person; accessoiresList is the same List object, not a
			/// copy.
			/// </summary>
			internal PersonInfo(Person person)
			{
				this.firstName = person.firstName;
				this.lastName = person.lastName;
				this.headMesh = person.meshHead;
				this.bodyMesh = person.meshBody;
				this.noseScale = person.noseScale;

				this.hairType = person.hairType;
				this.hairColorRaw = person.hairColorRaw;
				this.hairColorFine = person.hairColorFine;

				this.skinColorRaw = person.skinColorRaw;
				this.skinColorFine = person.skinColorFine;

				this.eyesType = person.eyesType;
				this.eyesMood = person.eyesMood;
				this.mouthType = person.mouthType;
				this.mouthMood = person.mouthMood;

				this.clothes = person.clothes;
				this.textureTorsos = person.textureTorsos;
				this.textureHands = person.textureHands;
				this.textureLegs = person.textureLegs;
				this.textureFeet = person.textureFeet;

				this.attrCharisma = person.attrCharisma;
				this.attrCreativity = person.attrCreativity;
				this.attrEgo = person.attrEgo;
				this.attrHumor = person.attrHumor;
				this.attrIntellect = person.attrIntellect;
				this.attrRespectability = person.attrRespectability;

				this.accessoiresList = person.accessoiresList;
			}
		}
		#endregion //PersonInfo
		#endregion //methods
	}
}
