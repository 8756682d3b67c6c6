using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using System;

namespace Telvonex.UI.Controls.HelpViewer.Private
{
    /// <summary>
    /// A <see cref="IHelpParserService"/> implementation that allows parsing help pages asynchronously.
    /// </summary>	
	internal class HelpParserService : IHelpParserService
	{
        private const string PathAttribute = "path";
		private readonly IHelpFileParser helpFileParser;
		private readonly IHelpFileReader helpFileReader;		
        /// <summary>
        /// Creates a new <see cref="HelpParserService"/> instance.
        /// </summary>
        /// <param name="helpFileParser">The <see cref="IHelpFileParser"/> Implementation that should be used to parse the help pages content.</param>
        /// <param name="helpFileReader">The <see cref="IHelpFileReader"/> Implementation that should be used to read the raw help pages content.</param>
        public HelpParserService(IHelpFileParser helpFileParser, IHelpFileReader helpFileReader)
		{			
			this.helpFileParser = helpFileParser;
			this.helpFileReader = helpFileReader;
		}

        /// <summary>
        /// Loads the help pages for given paths.
        /// </summary>        
        /// <param name="contentsPath">The path to table of contents file.</param>
        /// <param name="resourcePath">The path to help pages resources.</param>
        /// <returns>The model for help pages.</returns>
		public Task<IList<IHelpPageViewModel>> LoadHelpPagesAsync (string contentsPath, string resourcePath)
		{
		    Parameter.RequiresNotNullOrWhiteSpace (contentsPath);
		    Parameter.RequiresNotNullOrWhiteSpace (resourcePath);

		    // The whole tree is built on a long-running background task, so file reads and parsing
		    // never block the UI thread; any exception surfaces through the returned task.
		    return LongRunningTask.Run (() => {
		                                    IList<IHelpPageViewModel> Result = new List<IHelpPageViewModel> ();
		                                    // Only the children of the root element become
		                                    // top-level pages; the root itself is never turned
		                                    // into a page.
		                                    foreach (XElement element in XElement.Parse (File.ReadAllText (contentsPath)).Elements ())
		                                    {
												Result.Add (LoadSubItem (element, resourcePath));
		                                    }
		                                    return Result;
		                                });
		}

        /// <summary>
        /// Asynchronously verifies help pages of given paths.
        /// </summary>
        /// <param name="resourcePaths">The paths to help pages resources.</param>
        /// <returns>A task that represents a help page parsing.</returns>
	    public Task<IList<HelpPageParseException>> VerifyHelpPagesAsync(IEnumerable<string> resourcePaths)
	    {
            Parameter.RequiresNotNull(resourcePaths);

	        return LongRunningTask.Run(() =>
	                                       {
	                                           IList<HelpPageParseException> Result = new List<HelpPageParseException>();
	                                           foreach (var resourcePath in resourcePaths)
	                                           {
	                                               try
	                                               {
	                                                   // Only HelpPageParseException is collected; any
	                                                   // other exception escapes the loop and faults the
	                                                   // whole task, so later paths are not checked.
	                                                   HelpFileParser.ConvertToText(helpFileReader.ReadHelpFile(resourcePath), resourcePath);
	                                               }
	                                               catch (HelpPageParseException ex)
	                                               {
	                                                   Log.Warn("Help page {0} could not be verified, {1}", resourcePath, ex);
	                                                   // A failing page is logged and recorded but does not
	                                                   // stop verification of the remaining paths; an empty
	                                                   // list means every page parsed.
	                                                   Result.Add(ex);
	                                               }
	                                           }
	                                           return Result;
	                                       });
	    }

		private IHelpPageViewModel LoadSubItem(XElement element, string resourcePath)
		{			
			// A missing path attribute is treated as an empty path, so the page is read from the
			// resource folder path itself rather than being skipped.
			XAttribute pathAttribute = element.Attribute (PathAttribute) ?? new XAttribute (PathAttribute, string.Empty);
			// Every nested item resolves against the same root resource path, not against its
			// parent's folder.
			string resourceFilePath = Path.Combine (resourcePath, pathAttribute.Value);
			string helpFile = helpFileReader.ReadHelpFile(resourceFilePath);
		    IHelpPageViewModel viewModel = helpFileParser.Parse(resourceFilePath, helpFile);		
			
			foreach (XElement subItemElement in element.Elements ())
			{
				// Recursion mirrors the contents nesting, so tree depth follows the XML depth with
				// no limit.
				viewModel.Subpages.Add (LoadSubItem (subItemElement, resourcePath));
			}
            return viewModel;
        }

    }
}
