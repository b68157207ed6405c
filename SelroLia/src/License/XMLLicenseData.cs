/*
 * Reads license properties from an XML string. The elements after an RVLicense element become
 * name/value pairs, and the machine name is then set from the running computer.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

using SelroLia.Logging;

namespace SelroLia.License
{
	/// <summary>
	/// Summary description for XMLLicenseData.
	/// </summary>
	public class XMLLicenseData : ILicenseData
	{
		private Hashtable _atts;
		public XMLLicenseData(string xml) 
		{
			StringReader sr = new StringReader(xml);
			try
			{
				XmlTextReader xmlR = new XmlTextReader(sr);
				// A null resolver keeps the reader from fetching external resources such as DTDs.
				xmlR.XmlResolver = null;
				while (xmlR.Read())
				{
					XmlNodeType nType = xmlR.NodeType;
					switch(nType)
					{
						case XmlNodeType.Element:
							if(xmlR.Name.Equals("RVLicense"))
							{
								this._atts = getAttributes(xmlR);
								_atts[LicenseConstants.MACHINE_NAME] = System.Environment.MachineName;
							}
							break;	
					}
				}
			}
			catch(Exception e)
			{
				Log.getInstance().log(LogConstants.LogCategories.Error, LogConstants.LogPriorities.High, "Error parsing license xml.\n " + e);
			}
		}

		public object getProperty(string name)
		{
			return _atts[name];
		}

		private Hashtable getAttributes(XmlTextReader xmlR)
		{
			Hashtable atts = new Hashtable();
			// Reading continues to the end of the document, so every later element is added, not
			// only children of RVLicense.
			while(xmlR.Read())
			{
				XmlNodeType nType = xmlR.NodeType;
				switch(nType)
				{
					case XmlNodeType.Element:
						string key = xmlR.Name;
						// Moves to the element's content; an empty or nested element gives an
						// empty value.
						xmlR.Read();
						string value;
						if(xmlR.NodeType == XmlNodeType.Text && xmlR.HasValue)
						{
							value = xmlR.Value;
						}
						else
						{
							value = "";
						}
						// Hashtable.Add throws on a repeated element name, and the constructor's
						// catch logs that. DecodeName turns escapes such as _x0020_ into a space.
						atts.Add(key, XmlConvert.DecodeName(value));
						break;	
				}
			}
			return atts;
		}
	}
}
