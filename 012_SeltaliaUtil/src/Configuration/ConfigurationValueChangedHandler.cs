/*
 * Signature of handlers the Configuration setter calls; oldValue is null for a new key.
 */
namespace Seltalia.Util.Configuration
{
	public delegate void ConfigurationValueChangedHandler(string key, string oldValue, string newValue);
}
