// Stand-in for OUTLOOK.EXE (not Outlook code): leaves in the registry what Windows, Outlook's setup and the
// product's installer would, starts the stand-in Outlook with the user's profile, loads the Obrorex.Connect
// add-in, then plays the AgentOutlook folder home page: one XML command a line from standard input, what
// execute returns on standard output (lines <user .../> are mail arriving and the user's clicks, see User.cs;
// a line <print html="..."/> is the page's call of getPrintScreen(html), the path of the print page is printed);
// at the end of input Outlook shuts down.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Extensibility;
using Outlook = Microsoft.Office.Interop.Outlook;
using Office = Microsoft.Office.Core;

namespace OutlookHost
{
	public class Program
	{
		/// <summary>The folder that holds the install root and the MAPI profile ($AO_HOME, else ~/AgentOutlook).</summary>
		public static string getHome()
		{
			string home = Environment.GetEnvironmentVariable("AO_HOME");
			if(home == null || home.Length == 0)
			{
				home = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "AgentOutlook");
			}
			return Path.GetFullPath(home);
		}

		/// <summary>Prepares the registry and the profile, starts Outlook and connects the add-in.</summary>
		public static Obrorex.Connect start(string home)
		{
			string installRoot = Path.Combine(home, "install") + Path.DirectorySeparatorChar;
			string profileDir = Path.Combine(home, "profile");
			bool firstStart = !Directory.Exists(profileDir);
			Directory.CreateDirectory(installRoot);
			Directory.CreateDirectory(profileDir);

			RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Obrorex");
			key.SetValue("InstallRoot", installRoot);
			if(firstStart || key.GetValue("pstInstalled") == null)
			{
				key.SetValue("pstInstalled", "No");
			}
			key.Close();
			key = Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Office\Outlook\Addins\Obrorex.Connect");
			key.SetValue("FriendlyName", "AgentOutlook");
			key.SetValue("LoadBehavior", 3);
			key.Close();
			// These version values are fixed here, whereas on Windows the system writes its own.
			key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
			key.SetValue("CurrentVersion", "5.1");
			key.SetValue("CSDVersion", "Service Pack 2");
			key.Close();
			key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\OUTLOOK.EXE");
			key.SetValue("", typeof(Program).Assembly.Location);
			key.Close();

			Outlook.Application outlook = OutlookStandIn.Session.Start(profileDir);
			Office.COMAddIn addIn = outlook.COMAddIns.Item("Obrorex.Connect");
			Obrorex.Connect connect = new Obrorex.Connect();
			Array custom = new object[0];
			connect.OnConnection(outlook, ext_ConnectMode.ext_cm_Startup, addIn, ref custom);
			connect.OnStartupComplete(ref custom);
			return connect;
		}

		/// <summary>
		/// Nobody sits at this screen: each message box the add-in shows is written to output ("[MessageBox] title: text")
		/// and closed, as a click on its button would.
		/// </summary>
		public static void watchDialogs(TextWriter output)
		{
			Thread watcher = new Thread(delegate()
			{
				while(true)
				{
					Thread.Sleep(100);
					foreach(Form f in Application.OpenForms)
					{
						FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
						if(text != null && f.Visible)
						{
							Form box = f;
							output.WriteLine("[MessageBox] " + box.Text + ": " + text.GetValue(box));
							box.BeginInvoke((MethodInvoker)delegate() { box.Close(); });
							break;
						}
					}
				}
			});
			watcher.IsBackground = true;
			watcher.Start();
		}

		/// <summary>Outlook shuts down: the add-in is told, then disconnected.</summary>
		public static void stop(Obrorex.Connect connect)
		{
			Array custom = new object[0];
			connect.OnBeginShutdown(ref custom);
			connect.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
		}

		[STAThread]
		public static int Main(string[] args)
		{
			watchDialogs(Console.Out);
			Obrorex.Connect connect = start(getHome());
			string line;
			while((line = Console.In.ReadLine()) != null)
			{
				if(line.Trim().Length > 0)
				{
					Console.WriteLine(line.TrimStart().StartsWith("<user") ? User.act(line) : line.TrimStart().StartsWith("<print")
						? connect.getPrintScreen((string)System.Xml.Linq.XElement.Parse(line).Attribute("html")) : connect.execute(line));
				}
			}
			stop(connect);
			return 0;
		}
	}
}
