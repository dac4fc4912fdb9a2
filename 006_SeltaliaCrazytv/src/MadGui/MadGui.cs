/*
 * Collects the GUI's enums and two small interfaces. They name views, popup kinds, display modes
 * and the visual states of stars, buttons and films.
 */
namespace Seltalia.Crazytv.MadGui {

  public enum AdType {
    Audience,
    AudiencePerBroadcast
  }

  public enum ArchiveView {
    Programs,
    Advertisements,
    Concepts
  }

  public enum AuctionView {
    Employees,
    Telecasts,
    Concepts
  }

  public enum ButtonState {
    Maximized,
    Minimized
  }

  public enum CharacterEditorView
  {
    Character,
    Clothes
  }

  public enum CharacterGender {
    Female,
    Male,
  }

  public enum CharacterHairColor {
    Black,
    Blond,
    Brown,
    Red
  }

  public enum CharacterSkinColor {
    Brown,
    White,
    Red,
    Yellow
  }

  public enum ConfirmationMode {
    Buy,
    Sell,
    Other
  }

  public enum DisplayMode {
    Standalone,
    Ingame,
    FromMovieEditor
  }

  /// <summary>
  /// Like ArchiveView without Concepts. Because the two are separate types, converting between them
  /// needs a cast, and a cast matches members by number, not by name.
  /// </summary>
  public enum ExecArchiveView {

    Programs,
    Advertisements
  }

  public enum FilmState {
    Paused,
    Running
  }

  public interface IMinimizable {

    void Minimize();

    void Maximize();
  }

  /// <summary>
  /// Lets a popup report its PopupType, so code can tell popups apart without knowing their
  /// concrete classes.
  /// </summary>
  public interface IRoomPopup {

    PopupType PopupType { get; }
  }

  public enum OptionsView {
    Graphics,
    Sounds,
    Gameplay    
  }

  public enum PDAView {
    Employees,
    Rooms,
    Inventory,
    Statistic,
    Events
  }

  public enum PopupType {
    AdAgency,
    Archive,
    Bank,
    Cubefarm,
    Elevator,
    Executive,
    News,
    PostProduction,
    Research,
    Studio,
    Writers,
    Auction,
    GameOver
  }

  public enum ResearchView {
    Rooms,
    Management,
    Programs,
    Employees,
    Sabotages
  }

  public enum ScheduleFrames {
    Empty,
    News,
    Series,
    Show,
    Movie
  }

  public enum StarColor {
    Blank,
    Grey,
    Yellow,
    Green
  }

  public enum StarState {
    Blank,
    Half,
    Full
  }

  public enum StartStopState {
    Stopped,
    Running,
    Waiting
  }

  public enum StatsPopupEnum {
    BalanceSheet,
    WatcherStats,
    MoneyStats,
    ImageStats,
    MissionInfo,
    ShareOverview
  }
}
namespace Seltalia.Crazytv.MadGui.Chart {

  /// <summary>
  /// Each member's value equals its number of days, so casting to int gives the span length.
  /// AllDays is 0 and is also the default value.
  /// </summary>
  public enum ChartTimeSpan {
    AllDays = 0,
    OneDay = 1,
    ThreeDays = 3,
    SevenDays = 7
  }
}
namespace Seltalia.Crazytv.MadGui.InGame {

  /// <summary>
  /// Default comes first, so it is 0 and is the value of an unset IngameProgressType.
  /// </summary>
  public enum IngameProgressType {
    Default,
    Defuse,
    Research,
  }
}
