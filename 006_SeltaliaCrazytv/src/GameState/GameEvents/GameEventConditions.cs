/*
 * Defines the names used to describe game events: the kinds of condition, the kinds of condition
 * parameter, the event action types and the send visibility. It holds only enums across three
 * namespaces.
 */
namespace Seltalia.Crazytv.GameState.GameEvents {
  using Seltalia.Crazytv.GameState.GameEvents.Conditions;
  using Seltalia.Crazytv.GameState.GameEvents.Parameters;

  public enum ConditionType {

    /// <summary>
    /// Members take implicit values from 0 upward, so Buy is 0 and is the default of an unset
    /// ConditionType; inserting or reordering members shifts every later value.
    /// </summary>
    Buy,
    Connected,
    Quit,
    Add,
    Air,
    Borrow,
    Build,
    Done,
    Employ,
    Empty,
    Event,
    Fall_Skill,
    Fire,
    Floor,
    Image,
    In,
    Info,
    Interest,
    Invest,
    Next,
    Novelty,
    NoMoneyEndOfDay,
    Pda,
    Produce,
    Research,
    Rise_Skill,
    Rise_Fall,
    Sabotage,
    Time,
    Train,
    Unpopular,
  }
}
namespace Seltalia.Crazytv.GameState.GameEvents.Parameters {

  public enum ConditionParameterType {

    Telecast,
    Number,
    Skill,
    Employee,
    Custom,
    TargetAudience,
    Room,
    Tech,
    Sabotage,

    Audiences,
    AttendanceChange,
    MoneyChange,
    SkillChange,
    ImageChange,
    Advertisement,
  }
}
namespace Seltalia.Crazytv.GameState.GameEvents.Conditions {

  public enum GameEventActionType {
    /// <summary>
    /// Placed first so that it is 0, which makes it the value of an unset GameEventActionType.
    /// </summary>
    undefined,

    FocusRoom,
    FocusWorker,
    ShowDayStats,
    ShowWatchStats,
    ShowMoneyStats
  }
  public enum SendVisibility {
    OnwStation,
    EnemyStations,
    AllStations
  }
}
