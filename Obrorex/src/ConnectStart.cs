using System;
using Outlook = Microsoft.Office.Interop.Outlook;
using Office = Microsoft.Office.Core;
using SelroLia.Exceptions;

namespace Obrorex
{
    public partial class Connect
    {
        /// <summary>
        ///   Implements the OnConnection method of the IDTExtensibility2 interface.
        ///   Receives notification that the Add-in is being loaded.
        /// </summary>
        /// <param term='application'>Root object of the host application.</param>
        /// <param term='connectMode'>Describes how the Add-in is being loaded.</param>
        /// <param term='addInInst'>Object representing this Add-in.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode,
                                 object addInInst, ref System.Array custom)
        {
            // Assigned before bootstrap() and initialize() run, so anything that reads _me during
            // startup already sees this instance.
            _me = this;
            _outlook = (Outlook.Application)application;
            _addInInstance = (Office.COMAddIn)addInInst;
            //the folder home page reaches execute() through the add-in's object
            _addInInstance.Object = this;
            // Nothing thrown during startup leaves OnConnection; both catch paths report through
            // displayError().
            try
            {
                bootstrap();
                initialize();
            }
            catch (BaseException e)
            {
                e.displayError();
            }
            catch (System.Exception eb)
            {
                // Other exceptions are wrapped so they are shown the same way as the add-in's own
                // BaseException.
                BaseException e = new BaseException(eb);
                e.displayError();
            }
        }
    }
}
