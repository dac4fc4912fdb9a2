/*
 * Loads a film made of numbered scenes from a text meta file in the filmlets directory, keeps one
 * scene active and forwards playback, camera, visibility and character calls to that scene. The
 * constructor builds every scene, init must then hand them the scene manager, node and camera, and
 * update/updateCamera drive the active scene each frame. nextScene cycles the active scene in key
 * order. Scene state can be saved or restored with BinaryFormatter, and a lighter FilmInfo struct
 * records only the chosen characters per scene, for saving and rebuilding a produced film on top
 * of a freshly loaded meta file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mogre;
using System.IO;
using Seltalia.Util;
using LogSystem=Seltalia.Util.LogSystem;
using System.Runtime.Serialization.Formatters.Binary;

namespace Seltalia.MudTV.AseParser
{
    public class Film : IDisposable
    {
        /// <summary>
        /// Keyed by the scene id parsed from the meta file, so Values are in ascending id order.
        /// getActiveFilmScene reads by position through Values, while save, load and FilmInfo index
        /// the list directly, which looks up key i, so those expect ids 0..Count-1.
        /// </summary>
        SortedList<int, FilmScene> filmsceneList = new SortedList<int, FilmScene>();

        SceneManager sceneManager;

        string filenameFilmEx;
        /// <summary>
        /// Position in filmsceneList.Values, not a scene id.
        /// </summary>
        int activeFilmScene = 0;

        public string FilenameFilmEx
        {
            get { return filenameFilmEx; }
        }

        public Film(string filenameMeta, bool crazyTV, bool studio)
        {
            // Only the file name of filenameMeta is used; its directory is replaced by the
            // filmlets folder next to the mesh path.
            filenameFilmEx = PersonManager.Instance.pathToMeshes + "/../filmlets/" + Path.GetFileName(filenameMeta);

            String fileDirName = Path.GetDirectoryName(FilenameFilmEx) + "/";

            using (StreamReader sr = File.OpenText(filenameFilmEx))
            {
                string s;
                while ((s = sr.ReadLine()) != null)
                {
                    // Only lines starting with "filmscene" are used; every other line is skipped.
                    if (s.StartsWith("filmscene"))
                    {
                        string[] split = s.Split(',');

                        // For a line "filmscene 3, scene_a", split[0] is "filmscene 3", removing
                        // the prefix leaves "3" and the id is 3; a non-numeric id makes int.Parse
                        // throw.
                        int id = int.Parse(split[0].Trim().Remove(0, "filmscene".Length).Trim());
                        string filmscene = split[1].Trim();

                        // The scene file is taken relative to the meta file's own directory, e.g.
                        // ".../filmlets/" + "scene_a".
                        FilmScene fs = new FilmScene(fileDirName + filmscene, true, studio);
                        // A repeated id makes SortedList.Add throw, aborting construction.
                        filmsceneList.Add(id, fs);
                    }
                }
            }
        }

        /// <summary>
        /// Disposes each scene and then empties the list, so a second call finds Count 0 and does
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (filmsceneList.Count > 0)
            {
                foreach (var item in filmsceneList.Values)
                {
                    item.Dispose();
                }
                filmsceneList.Clear();
            }
        }

        /// <summary>
        /// Must run after construction and before update or camera calls, because the scenes
        /// receive their scene manager, parent node and camera only here.
        /// </summary>
        public void init(SceneManager sceneManager, SceneNode sceneNode, Camera camera)
        {
            this.sceneManager = sceneManager;

            foreach (FilmScene item in filmsceneList.Values)
            {
                item.init(sceneManager, sceneNode, camera);
            }
        }

        public void SetCamera(Camera camera)
        {
            foreach(FilmScene item in filmsceneList.Values)
            {
                item.SetCamera(camera);
            }
        }

        /// <summary>
        /// Reads by position, so with ids 2, 5 and 9 position 0 is scene 2; an empty list throws
        /// ArgumentOutOfRangeException rather than returning null.
        /// </summary>
        public FilmScene getActiveFilmScene()
        {
            if (activeFilmScene < 0) return null;
            return filmsceneList.Values[activeFilmScene];
        }


        public void setRandomPeople()
        {
            getActiveFilmScene().setRandomPeople();
        }

        public void setRandomPeopleMatchingOnly()
        {
            getActiveFilmScene().setRandomPeopleMatchingOnly();
        }

        /// <summary>
        /// Deactivates the current scene before moving on so only one scene has isActive set.
        /// </summary>
        public void nextScene()
        {
            getActiveFilmScene().isActive = false;
            
            // Wraps around: with three scenes, position 2 moves to 0.
            activeFilmScene = (activeFilmScene + 1) % filmsceneList.Count;

            getActiveFilmScene().isActive = true;
        }

        public void nextCamera()
        {
            getActiveFilmScene().nextCamera();
        }

        public void nextTake()
        {
            getActiveFilmScene().nextTake();
        }

        public void update(long timeGame)
        {
            if (activeFilmScene < 0) return;
            getActiveFilmScene().update(timeGame);
        }

        public void updateCamera(bool forceMove)
        {
            if (activeFilmScene < 0) return;
            getActiveFilmScene().updateCamera(forceMove, false);
        }

        public void updateCamera()
        {
            getActiveFilmScene().updateCamera(false, false);
        }

        public bool toggleMoveCamera()
        {
            // The assignment is the return value, so callers get the new flag after the toggle.
            return getActiveFilmScene().moveCamera = !getActiveFilmScene().moveCamera;
        }

        public bool setMoveCamera(bool moveCamera)
        {
            return getActiveFilmScene().moveCamera = moveCamera;
        }

        public bool toggleAutoswitchCamera()
        {
            return getActiveFilmScene().autoswitchCamera = !getActiveFilmScene().autoswitchCamera;
        }

        public bool setAutoswitchCamera(bool autoswitchCamera)
        {
            return getActiveFilmScene().autoswitchCamera = autoswitchCamera;
        }

        public bool toggleAutoswitchTake()
        {
            return getActiveFilmScene().autoswitchTake = !getActiveFilmScene().autoswitchTake;
        }

        public bool setAutoswitchTake(bool autoswitchTake)
        {
            return getActiveFilmScene().autoswitchTake = autoswitchTake;
        }

        public bool toggleSceneVisibility()
        {
            return getActiveFilmScene().toggleSceneVisibility();
        }

        public void setSceneVisibility(bool sceneVisibility)
        {
            getActiveFilmScene().setSceneVisibility(sceneVisibility);
        }

        public bool toggleObjectVisibility()
        {
            return getActiveFilmScene().toggleObjectVisibility();
        }

        public void setObjectVisibility(bool visibility)
        {
            // Defaults to also applying the visibility to the characters.
            setObjectVisibility(visibility, true);
        }

        public void setObjectVisibility(bool visibility, bool cascadeToCharacters)
        {
            getActiveFilmScene().setObjectVisibility(visibility, cascadeToCharacters);
        }

        public void setCharacterVisibility(int characterNumber, bool visibility)
        {
            getActiveFilmScene().setCharacterVisibility(characterNumber, visibility);
        }

        public Entity GetSceneEntity(int index)
        {
            if (activeFilmScene < 0) return null;
            return getActiveFilmScene().GetSceneEntity(index);
        }

        public String getFrameInfo()
        {
            return getActiveFilmScene().getFrameInfo();
        }         
        
        public int getFrame()
        {
            if (activeFilmScene < 0) return 0;
            return getActiveFilmScene().getFrame();
        }
        public int getFrameFirst()
        {
            if (activeFilmScene < 0) return 0;
            return getActiveFilmScene().getFrameFirst();
        }
        public int getTimeFirst()
        {
            if (activeFilmScene < 0) return 0;
            // Converts the first frame with the active scene's own frameToTime, so the result
            // depends on that scene's timing.
            return frameToTime(getActiveFilmScene().getFrameFirst());
        }
        public int getTimeLast()
        {
            if (activeFilmScene < 0) return 0;
            return frameToTime(getActiveFilmScene().getFrameLast());
        }
        public int getFrameLast()
        {
            if (activeFilmScene < 0) return 0;
            return getActiveFilmScene().getFrameLast();
        }

        public int getTimeInLoop()
        {
            if (activeFilmScene < 0) return 0;
            return getActiveFilmScene().getTimeInLoop();
        }

        public int frameToTime(int frame)
        {
            if (activeFilmScene < 0) return 0;
            return getActiveFilmScene().frameToTime(frame);
        }        

        public void jumpToFrame(int frame)
        {
            if (activeFilmScene < 0) return;
            getActiveFilmScene().jumpToFrame(frame);
        }

        public void jumpToTimeInLoop(int timeInLoopMS)
        {
            if (activeFilmScene < 0) return;
            getActiveFilmScene().jumpToTimeInLoop(timeInLoopMS);
        }

        public void jumpToTimeInLoop(int timeInLoopMS, long timeGameMS)
        {
            if (activeFilmScene < 0) return;
            getActiveFilmScene().jumpToTimeInLoop(timeInLoopMS, timeGameMS);
        }

        public int getCharacterCount()
        {
            return getActiveFilmScene().getCharacterCount();
        }

        public Person getCharacter(int characterNumber)
        {
            return getActiveFilmScene().getCharacter(characterNumber);
        }

        public void setCharacter(int characterNumber, Person person, bool force)
        {
            getActiveFilmScene().setCharacter(characterNumber, person, force);
        }

        public void setCharacter(int characterNumber, Person.PersonInfo personInfo, bool force)
        {
            getActiveFilmScene().setCharacter(characterNumber, personInfo, force);
        }

        public bool CharacterWasSet(int characterNumber)
        {
            return getActiveFilmScene().CharacterWasSet(characterNumber);
        }

        public FilmFace getFaces(int characterNumber)
        {
            // Reads the character list of the active scene directly, so an out-of-range number
            // throws instead of going through getCharacter.
            return getActiveFilmScene().characterList[characterNumber].filmFace;
        }

        /// <summary>
        /// Writes the scenes one after another into a single stream, in key order 0..Count-1; load
        /// reads them back in the same order, so both must see the same scene count.
        /// </summary>
        public void save(String filename)
        {
            using (var outStream = new FileStream(filename, FileMode.Create))
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();

                for (int i = 0; i < filmsceneList.Count; i++)
                {
                    // The indexer looks up key i, so a missing key throws KeyNotFoundException.
                    binaryFormatter.Serialize(outStream, filmsceneList[i]);
                }
            }
        }

        public static Film load(string filenameMeta, String filenameFilm, bool crazyTV, bool studio)
        {
            // Builds the film from the meta file first so the scene keys exist, then replaces each
            // scene with the saved one.
            Film film = new Film(filenameMeta, crazyTV, studio);

            using (var outStream = new FileStream(filenameFilm, FileMode.Open, FileAccess.Read))
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();

                for (int i = 0; i < film.filmsceneList.Count; i++)
                {
                    if (film.filmsceneList[i] != null)
                    {
                        // The scene built from the meta file is disposed before being overwritten,
                        // releasing what the constructor created.
                        film.filmsceneList[i].Dispose();
                        film.filmsceneList[i] = null;
                    }
                    film.filmsceneList[i] = (FilmScene)binaryFormatter.Deserialize(outStream);
                }
            }

            // Restores the first scene as active, since activeFilmScene is not part of the saved
            // stream.
            film.activeFilmScene = 0;

            return film;
        }

        public void SaveMeta(bool backupExistingFile)
        {
            getActiveFilmScene().SaveMeta(backupExistingFile);
        }

        [Serializable]
        public struct FilmSceneInfo
        {
            /// <summary>
            /// One entry per character slot of a scene, in character-number order.
            /// </summary>
            internal Person.PersonInfo[] personInfo;
        }

        [Serializable]
        public struct FilmInfo
        {
            string filenameMetaEx;

            public string FilenameMeta
            {
                get { return filenameMetaEx; }
            }

            public FilmSceneInfo[] filmsceneInfo;
            public string Name;
            public int Quality;
            public int TopLevelCategory;
            public int Genre;

            public FilmInfo(Film film)
            {
                // Stores only the file name; loadProducedFilm passes it back to the constructor,
                // which again resolves it inside the filmlets folder.
                filenameMetaEx = Path.GetFileName(film.FilenameFilmEx);

                filmsceneInfo = new FilmSceneInfo[film.filmsceneList.Count()];

                Name = string.Empty;
                // Quality, TopLevelCategory and Genre start at 1 and Name empty; callers set them
                // before saving.
                Quality = 1;
                TopLevelCategory = 1;
                Genre = 1;

                for (int i = 0; i < film.filmsceneList.Count(); i++)
                {
                    // Sized from the scene's character count, with scenes taken by key i.
                    filmsceneInfo[i].personInfo = new Person.PersonInfo[film.filmsceneList[i].getCharacterCount()];

                    for (int j = 0; j < filmsceneInfo[i].personInfo.Length; j++)
                    {
                        // Asks each slot for its Person through getCharacter, so every slot needs
                        // a character for this to succeed.
                        filmsceneInfo[i].personInfo[j] = film.filmsceneList[i].getCharacter(j).getPersonInfo();
                    }
                }
            }
        }

        public FilmInfo getFilmInfo()
        {
            return new FilmInfo(this);
        }

        /// <summary>
        /// Overwrites any existing file; any exception during open or serialize is swallowed and
        /// reported as false.
        /// </summary>
        public bool saveProducedFilm(FilmInfo filmInfo, string filename)
        {
            try
            {
                using (var outStream = new FileStream(filename, FileMode.Create))
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();

                    binaryFormatter.Serialize(outStream, filmInfo);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static Film loadProducedFilm(FilmInfo filmInfo, bool crazyTV, bool studio)
        {
            Film film;

            // A default FilmInfo has both fields null, so this branch covers an empty or unset
            // struct by loading a fixed default meta file.
            if (filmInfo.FilenameMeta == null || filmInfo.filmsceneInfo == null)
            {
                film = new Film("shared/filmlets/show_talkA.meta", true, false);
                LogSystem.Logging.Error("FilmInfo didn't specify a meta file... loading default film \"show_talkA.meta\"");
            }
            else
            {
                // On this path crazyTV and studio from the caller are passed on, unlike the
                // default path above.
                film = new Film(filmInfo.FilenameMeta, crazyTV, studio);

                try
                {
                    for (int i = 0; i < film.filmsceneList.Count(); i++)
                    {
                        // Stops when the saved info has fewer scenes than the meta file; extra
                        // saved scenes are never read.
                        if (filmInfo.filmsceneInfo.Length <= i) break;

                        for (int j = 0; j < filmInfo.filmsceneInfo[i].personInfo.Length; j++)
                        {
                            // force is true so each saved character replaces whatever the scene
                            // already holds.
                            film.filmsceneList[i].setCharacter(j, filmInfo.filmsceneInfo[i].personInfo[j], true);
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure is logged and the partly filled film is still returned.
                    LogSystem.Logging.Error(e);
                }
            }

            return film;
        }

        public static Film loadProducedFilm(String filename, bool crazyTV, bool studio)
        {
            // Reads the FilmInfo from disk and then rebuilds the film from it.
            FilmInfo filmInfo = loadProducedFilmInfo(filename, crazyTV, studio);

            return loadProducedFilm(filmInfo, crazyTV, studio);
        }

        public static FilmInfo loadProducedFilmInfo(String filename, bool crazyTV, bool studio)
        {
            // Any name that already contains "producedfilm" is used as given; otherwise it is
            // looked up under shared/producedfilm.
            if (!filename.Contains("producedfilm")) filename = "shared/producedfilm/" + filename;

            FilmInfo filmInfo;

            using (var outStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                // The binder from Person decides how the serialized types are resolved while
                // reading the FilmInfo.
                binaryFormatter.Binder = new Person.PersonInfoBinder();

                filmInfo = (FilmInfo)binaryFormatter.Deserialize(outStream);
            }

            return filmInfo;
        }
    }
}
