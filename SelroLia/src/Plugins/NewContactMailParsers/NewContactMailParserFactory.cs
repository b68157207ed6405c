/*
 * Singleton that builds an ordered list of mail parsers once, when the type loads, and returns the
 * first parser that claims a given mail. An optional plugin named by the newContactMailParser
 * option is added first, so it gets the first chance, followed by the vCard parser and then the
 * default parser. The default parser is always last and accepts every mail, so getParser always
 * returns before it reaches the exception.
 */
using System;
using System.Collections;

using SelroLia.Logging;
using SelroLia.Exceptions;

namespace SelroLia.Plugins.NewContactMailParsers {
	public class NewContactMailParserFactory {
		private static NewContactMailParserFactory _me = new NewContactMailParserFactory();
		private static ArrayList _parsers;

		private NewContactMailParserFactory() {
			_parsers = new ArrayList();

			Options options = Options.getInstance();
			String newContactMailParser = options.getOption("newContactMailParser") as String;

			if (newContactMailParser != null && newContactMailParser.Length > 0) {
				INewContactMailParser p;

				PluginUtil pu = PluginUtil.getInstance();
				
				try {
					// A load failure is reported through displayError, and the factory still goes
					// on to add the core parsers.
					String assembly = pu.getAssemblyName(newContactMailParser);
					p = pu.getInstance(assembly, newContactMailParser) as INewContactMailParser;

					if (p != null) {
						_parsers.Add(p);
					} else {
						Log.getInstance().log(LogConstants.LogCategories.Error, LogConstants.LogPriorities.High, "Error loading NewContactMailParser plugin: " + newContactMailParser);
					}
				} catch (BaseException e) {
					e.displayError();
				} catch (Exception e) {
					BaseException be = new BaseException(e);
					be.displayError();
				}
			}

			//Add core parsers we don't want to have loaded through a plugin
			_parsers.Add(new VCardNewContactMailParser());
			_parsers.Add(new DefaultNewContactMailParser());
		}

		public static NewContactMailParserFactory getInstance() {
			return _me;
		}

		public INewContactMailParser getParser(Redemption.SafeMailItem smi) {			
			foreach (INewContactMailParser p in _parsers) {
				if (p.handlesMail(smi)) {
					return p;
				}
			}

			//Should never get here!
			throw new BaseException("No new contact mail parsers found!");
		}
	}
}
