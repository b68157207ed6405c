// Stand-in for what happens to Outlook from outside the add-in (not Outlook code): mail arriving, and the user's
// clicks in Outlook's windows. The host reads one a line, as an element <user do="..." .../>:
//   <user do="deliver" from="Name &lt;addr&gt;" to="..." subject="..." body="..." attach="file;file"/>  a mail arrives in the Inbox
//   <user do="send" to="..." subject="..." body="..."/>        the user writes and sends a mail
//   <user do="folder" name="Inbox"/>                           the user opens a folder (the first of that name or path end,
//                                                              e.g. "AgentOutlook\Contacts") in the explorer
//   <user do="select" subject="..."/>                          the user selects the items of that subject (a contact: full name) in the folder shown
//   <user do="open" subject="..."/>                            the user opens the item of that subject (its window)
//   <user do="click" bar="AgentOutlook" button="..." choose="Buyer" window="inspector"/>  picks in the bar's drop-down, clicks a button
//   <user do="shortcut" name="AgentOutlook"/>                  the user clicks an Outlook Bar shortcut
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Outlook = Microsoft.Office.Interop.Outlook;
using Office = Microsoft.Office.Core;

namespace OutlookHost
{
	public static class User
	{
		/// <summary>Does what the line says; returns what the user then sees (a line for the output).</summary>
		public static string act(string line)
		{
			XElement e = XElement.Parse(line);
			Func<string, string> a = n => (string)e.Attribute(n);
			Outlook.Application outlook = OutlookStandIn.Session.Application;
			Outlook.Explorer explorer = outlook.ActiveExplorer();
			switch(a("do"))
			{
				case "deliver":
				{
					string from = a("from") ?? "";
					int lt = from.IndexOf('<');
					string name = lt < 0 ? from : from.Substring(0, lt).Trim();
					string address = lt < 0 ? from : from.Substring(lt + 1).TrimEnd('>', ' ');
					OutlookStandIn.AttachmentData[] files = (a("attach") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
						.Select(f => new OutlookStandIn.AttachmentData { FileName = Path.GetFileName(f), DisplayName = Path.GetFileName(f), Data = File.ReadAllBytes(f) }).ToArray();
					Outlook.MailItem mail = OutlookStandIn.Session.Deliver(name, address, a("to"), a("subject"), a("body"), files);
					return "[User] mail delivered to the Inbox: " + mail.Subject;
				}
				case "send":
				{
					Outlook.MailItem mail = (Outlook.MailItem)outlook.CreateItem(Outlook.OlItemType.olMailItem);
					mail.To = a("to");
					mail.Subject = a("subject");
					mail.Body = a("body");
					mail.Send();
					return "[User] mail sent: " + a("subject");
				}
				case "folder":
				{
					Outlook.MAPIFolder f = find(outlook.Session.Folders, a("name"));
					if(f == null)
						return "[User] no folder " + a("name");
					explorer.CurrentFolder = f;
					return "[User] folder shown: " + explorer.CurrentFolder.FolderPath;
				}
				case "select":
				case "open":
				{
					Outlook.Items items = explorer.CurrentFolder.Items;
					int n = 0;
					for(int i = 1; i <= items.Count; i++)
					{
						OutlookStandIn.IStoredItem item = (OutlookStandIn.IStoredItem)items.Item(i);
						object subject, fullName;
						item.Data.Props.TryGetValue("Subject", out subject);
						item.Data.Props.TryGetValue("FullName", out fullName);
						if((string)subject == a("subject") || (string)fullName == a("subject"))
						{
							n++;
							if(a("do") == "select")
								explorer.AddToSelection(item);
							else
								((OutlookStandIn.StoredItem)item).Display();
						}
					}
					return "[User] " + (a("do") == "select" ? "selected " : "opened ") + n + " item(s) in " + explorer.CurrentFolder.Name;
				}
				case "click":
				{
					Office.CommandBars bars = a("window") == "inspector" ? outlook.ActiveInspector().CommandBars : explorer.CommandBars;
					Office.CommandBar bar = bars[a("bar")];
					if(bar == null)
						return "[User] no bar " + a("bar");
					foreach(Office.CommandBarControl c in bar.Controls)
					{
						if(a("choose") != null && c is Office.CommandBarComboBox)
							((Office.CommandBarComboBox)c).Text = a("choose");
					}
					bar.Controls[a("button")].Execute();
					return "[User] clicked " + a("button") + "; folder shown: " + explorer.CurrentFolder.Name;
				}
				case "shortcut":
				{
					Outlook.OutlookBarGroups groups = ((Outlook.OutlookBarPane)explorer.Panes.Item("OutlookBar")).Contents.Groups;
					for(int g = 1; g <= groups.Count; g++)
					{
						Outlook.OutlookBarShortcuts s = groups.Item(g).Shortcuts;
						for(int i = 1; i <= s.Count; i++)
						{
							if(s.Item(i).Name == a("name") && s.Item(i).Target is Outlook.MAPIFolder)
							{
								explorer.CurrentFolder = (Outlook.MAPIFolder)s.Item(i).Target;
								return "[User] shortcut " + a("name") + "; folder shown: " + explorer.CurrentFolder.FolderPath;
							}
						}
					}
					return "[User] no shortcut " + a("name");
				}
			}
			return "[User] unknown action " + a("do");
		}

		static Outlook.MAPIFolder find(Outlook.Folders folders, string name)
		{
			for(int i = 1; i <= folders.Count; i++)
			{
				Outlook.MAPIFolder f = folders.Item(i);
				if(f.Name == name || f.FolderPath.EndsWith("\\" + name))
					return f;
				f = find(f.Folders, name);
				if(f != null)
					return f;
			}
			return null;
		}
	}
}
