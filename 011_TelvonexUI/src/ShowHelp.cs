/*
 * Base for showing topics from a help file through Windows Forms Help.ShowHelp; subclasses supply
 * the file location and all keyword tables. RegisterHelpCommandHandler binds
 * ApplicationCommands.Help for every FrameworkElement, so invoking the help command routes the
 * sender into Show. Show picks a topic from the sender: help sources by identifier, menu items by
 * navigator, text blocks by name, and windows and status bar items by type. Any other element goes
 * through its containing window, and the current workspace section is the fallback.
 * FindHelpKeyword does the table lookups shared by these branches.
 */
using Telvonex.Core.Logging;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using HelpNavigator = System.Windows.Forms.HelpNavigator;

namespace Telvonex.UI
{
    public abstract class ShowHelp
    {
        private readonly object _syncRoot = new object();
        /// <summary>
        /// Created lazily under SyncRoot by HelpListSections and seeded with one entry mapping the
        /// menu item name menuItemContents to the table of contents.
        /// </summary>
        private IDictionary<string, HelpNavigator> _helpListSections;
        private string _helpFilePath;

        protected abstract string FileName { get; }

        protected abstract string ResourcePath { get; }

        protected object SyncRoot => _syncRoot;

        /// <summary>
        /// Gets the help list for the workspace guide button.
        /// </summary>
        protected abstract IDictionary<string, string> HelpListWorkspace { get; }

        /// <summary>
        /// Gets the helplist for sections.
        /// </summary>
        public IDictionary<string, HelpNavigator> HelpListSections
        {
            get
            {
                lock (SyncRoot)
                {
                    return _helpListSections ?? (_helpListSections = new Dictionary<string, HelpNavigator> { { "menuItemContents", HelpNavigator.TableOfContents } });
                }
            }
        }
        
        /// <summary>
        /// Gets the HelpListFiles.
        /// </summary>
        protected abstract IDictionary<System.Type, string> HelpListFiles { get; }

        /// <summary>
        /// Gets the HelpListLinks.
        /// </summary>
        protected abstract IDictionary<string, string> HelpListLinks { get; }

        /// <summary>
        /// Gets the help file path.
        /// </summary>
        private string HelpFilePath
        {
            get
            {
                if (_helpFilePath is null)
                {
                    // Combined once from the subclass's ResourcePath and FileName on first use,
                    // then cached; later changes to those properties are not picked up.
                    _helpFilePath = Path.Combine(ResourcePath, FileName);
                    Log.Debug("Help file path: " + _helpFilePath);
                }

                return _helpFilePath;
            }
        }

        /// <summary>
        /// Selects the specified page.
        /// </summary>
        /// <param name="keyword">The keyword.</param>
        public void SelectPage(string keyword)
        {
            Help.ShowHelp(null, HelpFilePath, keyword);
        }

        /// <summary>
        /// Selects the specified page.
        /// </summary>
        /// <param name="navigator">The navigator.</param>
        public void SelectPage(HelpNavigator navigator)
        {
            Help.ShowHelp(null, HelpFilePath, navigator);
        }

        /// <summary>
        /// Registers the help command handler.
        /// </summary>
        public void RegisterHelpCommandHandler()
        {
            // A class binding on FrameworkElement applies to every element of that type or a
            // derived type, so ExecuteShowHelp receives the element the command was invoked on as
            // sender.
            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), new CommandBinding(ApplicationCommands.Help, ExecuteShowHelp));
        }

        /// <summary>
        /// Shows the help page for the object send to this method.
        /// </summary>
        /// <param name="sender">The sender.</param>
        public void Show(object sender)
        {
            object help;

            if (sender is IHelpSource source)
            {
                // When the identifier has no entry in the lookup tables, an error is logged and
                // the raw identifier is passed to SelectPage instead.
                var keyword = (string)FindHelpKeyword(source.HelpIdentifier);
                if (string.IsNullOrEmpty(keyword))
                {
                    Log.Error("Invalid help reference");
                    SelectPage(source.HelpIdentifier);
                    return;
                }

                SelectPage(keyword: keyword);
                return;
            }

            if (sender is FrameworkElement frameworkElement)
            {
                if (frameworkElement.DataContext is IHelpSource target)
                {
                    var keyword = (string)FindHelpKeyword(target.HelpIdentifier);
                    if (string.IsNullOrEmpty(keyword))
                    {
                        Log.Error("Invalid help reference");
                        SelectPage(target.HelpIdentifier);
                        return;
                    }

                    SelectPage(keyword: keyword);
                    return;
                }

                // A menu item's name is looked up in HelpListSections; an unmapped name opens the
                // current workspace section instead.
                if (sender is System.Windows.Controls.MenuItem)
                {
                    var navigator = (HelpNavigator?)FindHelpKeyword(sender);

                    if (navigator.HasValue)
                        SelectPage(navigator: navigator.Value);
                    else
                        SelectPage((string)FindCurrentWorkspaceSection());

                    return;
                }

                if (sender is TextBlock block)
                {
                    help = block.Name;

                    var keyword = (string)FindHelpKeyword(help);
                    if (string.IsNullOrEmpty(keyword))
                    {
                        SelectPage((string)FindCurrentWorkspaceSection());
                        return;
                    }

                    SelectPage(keyword: keyword);
                    return;
                }

                // FindHelpKeyword resolves these first by a HelpListFiles type entry, then through
                // IsMainWindow to the current workspace section; with neither, the keyword passed
                // on is null.
                if (sender is Window || sender is System.Windows.Controls.Primitives.StatusBarItem)
                {
                    help = sender;
                    SelectPage((string)FindHelpKeyword(help));
                    return;
                }
            }

            // Any other element falls back to its containing window. The recursive Show call ends
            // because a Window is handled by one of the FrameworkElement branches above.
            if (sender is DependencyObject dependencyObject)
            {
                help = Window.GetWindow(dependencyObject);

                if (help != null)
                {
                    Show(help);
                    return;
                }

                Log.Info("ControlEvent - Display introduction help page");
                SelectPage(keyword: null);
                return;
            }

            // Reached for null senders and for objects that are not dependency objects.
            SelectPage((string)FindCurrentWorkspaceSection());
        }

        /// <summary>
        /// Finds the help keyword.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private object FindHelpKeyword(object sender)
        {
            // Lookup order matters: a type registered in HelpListFiles wins even for a menu item
            // or the main window. After that, the main window maps to the workspace section, then
            // a menu item's Name is tried in HelpListSections, and only a string is tried in
            // HelpListLinks. The result is a string or a HelpNavigator, which callers cast to the
            // type they expect.
            if (sender == null)
                return null;

            var menu = sender as System.Windows.Controls.MenuItem;

            string name = sender as string;

            if (HelpListFiles.ContainsKey(sender.GetType()))
                return HelpListFiles[sender.GetType()];

            if (IsMainWindow(sender))
                return FindCurrentWorkspaceSection();

            if (!(menu is null))
            {
                if (HelpListSections.TryGetValue(menu.Name, out HelpNavigator result))
                    return result;
            }
            else
            {
                if (!(name is null) &&
                    HelpListLinks.TryGetValue(name, out string keyword))
                    return keyword;
            }

            return null;
        }

        protected abstract bool IsMainWindow(object value);

        protected abstract object FindCurrentWorkspaceSection();


        private void ExecuteShowHelp(object sender, ExecutedRoutedEventArgs e)
        {
            Show(sender);
        }
    }
}
