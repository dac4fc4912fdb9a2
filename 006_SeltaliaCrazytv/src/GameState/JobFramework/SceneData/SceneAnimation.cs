using System;
using System.Collections.Generic;
using Seltalia.Util.Xml;

namespace Seltalia.Crazytv.GameState.JobFramework.SceneData
{
    /// <summary>
    /// A named scene: the clip the guy plays and the props (mesh, material) shown for it.
    /// Read from a SceneAnimation node: attribute Name, sub node GuyAnimation (defaults to the
    /// name), AnimatedWorldObjects with Mesh and Material per child.
    /// </summary>
    public class SceneAnimation
    {
        private string name;
        private string guyAnimation;
        private List<Tuple<string, string>> animatedObjects = new List<Tuple<string, string>>();

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string GuyAnimation
        {
            get { return guyAnimation; }
            set { guyAnimation = value; }
        }

        public List<Tuple<string, string>> AnimatedObjects
        {
            get { return animatedObjects; }
        }

        public void Load(XmlEditorNode sceneAnimationXml)
        {
            Name = sceneAnimationXml.GetAttributeValue("Name", "default");
            GuyAnimation = sceneAnimationXml.GetSubNodeValue("GuyAnimation", Name);
            XmlEditorNode objects = sceneAnimationXml.GetFirstChildNamed("AnimatedWorldObjects");
            if (objects == null)
                return;
            foreach (XmlEditorNode node in objects.Children)
                animatedObjects.Add(new Tuple<string, string>(node.GetSubNodeValue("Mesh", ""), node.GetSubNodeValue("Material", "")));
        }
    }
}
