/*
 * Declares an object that Updater advances by the elapsed time step.
 */
namespace Seltalia.Util.Updater
{
	public interface IUpdatable
	{
		void Update(long updateTimeFrame);
	}
}
