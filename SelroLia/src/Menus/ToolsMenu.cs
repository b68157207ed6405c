/*
 * Chooses a tools menu layout from the param text that MenuFactory passes in, and hands back four
 * fixed item ids through excludeSaveButton.
 */
using System;
using System.Data;
using System.Collections;
using SelroLia;
using SelroLia.Menus;
using SelroLia.Logging;

namespace SelroLia.Menus
{
	public class ToolsMenu : BaseMenu
	{
		private string _param;
    private ArrayList _exclude;

		public ToolsMenu(string param)
		{
			this._param = param;
			
			this._exclude = new ArrayList();
			_exclude.Add("rvToolsCA");
			_exclude.Add("rvToolsPM");
			_exclude.Add("rvToolsAT");
			_exclude.Add("rvToolsRL");
		}

		public override DataSet getMenuXML()
		{
			// The checks run in order, so a param containing both "send" and "edit" gets the send
			// menu; a null param throws here.
			if( _param.IndexOf("send") != -1 )
			{
				return Services.getInstance().getXMLDataSet("Menus", "toolsMenuSend.xml");
			}
      else if( _param.IndexOf("edit") != -1 )
			{
				return Services.getInstance().getXMLDataSet("Menus", "toolsMenuEdit.xml");
			}
      else if( _param.IndexOf("new") != -1 )
			{
				return Services.getInstance().getXMLDataSet("Menus", "toolsMenuNew.xml");
			}

			// This is the plain layout used when none of the three words appear, including for an
			// empty param.
			return Services.getInstance().getXMLDataSet("Menus", "toolsMenu.xml");
		}

		public override ArrayList excludeSaveButton() 
		{
			return this._exclude;
		}
	}
}
