using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Util.Xml;

namespace Seltalia.Crazytv.GameState.JobFramework.SceneData
{
    /// <summary>
    /// A fixed person of a room type (receptionist, bank clerk, ...). Read from a FixedPersons
    /// child: sub nodes Task ("Idle" or anything else for doing nothing), Visible, Tags (Guy.GuyTags
    /// names), Location (Position "x,y,z" and Orientation in room space) and PersonFiles, whose
    /// children name .person files of which one is drawn at random.
    /// </summary>
    [Serializable]
    public class ScenePerson
    {
        private string task;
        private bool visible;
        private Guy.GuyTags tags;
        private PositionAndOrientation location = new PositionAndOrientation();
        private List<string> personFiles = new List<string>();

        public string Task
        {
            get { return task; }
        }

        public bool Visible
        {
            get { return visible; }
        }

        public Guy.GuyTags Tags
        {
            get { return tags; }
        }

        public PositionAndOrientation Location
        {
            get { return location; }
        }

        /// <summary>
        /// One of the person files at random, or null when none is given.
        /// </summary>
        public string RandomPersonFile
        {
            get { return personFiles.Count == 0 ? null : personFiles[Seltalia.Util.Random.Next(0, personFiles.Count)]; }
        }

        public void Load(XmlEditorNode personXml)
        {
            task = personXml.GetSubNodeValue("Task", "Idle");
            visible = personXml.GetSubNodeValue("Visible", true);
            tags = (Guy.GuyTags)Enum.Parse(typeof(Guy.GuyTags), personXml.GetSubNodeValue("Tags", "0"));
            XmlEditorNode tempNode;
            if ((tempNode = personXml.GetFirstChildNamed("Location")) != null)
            {
                Mogre.Vector3 position = Mogre.Vector3.ZERO;
                Mogre.Radian orientation = new Mogre.Radian(0);
                tempNode.GetContainedPositionAndOrientation(ref position, ref orientation);
                location = new PositionAndOrientation(position, orientation);
            }
            if ((tempNode = personXml.GetFirstChildNamed("PersonFiles")) != null)
            {
                foreach (XmlEditorNode node in tempNode.Children)
                    personFiles.Add(node.InnerText);
            }
        }
    }
}
