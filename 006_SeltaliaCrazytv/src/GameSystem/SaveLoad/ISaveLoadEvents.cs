/*
 * Defines hooks for before and after saving, and for after loading.
 */
namespace Seltalia.Crazytv.GameSystem.SaveLoad {

  public interface ISaveLoadEvents {

    void OnPreSaveGame();

    void OnPostSaveGame();

    void OnPostLoadGame();
  }
}
