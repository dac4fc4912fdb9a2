/*
 * Represents one animated person in a film scene, built from an ASE helper object whose node name
 * is CHARACTER followed by a number. The constructor takes the id, name and node transform and
 * creates the Person. init then attaches that Person to a scene node and starts its "animation"
 * clip, and update drives it each tick with the face mood that the FilmFace gives for the scene's
 * current frame. loadMeta reads the mesh, skeleton and clothing line for this id from a
 * comma-separated meta file, along with the matching .face file, and saveMeta writes a line in the
 * same format.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Mogre;
using Seltalia.MogreUtil;
using Seltalia.Util.LogSystem;

namespace Seltalia.MudTV.AseParser
{
    [Serializable]
    internal class FilmCharacter : IDisposable
    {
        internal const string CharacterPrefix = "CHARACTER";

        private FilmScene filmScene;
        
        /// <summary>
        /// The scene manager and node are NonSerialized, so a deserialized instance has neither
        /// until init(SceneManager) sets them.
        /// </summary>
        [NonSerialized]
        private SceneManager sceneManager;
        [NonSerialized]
        internal SceneNode node;

        internal string name;
        internal int id;

        /// <summary>
        /// Snapshot of the helper's node transform taken in the constructor: position, rotation
        /// axis and angle, scale, and scale axis and angle.
        /// </summary>
        private Vector3 pos = new Vector3();
        private Vector3 rotAxis = new Vector3();
        private float rotAngle;
        private Vector3 scalePos = new Vector3();
        private Vector3 scaleRotAxis = new Vector3();
        private float scaleRotAngle;
        
        internal bool _wasSet;
        
        internal Person _person;

        public bool wasSet
        {
            get { return this._wasSet; }
            set { this._wasSet = value; }
        }

        public Person person
        {
            get { return this._person; }
        }

        private string filenameMesh = "male01_body_0.mesh";
        private string filenameSkeleton = "male01_body.mesh.skeleton";
        /// <summary>
        /// The first element holds the clothes to wear and the second the clothes marked with a no_
        /// prefix in the meta file; both start as empty flag sets.
        /// </summary>
        internal Pair< PersonManager.Clothes, PersonManager.Clothes > clothes = 
            new Pair< PersonManager.Clothes, PersonManager.Clothes >((PersonManager.Clothes)0, (PersonManager.Clothes)0);
        internal FilmFace filmFace = new FilmFace();


        internal FilmCharacter( FilmScene filmScene, AseHelperObject aseHelperObject )
        {
            this.filmScene = filmScene;

            // Node name CHARACTER03 gives id 3 and name CHARACTER3, because the name is rebuilt
            // from the prefix and the parsed number. A node name without a numeric suffix after
            // the prefix makes int.Parse throw.
            id = int.Parse( aseHelperObject.nodeName.Remove( 0, CharacterPrefix.Length ) );
            name = aseHelperObject.nodeName.Remove( CharacterPrefix.Length ) + id;
            pos = aseHelperObject.nodeTM.tmPos;
            rotAxis = aseHelperObject.nodeTM.tmRotAxis;
            rotAngle = aseHelperObject.nodeTM.tmRotAngle;
            scalePos = aseHelperObject.nodeTM.tmScale;
            scaleRotAxis = aseHelperObject.nodeTM.tmScaleAxis;
            scaleRotAngle = aseHelperObject.nodeTM.tmScaleAxisAng;

            // Only the static node transform is used; an animation on the helper is not applied.
            if( aseHelperObject.tmAnimation != null && AseFile.DebugPrintWarnings ) Logging.Warn( "Ignored tmAnimation != null in FilmCharacter" );

            _person = new Person(name);
        }


        public void Dispose()
        {
            if( node != null )
            {
                // Exceptions from detaching are swallowed, so the Person and node are still
                // released.
                try { node.DetachAllObjects(); }
                catch { }

                if( _person != null ) _person.Dispose();
                sceneManager.DestroySceneNode( node );
                node.Dispose();
            }
            // Clearing the references makes update return early from now on.
            node = null;
            _person = null;
            sceneManager = null;
            filmScene = null;
        }

        internal void init()
        {
            // Reapplies the stored scene manager and node, so it needs an earlier
            // init(SceneManager) to have set them.
            init( sceneManager, node );
        }

        internal void init( SceneManager sceneManager )
        {
            // Creates a fresh child of the film scene's node for this character on every call.
            init( sceneManager, filmScene.sceneNode.CreateChildSceneNode() );
        }
        
        private void init( SceneManager sceneManager, SceneNode node )
        {
            this.sceneManager = sceneManager;
            this.node = node;

            _person.init( sceneManager, node, true, false );

            _person.startAnimation( "animation" );
        }

        internal void update( int timeInLoop )
        {
            // After Dispose _person is null, so a disposed character is skipped.
            if( _person == null ) return;

            _person.update( timeInLoop );
            _person.setFaceMood( filmFace.getFace( filmScene.getFrame() ) );
        }

        internal void setRandomPerson()
        {
            person.setRandomClothes();
        }

        internal void setRandomPersonMatchingOnly()
        {
            person.setRandomClothesMatchingOnly();
        }

        internal bool loadMeta( string filenameMeta )
        {
            // The face file sits beside the meta file and is named after the character, e.g.
            // CHARACTER3.face. It is loaded before the meta file's existence is checked, so face
            // changes apply even without a meta file.
            string filenameFace = Path.GetDirectoryName( filenameMeta ) + "/" + name + ".face";
            filmFace.load( filenameFace );
            
            if (!File.Exists(filenameMeta)) return false;

            using( StreamReader sr = File.OpenText( filenameMeta ) )
            {
                string line = "";
                while( ( line = sr.ReadLine() ) != null )
                {
                    // Expected line: CHARACTER3, mesh file, skeleton file, then clothing names,
                    // where a no_ prefix marks an item to leave out.
                    if( line.StartsWith( CharacterPrefix ) )
                    {
                        string[] tokens = line.Split( ',' );
                        int tid = int.Parse( tokens[ 0 ].Remove( 0, CharacterPrefix.Length ) ); // Remove "CHARACTER"
                        if( tid == id )
                        {
                            filenameMesh = tokens[ 1 ].Trim();
                            filenameSkeleton = tokens[ 2 ].Trim();

                            PersonManager.Clothes sharedClothes = (PersonManager.Clothes)0u;
                            PersonManager.Clothes sharedNoClothes = (PersonManager.Clothes)0u;

                            for( int i = 3; i < tokens.Length; i++ )
                            {
                                string singleClothName = tokens[ i ].Trim();
                                if( singleClothName.StartsWith( "no_" ) )
                                {
                                    // Substring(3) drops the no_ prefix. Each name's flag is ORed
                                    // in, so a repeated name has no further effect.
                                    sharedNoClothes |= PersonManager.stringToClothes( singleClothName.Substring( 3 ) );
                                }
                                else
                                {
                                    sharedClothes |= PersonManager.stringToClothes( singleClothName );
                                }
                            }

                            clothes = new Pair<PersonManager.Clothes, PersonManager.Clothes>( sharedClothes, sharedNoClothes );

                            // Clothes before Skeleton. Otherwise: crash
                            _person.clothes = clothes;
                            // The gender is male exactly when the male flag is among the worn
                            // clothes.
                            _person.setGender( ( clothes.first & PersonManager.Clothes.male ) == PersonManager.Clothes.male );
                            _person.skeleton = filenameSkeleton;
                            _person.setRandomClothesMatchingOnly();

                            // Only the first line with this id is used; the rest of the file is
                            // not read.
                            return true;
                        }
                    }
                }
            }

            return false;
        }



        /// <summary>
        /// Writes this character's line in the format loadMeta reads, ending with a newline. The
        /// writer stays open for the caller, who can write several characters into one file.
        /// </summary>
        internal void saveMeta( StreamWriter sw )
        {
            // No separator follows the prefix, giving CHARACTER3, which loadMeta turns back into 3
            // by removing the prefix length.
            sw.Write( CharacterPrefix + id + ", " + filenameMesh + ", " + filenameSkeleton );

            foreach( string singleCloth in PersonManager.clothesToString( clothes.first ) )
            {
                sw.Write( ", " + singleCloth );
            }

            foreach( string singleCloth in PersonManager.clothesToString( clothes.second ) )
            {
                sw.Write( ", no_" + singleCloth );
            }

            sw.WriteLine();
        }

    }
}
