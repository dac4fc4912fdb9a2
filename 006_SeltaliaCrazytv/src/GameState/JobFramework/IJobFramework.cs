/*
 * Declares the contract for a job participant, which holds a posture status and the scene point it
 * is attached to, plus a callback for when a job ends.
 */
namespace Seltalia.Crazytv.GameState.JobFramework {
  using System;
  using Seltalia.Crazytv.GameState.JobFramework.SceneData;

  /// <summary>
  /// Values are distinct bits, so they can be combined with bitwise OR, and Unset means no bit is
  /// set.
  /// </summary>
  [Flags]
  public enum GuyStatus {
    Unset = 0x0,
    Standing = 0x1,
    Sitting = 0x2,
    Standing_NoMove = 0x4,
  }

  public interface IJobGuy
  {
    GuyStatus GuyStatus { get; set; }

    ScenePoint AttachedTo { get; set; }
  }
}
namespace Seltalia.Crazytv.GameState.JobFramework.Jobs {
  using System;

  public interface IOnJobFinish {

    void On_JobFinished(Job job, bool success);
  }
}
