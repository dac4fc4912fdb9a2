/*
 * Declares typed read and write access to configuration entries by string key.
 */
namespace Seltalia.Util.Configuration
{
	public interface IConfigurationTypeAccessor<T>
	{
		T this[string key] { get; set; }

		T Get(string key, T defaultValue);
	}
}
