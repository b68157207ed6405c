/*
 * Starts Outlook without showing a form: Main asks getOutlookPath for the executable path, which
 * is read from the registry, and stops with a message box if none is found. A second registry
 * value decides whether extra command-line arguments are passed when the process starts.
 */
namespace AgentOutlook
{
	using System.Diagnostics;
	using System.Drawing;
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.Win32;


	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		

	
		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.Size = new System.Drawing.Size(300,300);
			this.Text = "Form1";
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			string outlookPath = getOutlookPath();
			
			// A null path means neither registry lookup succeeded, so nothing is launched.
			if (outlookPath == null) 
			{
				MessageBox.Show("Could not find Outlook's path.  Is Microsoft Outlook installed?\nIf so try starting Outlook directly.", "AgentOutlook Error");
				return;
			}


            ProcessStartInfo startInfo = new ProcessStartInfo();
			startInfo.FileName = outlookPath;


		    // The key is opened read-only. If it is missing, pst stays null and Outlook starts
		    // with no arguments.
		    RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Obrorex", false);
            string pst = key != null ? Convert.ToString(key.GetValue("pstInstalled")) : null;
            // Only the exact, case-sensitive value "Yes" adds the arguments.
            if (pst != null && pst.Equals("Yes"))
            {
                startInfo.Arguments = "/recycle OUTLOOK:/AgentOutlook";
            }

			startInfo.CreateNoWindow = false;	  
			Process.Start(startInfo);
		}

		static string getOutlookPath() 
		{
			RegistryKey hkcr   = Registry.ClassesRoot; 
			RegistryKey hklm   = Registry.LocalMachine;
			RegistryKey outKey = hklm.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\OUTLOOK.EXE");
			string outPath, outpath2 = null;

			// The default value of the App Paths entry is used when that key exists. Otherwise the
			// path comes from the COM registration: the default value of Outlook.Application\CLSID
			// names a CLSID, and that CLSID's LocalServer32 default value holds the path.
			if (outKey != null)
				outpath2 = outKey.GetValue("").ToString();
			else 
			{
				outKey = hkcr.OpenSubKey(@"Outlook.Application\CLSID");

				if (outKey != null)  
				{
					outPath = outKey.GetValue("").ToString();
					outKey = hkcr.OpenSubKey(@"CLSID\" + outPath + @"\LocalServer32");
					if (outKey != null) 
					{
						outpath2 = outKey.GetValue("").ToString();
					}
				}
			}

			// Stays null when any key in the chosen lookup is missing.
			return outpath2;
		}

	}
}
