/*
 * Declares the animation repeat and value-combination enums, and an IUpdatable that exposes a
 * float Value.
 */
namespace Seltalia.Util.Calculation.Animation
{
	public enum AnimationRepeatLogic
	{
		Pause,
		Stop,
		Repeat,
		RepeatAppended,
		Flip
	}

	public enum ValueCombinationMode
	{
		Combine,
		Shift,
		Scale,
		Slowest
	}

	public interface IUpdatableValue
		: Updater.IUpdatable
	{
		float Value { get; }
	}
}
