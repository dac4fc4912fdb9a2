/*
 * Holds the static description of one scene point: its name and type, its location and final
 * offset in the room, the animation to play, the attached objects, the status it leads to, the
 * worker jobs it allows and its possible animations. Instances come only from Load, which reads
 * one XML node and fills a default for each missing part. Named animation groups are expanded into
 * plain animation names during loading, through SceneDataLoader.
 */
using System.Collections.Generic;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Util;
using Seltalia.Util.Xml;

namespace Seltalia.Crazytv.GameState.JobFramework.SceneData
{
	[System.Serializable]
	[Network(isNetworked = false)]
	public class ScenePointData
	{
		/// <summary>
		/// IdleSceneMethod gives the StateChange type its own path, which uses ChangeState instead
		/// of PlayScene.
		/// </summary>
		public enum ScenePointType
		{
			GuyAnimation = 0,
			StateChange = 1,
			AvatarDestination = 2,
			Location = 3
		}

		private string name;
		private PositionAndOrientation roomLocation = new PositionAndOrientation();
		private PositionAndOrientation offsetOnFinalGuy = new PositionAndOrientation();
		private ScenePointType type;
		private string animation;
		/// <summary>
		/// Each pair holds the mesh and the material of one attached object, read from the
		/// AnimatedWorldObjects node.
		/// </summary>
		private List<System.Tuple<string, string>> attachedObjects = new List<System.Tuple<string, string>>();
		private GuyStatus destinationStatus;
		private List<JobType> allowedWorkerJobs = new List<JobType>();
		private List<string> possibleAnimations = new List<string>();

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public PositionAndOrientation RoomLocation
		{
			get { return roomLocation; }
			private set { roomLocation = value; }
		}

		public PositionAndOrientation OffsetOnFinalGuy
		{
			get { return offsetOnFinalGuy; }
			private set { offsetOnFinalGuy = value; }
		}

		public ScenePointType Type
		{
			get { return type; }
			set { type = value; }
		}

		public string Animation
		{
			get { return animation; }
			set { animation = value; }
		}

		public List<System.Tuple<string, string>> AttachedObjects
		{
			get { return attachedObjects; }
		}

		public GuyStatus DestinationStatus
		{
			get { return destinationStatus; }
			set { destinationStatus = value; }
		}

		public List<JobType> AllowedWorkerJobs
		{
			get { return allowedWorkerJobs; }
		}

		public List<string> PossibleAnimations
		{
			get { return possibleAnimations; }
		}

		/// <summary>
		/// The constructor is private, so every instance comes from Load.
		/// </summary>
		private ScenePointData()
		{
		}

		public static ScenePointData Load(XmlEditorNode scenePointXml)
		{
			ScenePointData data = new ScenePointData();
			// Missing values fall back to defaults: the name becomes "default", the type becomes
			// GuyAnimation, the animation becomes empty and the destination status becomes Unset.
			data.Name = scenePointXml.GetAttributeValue("Name", "default");
			data.Type = Seltalia.Util.Enum<ScenePointType>.Parse(scenePointXml.GetAttributeValue("Type", Seltalia.Util.Enum<ScenePointType>.ToString(ScenePointType.GuyAnimation)));
			data.Animation = scenePointXml.GetSubNodeValue("Animation", "");
			data.DestinationStatus = Seltalia.Util.Enum<GuyStatus>.Parse(scenePointXml.GetSubNodeValue("DestinationStatus", Seltalia.Util.Enum<GuyStatus>.ToString(GuyStatus.Unset)));
			XmlEditorNode tempNode;
			// Without a Location or OffsetOnFinal node, the field keeps the default
			// PositionAndOrientation created by its initializer.
			if ((tempNode = scenePointXml.GetFirstChildNamed("Location")) != null)
			{
				Mogre.Vector3 location = Mogre.Vector3.ZERO;
				Mogre.Radian orientation = new Mogre.Radian(0);
				tempNode.GetContainedPositionAndOrientation(ref location, ref orientation);
				data.RoomLocation = new PositionAndOrientation(location, orientation);
			}
			if ((tempNode = scenePointXml.GetFirstChildNamed("OffsetOnFinal")) != null)
			{
				Mogre.Vector3 location = Mogre.Vector3.ZERO;
				Mogre.Radian orientation = new Mogre.Radian(0);
				tempNode.GetContainedPositionAndOrientation(ref location, ref orientation);
				data.OffsetOnFinalGuy = new PositionAndOrientation(location, orientation);
			}
			if ((tempNode = scenePointXml.GetFirstChildNamed("AnimatedWorldObjects")) != null)
			{
				foreach (XmlEditorNode node in tempNode.Children)
				{
					string mesh = node.GetSubNodeValue("Mesh", "");
					string material = node.GetSubNodeValue("Material", "");
					data.AttachedObjects.Add(new System.Tuple<string, string>(mesh, material));
				}
			}
			if ((tempNode = scenePointXml.GetFirstChildNamed("JobRestrictions")) != null)
			{
				foreach (XmlEditorNode node in tempNode.Children)
				{
					// An empty restriction entry parses to the default NPC job.
					data.allowedWorkerJobs.Add(Seltalia.Util.Enum<JobType>.Parse(node.GetNodeValue(Seltalia.Util.Enum<JobType>.ToString(JobType.NPC))));
				}
			}
			if ((tempNode = scenePointXml.GetFirstChildNamed("Animations")) != null)
			{
				foreach (XmlEditorNode node in tempNode.Children)
				{
					string type = node.GetAttributeValue("Type", "SceneAnimation");
					// A child marked Type="AnimationGroup" is replaced by all the names in that
					// group. An unknown group adds nothing. Any other child adds its text as one
					// animation name.
					if (type == "AnimationGroup")
					{
						data.PossibleAnimations.AddRange(SceneDataLoader.GetAnimationGroup(node.InnerText));
					}
					else
					{
						data.PossibleAnimations.Add(node.InnerText);
					}
				}
			}
            
			return data;

		}
	}
}
