using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Mono.Data.Sqlite;
using Xunit;

namespace AgentOutlook.Tests
{
	public class StartTests
	{
		[Fact]
		public void startInitializesAndAnswersCommands()
		{
			Assert.NotNull(AddIn.connect());
			// The log is read only after connect has returned, so initialization has already
			// written to it.
			string log = File.ReadAllText(AddIn.installRoot() + "obrorex.log");
			Assert.Contains("Done with initialization", log);
			Assert.Contains("<table", AddIn.exec("sort", "sortType", "buyers", "col", "name", "asc", true));
		}

		/// <summary>
		/// Runs a program of the build as a user does (mono, with its own home and registry, on a screen of its own: on
		/// this one it would wait on the clipboard this test process holds); what it printed.
		/// </summary>
		internal static string run(string exe, string home, params string[] commands)
		{
			// (| cat: the X server stays up until the host the launcher starts has ended too)
			ProcessStartInfo psi = new ProcessStartInfo("xvfb-run", "-a sh -c 'mono \"" + exe + "\" | cat'");
			// UseShellExecute must be false, or neither the redirected streams nor
			// EnvironmentVariables can be used.
			psi.UseShellExecute = false;
			psi.RedirectStandardInput = true;
			psi.RedirectStandardOutput = true;
			psi.WorkingDirectory = home;
			// Each run gets its own home and registry, so it never reads or changes the store and
			// registry of this test process.
			psi.EnvironmentVariables["AO_HOME"] = home;
			psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(home, "registry");
			// The locale is fixed so the output does not depend on the machine's LANG.
			psi.EnvironmentVariables["LANG"] = "en_US.UTF-8";
			using(Process p = Process.Start(psi))
			{
				foreach(string c in commands)
				{
					p.StandardInput.WriteLine(c);
				}
				// Closing input ends the command list; the program sees end of input after the
				// last command.
				p.StandardInput.Close();
				// the host the launcher starts writes to the same output: its end is the end of the host too
				string output = p.StandardOutput.ReadToEnd();
				// Output is read to the end before waiting; waiting first could block if the
				// program fills the output pipe.
				p.WaitForExit();
				return output;
			}
		}

		[Fact]
		public void laterStartsFindTheSameStoreAndTheLauncherStartsTheHost()
		{
			// A new directory per run, so no earlier run's store can satisfy the asserts.
			string home = Path.Combine(Path.GetTempPath(), "ao-start-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(home);
			// (xunit runs shadow copies: the programs are next to the tests)
			string host = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OUTLOOK.exe");
			// The first run, with no commands, creates the store under home/install that the
			// insert below writes to.
			run(host, home);
			// a licence row whose key is not valid, so that the pages can read numContacts
			using(SqliteConnection db = new SqliteConnection("Data Source=" + Path.Combine(home, "install", "obrorex.mdb")))
			{
				db.Open();
				new SqliteCommand("insert into License (numContacts, RVLicenseKey, RVLicenseVersion) values ('200', 'not-a-key', '1.0')", db).ExecuteNonQuery();
			}
			Assert.Contains("True", run(host, home,
				"<cmd name=\"getSortedDiv\"><param type=\"string\" name=\"sortType\" value=\"contactDetailNew\"/><param type=\"string\" name=\"id\" value=\"Buyer\"/>"
					+ "<param type=\"string\" name=\"subId\" value=\"\"/><param type=\"string\" name=\"sortCol\" value=\"\"/><param type=\"bool\" name=\"asc\" value=\"true\"/></cmd>",
				"<cmd name=\"submit\"><param type=\"string\" name=\"type\" value=\"Contact\"/><param type=\"string\" name=\"RVCONTACTENTRYID\" value=\"new\"/>"
					+ "<param type=\"string\" name=\"RVCONTACTFIRSTNAME\" value=\"Zed\"/><param type=\"string\" name=\"RVCONTACTLASTNAME\" value=\"Secondstart\"/></cmd>"));

			// The launcher runs on the same home and must list the contact the previous run saved,
			// so both runs share one store.
			string listed = run(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AgentOutlook.exe"), home,
				"<cmd name=\"sort\"><param type=\"string\" name=\"sortType\" value=\"buyers\"/><param type=\"string\" name=\"col\" value=\"name\"/><param type=\"bool\" name=\"asc\" value=\"true\"/></cmd>");
			Assert.Contains("Secondstart, Zed", listed);
			string log = File.ReadAllText(Path.Combine(home, "install", "obrorex.log"));
			Assert.Contains("Pst installed: Yes", log);
			Assert.Contains("Done with initialization", log);
		}

		[Fact]
		public void launcherSaysSoWhenNoOutlookIsRegistered()
		{
			AddIn.connect();
			const string appPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\OUTLOOK.EXE";
			// The key must exist before the test: OpenSubKey returns null otherwise. Its default
			// value is kept here so the finally block can put it back.
			object registered = Registry.LocalMachine.OpenSubKey(appPath).GetValue("");
			Registry.LocalMachine.DeleteSubKeyTree(appPath, false);
			try
			{
				// Main is private, static and takes no arguments, so it is reached through
				// reflection.
				typeof(AgentOutlook.MainForm).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			}
			finally
			{
				// Restored even when Main throws, so later tests still find the Outlook path.
				Registry.LocalMachine.CreateSubKey(appPath).SetValue("", registered);
			}
			Assert.Contains("Could not find Outlook's path", AddIn.dialogs.ToString());
		}
	}
}
