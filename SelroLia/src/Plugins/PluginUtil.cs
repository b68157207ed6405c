/*
 * Singleton helper that loads plugin types by reflection from a DLL in the directory given by the
 * installDir option.
 */
using System;
using System.Reflection;
using System.Security;
using System.Windows.Forms;

namespace SelroLia.Plugins {
	public class PluginUtil {
		private static PluginUtil _me = new PluginUtil();

		private PluginUtil() {
		}
		
		public static PluginUtil getInstance() {
			return _me;
		}
		
		public Object getInstance(String assembly, String type) {
			Object instance;

			String path = getPluginsPath() + assembly + ".dll";
			path = path.Replace("\\", "\\\\");

			Assembly a = Assembly.LoadFrom(path);
			instance = a.CreateInstance(type);

			return instance;
		}

		public String getPluginsPath() {
			Options options = Options.getInstance();

			String rvDir = options.getOption("installDir") as String;

			return rvDir;
		}
		
		/// <summary>
		/// The assembly name is the text before the first dot, so "Foo.Bar.Parser" gives "Foo" and
		/// is loaded from Foo.dll. A name with no dot throws.
		/// </summary>
		public String getAssemblyName(String plugin) {
			int index = plugin.IndexOf(".");
			if (index != -1) {
				return plugin.Substring(0, index);
			} else {
				throw new Exceptions.BaseException("Error loading plugin: " + plugin + ". Could not determine assembly name.");
			}
		}
	}
}
