/*
 * Keeps component settings in one XML tree, loaded from a settings file, with one ComponentSetting
 * node per key holding that component's XML. The generic methods key each node by the settings
 * type's short name and rebuild objects by passing the stored element to a new instance's
 * Initialize. A write replaces a node's content, rewrites the whole file and then raises
 * ConfigurationChanged with the key, all under one lock. Load and write errors are traced rather
 * than thrown, and a failed load falls back to an empty root.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Infrastructure
{
	public class ConfigurationManager : IConfigurationManager
	{
		private const string InitialXml = "<RENSAVIKSettings/>";

		public const string FileName = "rensavik.settings";
		private const string ComponentSettingNode = "ComponentSetting";

		private const string KeyAttributeName = "Key";
		private readonly IFileSystemWrapper _fileSystemWrapper;
		private readonly object _locker = new object();
		/// <summary>
		/// In-memory root; nodes added by lookups reach the file only on the next Save.
		/// </summary>
		private XElement _settings;

		public ConfigurationManager(IFileSystemWrapper fileSystemWrapper)
		{
			_fileSystemWrapper = fileSystemWrapper;

			try
			{
				// ReLoad throws for a null wrapper, so this catch leaves an empty root in that
				// case.
				ReLoad();
			}
			catch (Exception ex)
			{
				Trace.TraceError(@"Error in Configuration Manager settings initializing from file... {0}", ex.Message);
				_settings = XElement.Parse(InitialXml);
			}
		}

		public void SetConfiguration<T>(T componentSetting) where T : class, IComponentSetting, new()
		{
			SetConfiguration(GetKey<T>(), componentSetting.SettingsXml);
		}

		public T GetConfiguration<T>() where T : class, IComponentSetting, new()
		{
			// Same short type name as GetKey, so values written by SetConfiguration<T> come back
			// here.
			var element = GetConfiguration(typeof (T).Name);
			var result = new T();
			result.Initialize(element);

			return result;
		}

		public void SetConfiguration(string typeName, XElement componentXml)
		{
			try
			{
				lock (_locker)
				{
					var element = GetElementByKey(typeName);

					// ToList snapshots the children first, because removing nodes while
					// enumerating the live sequence would break the loop.
					foreach (var elm in element.Elements().ToList())
					{
						elm.Remove();
					}

					element.Add(componentXml);

					element.SetAttributeValue(KeyAttributeName, typeName);

					// The file and the event both follow the in-memory change, and handlers run
					// while the lock is still held.
					Save();

					OnConfigurationChanged(typeName);
				}
			}
			catch (Exception ex)
			{
				// Errors, handler errors included, are only traced, so callers see no sign that a
				// write failed.
				Trace.TraceError(@"Error in configuration set.{0}", ex.Message);
			}
		}

		public XElement GetConfiguration(string typeName)
		{
			if (_settings == null)
			{
				ReLoad();
			}

			var element = GetElementByKey(typeName);
			var list = element.Elements().ToList();

			XElement result;
			// Zero or several children yield a new empty element named after the key, not attached
			// to the tree.
			if (list.Count == 1)
			{
				result = list[0];
			}
			else
			{
				result = new XElement(typeName);
			}


			return result;
		}

		public event SettingsChagedEventHandler ConfigurationChanged;

		private void OnConfigurationChanged(string typeName)
		{
			SettingsChagedEventHandler handler = ConfigurationChanged;
			if (handler != null) handler(this, typeName);
		}

		private void Save()
		{
			FileStream stream = null;

			try
			{
				// Without a wrapper nothing is written and the change stays only in memory.
				if (_fileSystemWrapper != null)
				{
					stream = _fileSystemWrapper.CreateNew(FileName);
					_settings.Save(stream);
					stream.Close();
				}
			}
			catch (Exception ex)
			{
				Trace.TraceError("Unexpected error on configuration saving. {0}", ex.Message);
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}
		}

		public void ReLoad()
		{
			if (_fileSystemWrapper == null)
			{
				throw new NullReferenceException("FileSystemWrapper is not set");
			}

			FileStream stream = null;
			try
			{
				stream = _fileSystemWrapper.GetFileForRead(FileName);
				_settings = XElement.Load(stream);
			}
			catch (Exception ex)
			{
				Trace.TraceError("Unexpected error on configuration loading. {0}", ex.Message);
				// A missing or unreadable file gives an empty root, so every later lookup starts
				// with no settings.
				_settings = XElement.Parse(InitialXml);
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}
		}

		private string GetKey<T>()
		{
			return typeof (T).Name;
		}

		private XElement GetElementByKey(string key)
		{
			// Matches Key attributes on direct children only, using an ordinal, case-sensitive
			// comparison.
			var elements = from xAttr in _settings.Elements().Attributes(KeyAttributeName)
			               where String.CompareOrdinal(xAttr.Value, key) == 0
			               select xAttr.Parent;

			XElement result;

			// Both no match and duplicate matches append a new keyed node; Count and ElementAt
			// each rerun the query.
			if (elements.Count() == 1)
			{
				result = elements.ElementAt(0);
			}
			else
			{
				result = new XElement(ComponentSettingNode);
				result.Add(new XAttribute(KeyAttributeName, key));
				_settings.Add(result);
			}

			return result;
		}
	}
}
