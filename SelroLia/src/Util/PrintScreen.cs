using System;
using System.IO;
using System.Text.RegularExpressions;

namespace SelroLia.Util
{
	/// <summary>
	/// This class provides utilities for creating 'print screens' of Outlook
	/// views.
	/// </summary>
	public class PrintScreen{
        public PrintScreen() {
        }

        /// <summary>
        /// Generate a print screen HTML page based on the passed inb HTML. This method will
        /// strip out unnecessary HTML like script blocks and event attributes and put
        /// them in a template print screen page.
        /// </summary>
        /// <param name="html">The HTML to generate into a print screen</param>
        /// <returns></returns>
        public string generatePrintScreen(string html) {
            Options opts=Options.getInstance();
            // installDir must end with a path separator, because file names are appended directly.
            string res=opts.getOption("installDir").ToString();
            string ps_path=res+"print.html";

            //Regex for hrefs and event attributes
            Regex erase = new Regex("(href|onclick|onfocus|onblur|onmouseover|onmouseout|onload|title|alt|onchange|onkeyup|onkeydown|onmouseup|onmousedown|autosave)=\".*?\"", RegexOptions.IgnoreCase);
            // The quoted attributes are already gone, so this pass removes the unquoted ones up to
            // the next whitespace or ">".
            Regex rx_onAttributes=new Regex("(href|onclick|onfocus|onblur|onmouseover|onmouseout|onload|title|alt|onchange|onkeyup|onkeydown|onmouseup|onmousedown|autosave)=.*?(\\s|>)", RegexOptions.IgnoreCase);
            Regex rx_bgImages=new Regex("(background|src)=([\"]*)", RegexOptions.IgnoreCase);

            string res_prot="res://"+res.Replace(" ", "%20")+"ObrorexRes.dll/";
            html=erase.Replace(html, "");
            html=rx_onAttributes.Replace(html, "");
            html=rx_bgImages.Replace(html, "$1=$2"+res_prot);
            // Collapses a doubled prefix where a path already started with the resource URL.
            html=html.Replace(res_prot+res_prot, res_prot);

            Regex chListHeaderArea=new Regex("<DIV id=contactListHeaderArea style=\"WIDTH: .*\">");
            // Removes the fixed width from the list header so it fits the printed page.
            html=chListHeaderArea.Replace(html, "<DIV id=contactListHeaderArea>");

            // convert back to hardcoded objects for the calendar
            if(html.IndexOf("agendaViewCtlFolder")!=-1) {
                Regex objTag=new Regex("<OBJECT id=agendaViewCtlFolder .*</OBJECT>", RegexOptions.IgnoreCase);
                // The live calendar control is replaced by a fresh calendar view object with fixed
                // parameters.
                html=objTag.Replace(html, "<object classid=\"CLSID:0006F063-0000-0000-C000-000000000046\" id=\"agendaViewCtlFolder\" VIEWASTEXT>\r\n          <param name=\"Namespace\" value=\"MAPI\">\r\n          <param name=\"Folder\" value=\"Calendar\">\r\n          <param name=\"Restriction\" value=\"\">\r\n          <param name=\"DeferUpdate\" value=\"0\">\r\n          </object>");
            }

            // The page prints itself on load, so the event handlers stripped above cannot fire.
            html="<html><head><title>AgentOutlook Print Screen</title><link rel=\"stylesheet\" type=\"text/css\" href=\""+res_prot+"print.css\"></head><body onload=\"javascript:print();\"><div id=\"pageBody\">"+html+"</div></body></html>";

            // Overwrites print.html in the install directory on every call; the path is returned
            // to the caller.
            StreamWriter outf=new StreamWriter(ps_path);
            outf.Write(html);
            outf.Close();
            
            return ps_path;
        }
    }
}
