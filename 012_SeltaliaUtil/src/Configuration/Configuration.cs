/*
 * Holds string key/value pairs read from a main file and an optional user file, where user entries
 * win over main ones, and offers typed, cached views of them. Writes through the string indexer
 * update the dictionary, drop the key from every typed cache and then notify the handlers
 * registered for that key. Typed views are created on demand by As<T> and parse lazily, taking
 * this object's lock before their own, so the two locks always nest in the same order. Save writes
 * back only the entries that differ from the main file and keeps the main file's comment blocks.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Drawing;
using System.Globalization;
using System.Text;
using Seltalia.Util.Text;
using Seltalia.Util.LogSystem;

namespace Seltalia.Util.Configuration
{
	/// <summary>
	/// Loads key/value pairs from a configuration file.
	/// Used for configuring data.
	/// </summary>
	public class Configuration
		: IConfigurationTypeAccessor<string>
	{
		#region ConfigurationParseException nested type

		/// <summary>
		/// Raised by the built-in parsers, with the target type and the rejected text in the
		/// message; TryGetFromParent catches it like any other parse failure.
		/// </summary>
		private class ConfigurationParseException
			: FormatException
		{
			public ConfigurationParseException(Type type, string value)
				: base(string.Format("Could not parse '{0}' configuration value '{1}'", type.Name, value)) { }
		}

		#endregion

		#region Accessor<T> nested type

		/// <summary>
		/// Typed view over the parent's strings for one T. It caches each successfully parsed value
		/// by key until the parent changes that key.
		/// </summary>
		private class Accessor<T>
			: IConfigurationTypeAccessor<T>, IGenericAccessor
		{
			private readonly Configuration parent;
			private readonly Parser<T> parser;
			private readonly Serializer<T> serializer;

			/// <summary>
			/// Guarded by this accessor's rwLock, and changed only while the parent's lock is also
			/// held, in read or write mode.
			/// </summary>
			private Dictionary<string, T> parsedData;
			private readonly ReaderWriterLockSlim rwLock = new ReaderWriterLockSlim();

			internal Accessor(Configuration parent, Parser<T> parser, Serializer<T> serializer)
			{
				this.parent = parent;
				this.parser = parser;
				this.serializer = serializer;
				this.parsedData = new Dictionary<string, T>();
			}

			/// <summary>
			/// Checks the cache first, then parses the parent's string. The parent read lock is
			/// held throughout, so the string cannot change between the parse and the cache store.
			/// A missing key or a failed parse throws KeyNotFoundException. Failures are not
			/// cached, so each later read parses again and logs again.
			/// </summary>
			public T this[string key]
			{
				get
				{
					parent.rwLock.EnterReadLock();
					try
					{
						rwLock.EnterUpgradeableReadLock();
						try
						{
							T value;
							if (parsedData.TryGetValue(key, out value))
							{
								return value;
							}

							if (TryGetFromParent(key, out value))
							{
								// Only one thread can hold the upgradeable lock at a time, so this
								// upgrade cannot deadlock with another upgrader.
								rwLock.EnterWriteLock();
								try
								{
									parsedData[key] = value;
									return value;
								}
								finally
								{
									rwLock.ExitWriteLock();
								}
							}

							throw new KeyNotFoundException(key);
						}
						finally
						{
							rwLock.ExitUpgradeableReadLock();
						}
					}
					finally
					{
						parent.rwLock.ExitReadLock();
					}
				}
				// The value goes through the parent's string indexer, which clears this cache
				// entry and fires the change handlers; nothing is cached here.
				set
				{
					// With no serializer, ToString uses the current culture, as does int.Parse, so
					// values round-trip on the same machine.
					parent[key] = serializer != null ? serializer(value) : value.ToString();
				}
			}

			/// <summary>
			/// Same lookup as the indexer, but a missing or unparseable entry yields defaultValue
			/// instead of throwing.
			/// </summary>
			public T Get(string key, T defaultValue)
			{
				parent.rwLock.EnterReadLock();
				try
				{
					rwLock.EnterUpgradeableReadLock();
					try
					{
						T value;
						if (parsedData.TryGetValue(key, out value))
						{
							return value;
						}
						if (TryGetFromParent(key, out value))
						{
							rwLock.EnterWriteLock();
							try
							{
								parsedData[key] = value;
								return value;
							}
							finally
							{
								rwLock.ExitWriteLock();
							}
						}
						return defaultValue;
					}
					finally
					{
						rwLock.ExitUpgradeableReadLock();
					}
				}
				finally
				{
					parent.rwLock.ExitReadLock();
				}
			}

			/// <summary>
			/// The caller must hold the parent read lock, because this reads parent.data directly.
			/// Any exception from the parser is logged and reported as false with default(T).
			/// </summary>
			private bool TryGetFromParent(string key, out T parsedValue)
			{
				string stringValue;
				if (!parent.data.TryGetValue(key, out stringValue))
				{
					parsedValue = default(T);
					return false;
				}

				try
				{
					parsedValue = parser(stringValue);
				}
				catch (Exception)
				{
					Logging.Warn("Could not parse configuration entry {0}={1} to type {2}", key, stringValue, typeof(T));
					parsedValue = default(T);
					return false;
				}
				return true;
			}

			/// <summary>
			/// Called by the parent setter while it holds the parent write lock, so this lock is
			/// always taken second.
			/// </summary>
			public void ClearCachedValue(string key) { rwLock.EnterWriteLock(); try { parsedData.Remove(key); } finally { rwLock.ExitWriteLock(); } }
		}

		#endregion

		#region IGenericAccessor interface

		/// <summary>
		/// Non-generic handle, so the parent can clear a key from the accessors of every T kept in
		/// one dictionary.
		/// </summary>
		private interface IGenericAccessor
		{
			void ClearCachedValue(string key);
		}

		#endregion

		/// <summary>
		/// Join separator for the serializers. The parsers split on the comma alone and rely on
		/// int.Parse and float.Parse skipping the space that follows it.
		/// </summary>
		private const string VALUE_SEPERATOR_JOIN_STRING = ", ";

		/// <summary>
		/// Raw string values. rwLock guards this together with accessors and valueChangedHandlers.
		/// </summary>
		private Dictionary<string, string> data;
		private readonly Dictionary<Type, IGenericAccessor> accessors = new Dictionary<Type, IGenericAccessor>();
		private string mainConfigFile;
		private string userConfigFile;
		private readonly ReaderWriterLockSlim rwLock = new ReaderWriterLockSlim();
		private Dictionary<string, List<ConfigurationValueChangedHandler>> valueChangedHandlers;

		/// <summary>
		/// Loads the user file before the main file. Load keeps the first value it sees for a key,
		/// so user entries override main ones. userConfigFile may be null, which skips it.
		/// </summary>
		public Configuration(string mainConfigFile, string userConfigFile)
		{
			this.mainConfigFile = mainConfigFile;
			this.userConfigFile = userConfigFile;
			this.data = new Dictionary<string, string>();
			if (userConfigFile != null)
			{
				Load(userConfigFile, false);
			}
			Load(mainConfigFile, true);
			this.valueChangedHandlers = new Dictionary<string, List<ConfigurationValueChangedHandler>>();
		}

		/// <summary>
		/// Trims each line and splits it at the first '=', so 'a = b=c' gives key 'a' and value
		/// 'b=c'. Blank lines and lines starting with '#' are skipped; lines without '=' are logged
		/// and skipped. A key that is already present is skipped, with a warning only when
		/// discardDupliactes is false, so repeats in the main file pass silently. A missing file is
		/// only logged.
		/// </summary>
		private void Load(string filename, bool discardDupliactes)
		{
			if (!File.Exists(filename))
			{
                LogSystem.Logging.Info("Configuration file '{0}' does not exist", filename);
				return;
			}

			using (StreamReader reader = new StreamReader(filename, Encoding.UTF8, false, 16384))
			{
				int lineNumber = 0;
				string line;

				while ((line = reader.ReadLine()) != null)
				{
					lineNumber++;
					line = line.Trim();
					if (line.Length == 0 || line.StartsWith("#"))
					{
						continue;
					}

					int splitPos = line.IndexOf('=');
					if (splitPos < 0)
					{
                        LogSystem.Logging.Warn("Error in configuration, not a key-value pair. File {0}, line {1}: '{2}'", filename, lineNumber, line);
						continue;
					}


					string key = line.Substring(0, splitPos).Trim();
					string value = line.Substring(splitPos + 1).Trim();

					if (data.ContainsKey(key))
					{
						if (!discardDupliactes)
						{
                            LogSystem.Logging.Warn("Error in configuration, duplicate key '{2}'. File {0}, line {1}", filename, lineNumber, key);
						}
						continue;
					}

					data.Add(key, value);
				}
			}
		}

		/// <summary>
		/// Save the resulting configuration to the user configuration file.
		/// Changes the file to maintain the layout of the original configuration files. 
		/// </summary>
		public void Save() { Save(null); }

		/// <summary>
		/// Rewrites the user file from scratch while walking the main file to keep its layout. A
		/// key is written, with the comment lines directly above it, only when its current value
		/// differs from the main file's or it is in forceWriteKeys. Keys in the main file that are
		/// absent from the data are dropped. Keys not found in the main file are appended at the
		/// end without comments.
		/// </summary>
		public void Save(HashSet<string> forceWriteKeys)
		{
			// An empty directory name means a bare file name in the current directory, which needs
			// no directory to be created.
			string userConfigDirectory = Path.GetDirectoryName(userConfigFile);
			if (userConfigDirectory != string.Empty)
			{
				Directory.CreateDirectory(userConfigDirectory);
			}

			using (StreamWriter writer = new StreamWriter(userConfigFile, false, Encoding.UTF8))
			{

				// The data is copied under the read lock, so the file I/O below runs without
				// holding it.
				rwLock.EnterReadLock();
				SortedList<string, string> unseenKeyValuePairs;
				try
				{
					unseenKeyValuePairs = new SortedList<string, string>(data);
				}
				finally
				{
					rwLock.ExitReadLock();
				}

				if (!File.Exists(mainConfigFile))
				{
                    LogSystem.Logging.Info("Main configuration file does not exist", mainConfigFile);
				}
				else
				{
					StreamReader reader = null;
					try
					{
						reader = new StreamReader(mainConfigFile, Encoding.UTF8, false, 16384);
						StringBuilder commentBuffer = new StringBuilder();
						string line;
						int lineNumber = 0;

						while ((line = reader.ReadLine()) != null)
						{
							lineNumber++;
							string trimmedLine = line.Trim();
							// A blank line ends a comment block, so only the comments directly
							// above a key travel with it.
							if (trimmedLine.Length == 0)
							{
								commentBuffer.Length = 0;
							}
							else if (line.StartsWith("#"))
							{
								commentBuffer.Append(line);
								commentBuffer.Append(Environment.NewLine);
								continue;
							}
							else
							{
								int splitPos = line.IndexOf('=');
								if (splitPos < 0)
								{
                                    LogSystem.Logging.Warn("Error in configuration, not a key-value pair. File {0}, line {1}: '{2}'", mainConfigFile, lineNumber, line);
									commentBuffer.Length = 0;
									continue;
								}


								string key = line.Substring(0, splitPos).Trim();
								string pseudoValue = line.Substring(splitPos + 1).Trim();

								string currentValue;

								bool keyNotFound = !unseenKeyValuePairs.TryGetValue(key, out currentValue);

								// For example, with 'size = 10' in the main file, size still at 10
								// is omitted, while 12 is written as 'size = 12' plus a blank
								// line. A forced key with no current value is written with an
								// empty value.
								if ((forceWriteKeys == null) || !forceWriteKeys.Contains(key))
								{
									if (keyNotFound)
									{
										commentBuffer.Length = 0;
										continue;
									}

									if (currentValue == pseudoValue)
									{
										unseenKeyValuePairs.Remove(key);
										commentBuffer.Length = 0;
										continue;
									}
								}

								// Removing the key marks it as seen, so the final loop does not
								// write it again.
								unseenKeyValuePairs.Remove(key);
								writer.Write(commentBuffer);

								writer.Write(key);
								writer.Write(" = ");
								writer.WriteLine(currentValue);

								writer.WriteLine();
								commentBuffer.Length = 0;
							}
						}
					}
					catch (Exception e)
					{
                        // A read failure is only logged; the keys not reached yet stay unseen and
                        // are written by the loop below.
                        LogSystem.Logging.Warn(e);
					}
					finally
					{
						if (reader != null)
						{
							try
							{
								reader.Close();
							}
							catch (Exception innerE)
							{
                                LogSystem.Logging.Warn(innerE);
							}
						}
					}
				}

				// Comes out sorted by key, because unseenKeyValuePairs is a SortedList.
				foreach (KeyValuePair<string, string> pair in unseenKeyValuePairs)
				{
					writer.Write(pair.Key);
					writer.Write(" = ");
					writer.WriteLine(pair.Value);
				}
			}
		}

		/// <summary>
		/// Handlers are kept per configuration key. Registering the same delegate twice for a key
		/// is logged and ignored.
		/// </summary>
		public void AddDataChangedEventHandler(string key, ConfigurationValueChangedHandler handler)
		{
			rwLock.EnterWriteLock();
			try
			{
				List<ConfigurationValueChangedHandler> handlerList;
				if (!valueChangedHandlers.TryGetValue(key, out handlerList))
				{
					valueChangedHandlers.Add(key, handlerList = new List<ConfigurationValueChangedHandler>());
				}

				if (!handlerList.Contains(handler))
				{
					handlerList.Add(handler);
				}
				else
				{
                    LogSystem.Logging.Warn("Handler for key {0} was already added", key);
				}
			}
			finally
			{
				rwLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Removal matches by delegate equality. An unknown key or handler is only logged.
		/// </summary>
		public void RemoveDataChangedEventHandler(string key, ConfigurationValueChangedHandler handler)
		{
			rwLock.EnterWriteLock();
			try
			{
				List<ConfigurationValueChangedHandler> handlerList;
				if (!valueChangedHandlers.TryGetValue(key, out handlerList))
				{
                    LogSystem.Logging.Info("No handlers added for key {0}", key);
					return;
				}

				if(!handlerList.Remove(handler))
				{
					Logging.Warn("Handler to remove not found for key {0}", key);
				}
			}
			finally
			{
				rwLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Short-hand method for obtaining the value of a value and registering it to receive updates
		/// for this value once it's changed. Useful for simple field and value updates.
		/// </summary>
		public void Init(string key, Action<string> updateMethod)
		{
			// updateMethod receives the key, not the value, both now and on each change, and must
			// read the value itself. The wrapping lambda is not returned, so the caller has no
			// delegate to pass to RemoveDataChangedEventHandler.
			updateMethod(key);
			AddDataChangedEventHandler(key, (k, o, n) => updateMethod(k));
		}

		/// <summary>
		/// The getter throws KeyNotFoundException for a missing key; Get gives a fallback instead.
		/// </summary>
		public string this[string key]
		{
			get
			{
				rwLock.EnterReadLock();
				try
				{
					return data[key];
				}
				finally
				{
					rwLock.ExitReadLock();
				}
			}
			// Setting a value equal to the current one, or null on a missing key, does nothing.
			// Otherwise the value is stored and the key is cleared from every typed cache under
			// the write lock. Handlers then run on a copy of the list after all locks are
			// released. This lets them read or set configuration, which would otherwise be a
			// recursive lock entry that ReaderWriterLockSlim rejects by default.
			set
			{
				rwLock.EnterUpgradeableReadLock();

				List<ConfigurationValueChangedHandler> handlerList;
				string oldValue;

				try
				{
					data.TryGetValue(key, out oldValue);

					if (Equals(oldValue, value))
						return;

					rwLock.EnterWriteLock();
					try
					{
						data[key] = value;

						foreach (IGenericAccessor accessor in accessors.Values)
						{
							accessor.ClearCachedValue(key);
						}
					}
					finally
					{
						rwLock.ExitWriteLock();
					}

					if (!valueChangedHandlers.TryGetValue(key, out handlerList))
					{
						return;
					}

					// The copy keeps handlers added or removed during notification from disturbing
					// the loop.
					handlerList = new List<ConfigurationValueChangedHandler>(handlerList);
				}
				finally
				{
					rwLock.ExitUpgradeableReadLock();
				}

				FireDataChangedHandlers(key, value, oldValue, handlerList);
			}
		}

		/// <summary>
		/// A handler exception is logged and rethrown. Handlers after it do not run, and the
		/// setter's caller sees the exception with the new value already stored.
		/// </summary>
		private static void FireDataChangedHandlers(string key, string value, string oldValue, List<ConfigurationValueChangedHandler> handlers)
		{
			foreach (ConfigurationValueChangedHandler handler in handlers)
			{
				try
				{
					handler(key, oldValue, value);
				}
				catch (Exception e)
				{
                    LogSystem.Logging.Warn(e);
					throw e;
				}
			}
		}

		/// <summary>
		/// Returns the raw string without touching the typed caches.
		/// </summary>
		public string Get(string key, string defaultValue)
		{
			rwLock.EnterReadLock();
			try
			{
				string value;
				if (data.TryGetValue(key, out value))
				{
					return value;
				}
				return defaultValue;
			}
			finally
			{
				rwLock.ExitReadLock();
			}
		}

		#region Convenience Accessors

		/// <summary>
		/// Returns the accessor already cached for T if there is one, ignoring the parser and
		/// serializer passed this time. Only the first call for a given T decides how it parses.
		/// </summary>
		public IConfigurationTypeAccessor<T> As<T>(Parser<T> parser, Serializer<T> serializer)
		{
			rwLock.EnterUpgradeableReadLock();
			try
			{
				IGenericAccessor accessor;
				if (accessors.TryGetValue(typeof(T), out accessor))
				{
					return accessor as IConfigurationTypeAccessor<T>;
				}

				accessor = new Accessor<T>(this, parser, serializer);
				rwLock.EnterWriteLock();
				try
				{
					accessors.Add(typeof(T), accessor);
				}
				finally
				{
					rwLock.ExitWriteLock();
				}
				return accessor as IConfigurationTypeAccessor<T>;
			}
			finally
			{
				rwLock.ExitUpgradeableReadLock();
			}
		}

		public IConfigurationTypeAccessor<int> Int
		{
			get { return As(int.Parse, null); }
		}

		public IConfigurationTypeAccessor<uint> UInt
		{
			get { return As(uint.Parse, null); }
		}

		public IConfigurationTypeAccessor<float> Float
		{
			// Float uses the invariant culture in both directions, unlike Int and UInt, which
			// parse and print with the current culture.
			get { return As(s => float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture), f => f.ToString(CultureInfo.InvariantCulture)); }
		}

		public IConfigurationTypeAccessor<bool> Bool
		{
			// With no serializer, a bool is written as True or False, which BoolParser accepts
			// after lowercasing.
			get { return As(BoolParser, null); }
		}

		public IConfigurationTypeAccessor<int[]> IntArray
		{
			get { return As(IntArrayParser, IntArraySerializer); }
		}

		public IConfigurationTypeAccessor<float[]> FloatArray
		{
			get { return As(FloatArrayParser, FloatArraySerializer); }
		}

		public IConfigurationTypeAccessor<Point> Point
		{
			get { return As(PointParser, PointSerializer); }
		}

		public IConfigurationTypeAccessor<Size> Size
		{
			get { return As(SizeParser, SizeSerializer); }
		}

		/// <summary>
		/// Accepts 1, yes and true, or 0, no and false, ignoring case and surrounding spaces;
		/// anything else throws ConfigurationParseException.
		/// </summary>
		private bool BoolParser(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			value = value.Trim().ToLower();

			if (("1".Equals(value)) || ("yes".Equals(value)) || ("true".Equals(value)))
			{
				return true;
			}
			if (("0".Equals(value)) || ("no".Equals(value)) || ("false".Equals(value)))
			{
				return false;
			}

			throw new ConfigurationParseException(typeof(bool), value);
		}

		private static readonly char[] VALUE_SEPERATOR_CHARS = { ',' };

		/// <summary>
		/// Needs exactly two comma-separated integers. PointSerializer turns Point(3,4) into '3,
		/// 4', which parses back because int.Parse skips the leading space.
		/// </summary>
		private static Point PointParser(string value)
		{
			var tokens = value.Split(VALUE_SEPERATOR_CHARS);

			if (tokens.Length != 2)
			{
				throw new ConfigurationParseException(typeof(Point), value);
			}

			return new Point(int.Parse(tokens[0]), int.Parse(tokens[1]));
		}

		private static string PointSerializer(Point p) { return string.Join(VALUE_SEPERATOR_JOIN_STRING, new[] { p.X.ToString(), p.Y.ToString() }); }

		private static Size SizeParser(string value)
		{
			var tokens = value.Split(VALUE_SEPERATOR_CHARS);

			if (tokens.Length != 2)
			{
				throw new ConfigurationParseException(typeof(Size), value);
			}

			return new Size(int.Parse(tokens[0]), int.Parse(tokens[1]));
		}

		private static string SizeSerializer(Size p) { return string.Join(VALUE_SEPERATOR_JOIN_STRING, new[] { p.Width.ToString(), p.Height.ToString() }); }

		/// <summary>
		/// An empty string splits into one empty token, which int.Parse rejects, so the entry
		/// counts as unparseable.
		/// </summary>
		private static int[] IntArrayParser(string value) { return TextUtil.ArrayParser(value, VALUE_SEPERATOR_CHARS, int.Parse); }

		private static string IntArraySerializer(int[] p) { return TextUtil.ArraySerializer(p, VALUE_SEPERATOR_JOIN_STRING, i => i.ToString()); }

		private static float[] FloatArrayParser(string value) { return TextUtil.ArrayParser(value, VALUE_SEPERATOR_CHARS, s => float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture)); }

		private static string FloatArraySerializer(float[] p) { return TextUtil.ArraySerializer(p, VALUE_SEPERATOR_JOIN_STRING, f => f.ToString(CultureInfo.InvariantCulture)); }

		/// <summary>
		/// Delegates that As&lt;T&gt; uses to convert between stored strings and T values.
		/// </summary>
		public delegate T Parser<T>(string s);

		public delegate string Serializer<T>(T v);

		#endregion
	}
}
