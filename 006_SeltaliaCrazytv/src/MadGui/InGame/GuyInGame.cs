/*
 * Shows a thought bubble above a guy with the job he holds in his production room's current
 * production. Update creates the bubble lazily, maps the job to a bubble material, and runs the
 * base positioning only while the bubble is visible.
 */
using Mogre;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.MadGui.InGame
{
	/// <summary>
	/// Inherited class for showing a guys job role over his head
	/// </summary>
	[Network(isNetworked = false)]
	public class GuyInGame : InGameControl
	{
		private Guy guy;
		/// <summary>
		/// Set once the bubble exists, so InitControls builds it only on the first Update.
		/// </summary>
		bool initialized = false;

		private BaseTexturedControl thoughtBubble;
		/// <summary>
		/// Starts as Unemployed, which matches the hidden bubble, so an unemployed guy needs no
		/// material change.
		/// </summary>
		private JobType currentJob = JobType.Unemployed;

		public GuyInGame(Guy guy) : base("guy_" + guy.ObjectId + "_overhead", string.Empty, new Size(128, 128), guy)
		{
			this.guy = guy;
			this.Offset3D= new Vector3(0, 30, 0);
			this.Offset2D = new Vector2(-5, -20);
			this.Scale= 0.5f;
			this.ApplyScale = true;
			this.FullVisibleAt = 200;
			this.ScaleFactor = 100;
			this.FadeFactor = 300;
		}

		private void InitControls()
		{
			if (initialized)
				return;

			//Create thoughtbubble
			thoughtBubble = new BaseTexturedControl(Name + "_thoughtbubble", "3dThoughtBubble_Job_Actor_Female", new Size(128, 128));
			Controls.Add(thoughtBubble);

			// Hidden until SetBubble finds a job with its own material.
			thoughtBubble.Visible = false;
			
			initialized = true;
		}

		private void SetBubble(JobType job)
		{
			// Skips work when the job is unchanged since the last Update.
			if (job == currentJob)
				return;
			currentJob = job;

			string material;
			switch (job)
			{
				case JobType.Actor_Female:
					material = "3dThoughtBubble_Job_Actor_Female";
					break;
				case JobType.Actor_Male:
					material = "3dThoughtBubble_Job_Actor_Male";
					break;
				case JobType.Actor:
					material = "3dThoughtBubble_Job_Actor";
					break;
				case JobType.PostProducer:
					material = "3dThoughtBubble_Job_Cutter";
					break;
				case JobType.Director:
					material = "3dThoughtBubble_Job_Director";
					break;
				case JobType.Newscaster:
					material = "3dThoughtBubble_Job_NewsAnchor";
					break;
				case JobType.Showhost:
					material = "3dThoughtBubble_Job_ShowHost";
					break;
				case JobType.Writer:
					material = "3dThoughtBubble_Job_Writer";
					break;
				// Unemployed and any job without a bubble material map to null, which hides the
				// bubble.
				default:
					material = null;
					break;
			}

			SetBubble(material);
		}

		private void SetBubble(string material)
		{
			if (string.IsNullOrEmpty(material))
			{
				thoughtBubble.Visible = false;
				return;
			}

			// Assigns the material only when it differs, avoiding redundant material swaps each
			// frame.
			if (thoughtBubble.MaterialSchemeName != material)
				thoughtBubble.MaterialSchemeName = material;

			thoughtBubble.Visible = true;
		}

		/// <summary>
		/// Unemployed unless the work room is a ProductionRoom with a production, in which case the
		/// production's role for this guy gives the job.
		/// </summary>
		public JobType GetCurrentOrNextJobType()
		{
			ProductionRoom productionRoom = null;
			if (guy.WorkRoom is ProductionRoom) productionRoom = (ProductionRoom)guy.WorkRoom;
			else
				return JobType.Unemployed;

			if (productionRoom != null && productionRoom.Production == null)
				productionRoom = null;
			if (productionRoom == null)
				return JobType.Unemployed;
			return productionRoom.Production.GetGenderRoleOf(guy as Worker).Job;
		}

		public override void Update()
		{
			InitControls();

			SetBubble(GetCurrentOrNextJobType());
			// While hidden, the base update is skipped, so the control is not repositioned.
			if (!thoughtBubble.Visible)
				return;
			base.Update();
		}
	}
}
