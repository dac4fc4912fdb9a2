/*
 * Keeps a cached copy of a Person's appearance and turns the differences into a ChangedParts bit
 * mask for a rendering subclass. UpdatePerson compares each incoming value with its cached field,
 * stores the new value and ORs in the matching flag. A changed scene or node, or the lack of an
 * earlier build, widens the mask to ALL. A non-empty mask goes to the abstract buildOgrePerson.
 * After that the eye and mouth moods are always pushed through the virtual setters, and the
 * person's animation, if any, is started. Subclasses read the cached fields as shared state while
 * building.
 */
using System;
using Mogre;

namespace Seltalia.MudTV.AseParser
{
    public abstract class PersonOgre : IDisposable
    {
        /// <summary>
        /// Flags start at bit 1. ALL is 0xfffffff, the low 28 bits, so it lacks Scene at bit 31. A
        /// mask ORed from single flags can never equal ALL; it does so only when ALL is assigned
        /// directly.
        /// </summary>
        [Flags]
        protected enum ChangedParts
        {
            NONE = 0,
            Mesh_Torsos = 1 << 1,
            Mesh_Head = 1 << 2,
            Mesh_Nose = 1 << 3,
            Mesh_Ears = 1 << 4,
            Mesh_Hair = 1 << 5,
            Texture_Torsos = 1 << 6,
            Texture_Hands = 1 << 7,
            Texture_Legs = 1 << 8,
            Texture_Feet = 1 << 9,
            Texture_Hair = 1 << 10,
            Texture_Eye = 1 << 11,
            Texture_Mouth = 1 << 12,
            Colour = 1 << 13,
            Mesh_Accessoires = 1 << 14,
            Briefcase = 1 << 15,
            Segway = 1 << 16,

            Scene = 1 << 31,
            ALL = 0xfffffff,
        };

        /// <summary>
        /// False until the first UpdatePerson finishes, and reset whenever the scene or node
        /// changes; while it is false, the next update rebuilds everything.
        /// </summary>
        protected bool wasBuild;
        protected SceneManager scene;
        protected SceneNode node;

        protected string id;
        protected string textureTorsos;
        protected string textureHands;
        protected string textureLegs;
        protected string textureFeet;
        protected string textureHair;
        protected string textureHairDecal;

        protected string meshTorsos;
        protected string meshHead;
        protected string meshNose;
        protected string meshEars;
        protected string meshHair;
        /// <summary>
        /// One entry per accessory, with ".mesh" appended; it stays null until a non-empty
        /// accessory list is first seen.
        /// </summary>
        protected string[] meshAccessoires;

        protected bool briefcase;
        protected bool segway;

        protected string skeleton;

        protected float noseScale;

        protected bool isMale;
        protected PersonManager.EyesType eyeType;
        protected PersonManager.MouthType mouthType;
        protected PersonManager.MouthType beardType;
        protected PersonManager.EyesMood eyeMood;
        protected PersonManager.MouthMood mouthMood;
        protected ColourValue skinColour;
        protected ColourValue hairColourBase;
        protected ColourValue hairColourHighlight;

        /// <summary>
        /// Receives the accumulated mask; implementations read the cached fields rather than the
        /// Person.
        /// </summary>
        protected abstract void buildOgrePerson(ChangedParts changed);
        public abstract Entity getAnimatedEntity();


        /// <summary>
        /// The base setters only cache the mood. UpdatePerson calls them on every update after
        /// building, so overrides can refresh materials on entities that already exist.
        /// </summary>
        public virtual void setEyeMood(PersonManager.EyesMood eyeMood) { this.eyeMood = eyeMood; }
        public virtual void setMouthMood(PersonManager.MouthMood mouthMood) { this.mouthMood = mouthMood; }


        public PersonOgre()
        {
        }

        public virtual void Dispose()
        {
        }



        /// <summary>
        /// Each call syncs the cache from person and rebuilds only the parts that differ. For
        /// example, if only textureLegs changed on an already built person, changed is Texture_Legs
        /// and buildOgrePerson receives just that flag.
        /// </summary>
        public void UpdatePerson(Person person, SceneManager scene, SceneNode node)
        {
            // A different scene or node invalidates whatever was built in the old one, which
            // forces ALL further down.
            if (this.scene != scene)
            {
                this.scene = scene;
                wasBuild = false;
            }

            if (this.node != node)
            {
                this.node = node;
                wasBuild = false;
            }

            id = person.uniqueName;

            ChangedParts changed = ChangedParts.NONE;

            changed |= SetChangedWithFlag(ref textureTorsos, person.textureTorsos.first, ChangedParts.Texture_Torsos);
            changed |= SetChangedWithFlag(ref textureHands, person.textureHands.first, ChangedParts.Texture_Hands);
            changed |= SetChangedWithFlag(ref textureLegs, person.textureLegs.first, ChangedParts.Texture_Legs);
            changed |= SetChangedWithFlag(ref textureFeet, person.textureFeet.first, ChangedParts.Texture_Feet);
            changed |= SetChangedWithFlag(ref textureHair, person.textureHair, ChangedParts.Texture_Hair);
            // textureHairDecal hat keinen eigenen changed-Wert, sondern ist immer mit textureHair zusammen
            changed |= SetChangedWithFlag(ref textureHairDecal, person.textureHairDecal, ChangedParts.Texture_Hair);
            changed |= SetChangedWithFlag(ref textureTorsos, person.textureTorsos.first, ChangedParts.Texture_Torsos);

            changed |= SetChangedWithFlag(ref meshTorsos, person.meshBody, ChangedParts.Mesh_Torsos);
            changed |= SetChangedWithFlag(ref meshHead, person.meshHead, ChangedParts.Mesh_Head);
            changed |= SetChangedWithFlag(ref meshNose, person.meshNose, ChangedParts.Mesh_Nose);
            changed |= SetChangedWithFlag(ref meshEars, person.meshEars, ChangedParts.Mesh_Ears);
            changed |= SetChangedWithFlag(ref meshHair, person.meshHair, ChangedParts.Mesh_Hair);

            // Accessories are compared as an ordered list: a length difference, or any position
            // whose name plus ".mesh" differs from the stored entry, counts as a change. For
            // example, stored {"hat.mesh"} against incoming {"hat"} is unchanged.
            bool isAccDifferent = false;
            if (meshAccessoires == null)
            {
                // With nothing stored, an empty incoming list is no change, so meshAccessoires
                // stays null.
                if (person.accessoiresList.Count > 0) isAccDifferent = true;
            }
            else
            {
                if (person.accessoiresList.Count != meshAccessoires.Length)
                    isAccDifferent = true;
                else
                {
                    for (int i = 0; i < person.accessoiresList.Count; ++i)
                    {
                        if(person.accessoiresList[i].first + ".mesh" != meshAccessoires[i])
                        {
                            isAccDifferent = true;
                            break;
                        }
                    }
                }
            }
            if (isAccDifferent)
            {
                // Any difference rebuilds the whole array, so emptying a previous list leaves a
                // zero-length array rather than null.
                meshAccessoires = new string[person.accessoiresList.Count];
                for (int i = 0; i < person.accessoiresList.Count; ++i)
                {
                    meshAccessoires[i] = person.accessoiresList[i].first + ".mesh";
                }
                changed |= ChangedParts.Mesh_Accessoires;
            }

            if (briefcase != person.Briefcase)
            {
                briefcase = person.Briefcase;
                changed |= ChangedParts.Briefcase;
            }
            if (segway != person.Segway)
            {
                segway = person.Segway;
                changed |= ChangedParts.Segway;
            }

            // The nose scale shares the Mesh_Nose flag with the nose mesh name.
            if (noseScale != person.noseScale)
            {
                noseScale = person.noseScale;
                changed |= ChangedParts.Mesh_Nose;
            }


            // The three colours share one flag, so a change in any one of them recaches all three.
            if ((skinColour != person.skinColor)
            || (hairColourBase != person.hairColorMain)
            || (hairColourHighlight != person.hairColorSecond))
            {
                skinColour = person.skinColor;
                hairColourBase = person.hairColorMain;
                hairColourHighlight = person.hairColorSecond;
                changed |= ChangedParts.Colour;
            }

            // These values and skeleton carry no flag. They are only read when a build or a mood
            // setter runs, so a new skeleton takes effect only on a full rebuild.
            isMale = person.isMale();
            eyeType = person.eyesType;
            mouthType = person.mouthType;
            eyeMood = person.eyesMood;
            mouthMood = person.mouthMood;

            skeleton = person.skeleton;

            // Before the first build, or after a scene or node change, everything is rebuilt no
            // matter what differed.
            if (!wasBuild)
            {
                changed = ChangedParts.ALL;
            }

            if (changed != ChangedParts.NONE)
            {
                buildOgrePerson(changed);
            }


            // Called after buildOgrePerson so that overrides find their entities already created;
            // the values passed are the ones just cached.
            setEyeMood(eyeMood);
            setMouthMood(mouthMood);

            wasBuild = true;
            // The animation is started on every update while person.animation is non-null, not
            // only when it changes.
            if (person.animation != null)
            {
                person.startAnimation(person.animation);
            }
        }

        /// <summary>
        /// Uses string value equality: two nulls count as equal and yield NONE; otherwise the field
        /// is overwritten and flag is returned.
        /// </summary>
        ChangedParts SetChangedWithFlag(ref string field, string newValue, ChangedParts flag)
        {
            if (field != newValue)
            {
                field = newValue;
                return flag;
            }
            else return ChangedParts.NONE;
        }
    }
}
