/*
 * Declares a check that can reject a game object, giving a reason key.
 */
namespace Seltalia.Crazytv.GameState
{
    public interface IPreCheck
    {
        bool IsAllowed(GameObject item, out string rejectionMotiveKey);
        global::Miyagi.Controls.Form OwnerControl { get; }
    }
}
