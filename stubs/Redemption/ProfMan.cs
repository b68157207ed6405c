// Stand-in for ProfMan (not ProfMan code): the MAPI profiles and their message services, over the Outlook
// stand-in's session. The profile Outlook runs with is the only one; its services are its stores (one PST
// service per store file); configuring a new PST service with a path adds that store to the profile.
using System;
using System.Collections.Generic;
using OutlookStandIn;

namespace ProfMan
{
	/// <summary>How Configure may show its dialog (the stand-in never shows one).</summary>
	public enum ServiceConfigureUIEnum
	{
	}

	/// <summary>The MAPI profiles on the machine (1-based).</summary>
	public class Profiles
	{
		readonly List<Profile> list = new List<Profile>();

		public Profiles() { list.Add(new Profile(Session.ProfileName)); }

		public int Count { get { return list.Count; } }

		public Profile this[int index] { get { return list[index - 1]; } }
	}

	public class Profile
	{
		readonly string name;

		internal Profile(string name) { this.name = name; }

		public string Name { get { return name; } }

		/// <summary>The services of the profile as they are now.</summary>
		public Services Services { get { return new Services(); } }
	}

	/// <summary>The message services of the current profile (1-based): one per store, the default store first.</summary>
	public class Services
	{
		readonly List<Service> list = new List<Service>();

		internal Services()
		{
			IList<string> paths = Session.StorePaths;
			for (int i = 0; i < paths.Count; i++) {
				// a store already in the profile: AddStore gives back its root, whose name is the store's
				string display = Session.AddStore(paths[i], null).Name;
				list.Add(new Service(i == 0 ? "MSUPST MS" : "MSPST MS", display, paths[i]));
			}
		}

		public int Count { get { return list.Count; } }

		public Service this[int index] { get { return list[index - 1]; } }

		/// <summary>Adds a service, still without its store: Configure gives it one.</summary>
		public Service Add(string serviceName, string displayName, bool showConfigDialog, int parentWindow)
		{
			Service s = new Service(serviceName, displayName, null);
			list.Add(s);
			return s;
		}
	}

	public class Service
	{
		readonly string serviceName;
		string displayName;
		string path;

		internal Service(string serviceName, string displayName, string path)
		{
			this.serviceName = serviceName;
			this.displayName = displayName;
			this.path = path;
		}

		public string ServiceName { get { return serviceName; } }
		public string DisplayName { get { return displayName; } }

		/// <summary>
		/// Configures a PST service ("MSPST MS" / "MSUPST MS") from PR_PST_PATH (0x6700001E) and PR_DISPLAY_NAME
		/// (0x3001001E): the store at that path (made when absent) joins the profile and Outlook's folder list.
		/// </summary>
		public void Configure(ServiceConfigureUIEnum ui, int parentWindow, PropertyBag properties)
		{
			if (serviceName != "MSPST MS" && serviceName != "MSUPST MS")
				throw new NotSupportedException("the stand-in profile can configure only PST services, not " + serviceName);
			string newPath = properties == null ? null : properties.Get(0x6700001E) as string;
			string newName = properties == null ? null : properties.Get(0x3001001E) as string;
			if (newPath == null)
				newPath = path;
			if (newPath == null)
				throw new ArgumentException("PR_PST_PATH (0x6700001E) is not set");
			if (newName != null)
				displayName = newName;
			path = newPath;
			Session.AddStore(path, displayName);
		}
	}

	/// <summary>Property tags and values handed to Service.Configure.</summary>
	public class PropertyBag
	{
		readonly Dictionary<int, object> values = new Dictionary<int, object>();

		public void Add(int propTag, object value) { values[propTag] = value; }

		internal object Get(int propTag)
		{
			object v;
			return values.TryGetValue(propTag, out v) ? v : null;
		}
	}
}
