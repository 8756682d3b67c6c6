/*
 * Attached properties that add column-header sorting, item filtering, default header templates and
 * column hiding to a ListView with a GridView, or to other list controls. Once IsSorting is on,
 * one handler on the ListView catches clicks that bubble up from column headers. It picks a sort
 * property and direction, swaps in arrow header templates and rewrites the control's
 * SortDescriptions. The last sorted header and its direction are stored as attached values on the
 * ListView itself, and the next click reads them to toggle the direction. FilterOnString and
 * FilterOnPredicate are combined into one Filter on the default collection view. Column hiding
 * keeps the old width and header style in private read-only attached properties so a later show
 * can restore them.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.Core.Contracts;

namespace Telvonex.UI.Mvvm
{
    public static class ListViewBehaviors
    {
        /// <summary>
        /// Only acts on a ListView: true adds the shared header click handler and false removes it;
        /// the callback runs only when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty IsSortingProperty = DependencyProperty.RegisterAttached
            (
            "IsSorting",
            typeof(bool),
            typeof(ListViewBehaviors),
            new PropertyMetadata(new PropertyChangedCallback(OnIsSortingPropertyChanged))
            );

        /// <summary>
        /// Comma-separated property names, applied as ascending sorts whenever the value changes on
        /// a ListBox, which includes ListView.
        /// </summary>
        public static readonly DependencyProperty DefaultSortPropertyNameProperty = DependencyProperty.RegisterAttached
            (
            "DefaultSortPropertyName",
            typeof(string),
            typeof(ListViewBehaviors),
            new PropertyMetadata(new PropertyChangedCallback(OnDefaultSortPropertyNameChanged))
            );

        /// <summary>
        /// The header of the most recent sort, kept on the ListView; GetSortDirection compares
        /// against it and ClearHeaderTemplate resets its template.
        /// </summary>
        public static readonly DependencyProperty LastSortColumnProperty = DependencyProperty.RegisterAttached
            (
            "LastSortColumn",
            typeof(GridViewColumnHeader),
            typeof(ListViewBehaviors)
            );

        /// <summary>
        /// GetSortDirection reads this default as the direction of a first click, so changing
        /// Ascending here changes the first sort of every column.
        /// </summary>
        public static readonly DependencyProperty LastSortDirectionProperty = DependencyProperty.RegisterAttached
            (
            "LastSortDirection",
            typeof(ListSortDirection),
            typeof(ListViewBehaviors),
            new PropertyMetadata(ListSortDirection.Ascending)
            );

        /// <summary>
        /// Read from the GridViewColumn, not the ListView, so sorting can be turned off for single
        /// columns.
        /// </summary>
        public static readonly DependencyProperty IsColumnSortingDisabledProperty = DependencyProperty.RegisterAttached
            (
            "IsColumnSortingDisabled",
            typeof(bool),
            typeof(ListViewBehaviors)
            );

        /// <summary>
        /// Set on a GridViewColumn; used only when the column has no DisplayMemberBinding, for
        /// example when it shows a cell template.
        /// </summary>
        public static readonly DependencyProperty SortPropertyNameProperty = DependencyProperty.RegisterAttached
            (
            "SortPropertyName",
            typeof(string),
            typeof(ListViewBehaviors)
            );

        /// <summary>
        /// Changing this or FilterOnPredicate rebuilds the whole Filter through SetFilter, so the
        /// two always act together.
        /// </summary>
        public static readonly DependencyProperty FilterOnStringProperty = DependencyProperty.RegisterAttached
            (
            "FilterOnString", 
            typeof(string), 
            typeof(ListViewBehaviors), 
            new PropertyMetadata(new PropertyChangedCallback(OnFilterOnStringPropertyChanged))
            );

        public static readonly DependencyProperty FilterOnPredicateProperty = DependencyProperty.RegisterAttached
            (
            "FilterOnPredicate", 
            typeof(Predicate<object>), 
            typeof(ListViewBehaviors), 
            new PropertyMetadata(new PropertyChangedCallback(OnFilterOnPredicatePropertyChanged))
            );

        /// <summary>
        /// Run with a null parameter before the new filter is applied, and only if CanExecute(null)
        /// returns true.
        /// </summary>
        public static readonly DependencyProperty FilterChangingProperty = DependencyProperty.RegisterAttached
            (
            "FilterChanging", 
            typeof(ICommand), 
            typeof(ListViewBehaviors)
            );

        /// <summary>
        /// Copied to the columns that exist when the value changes, and restored onto the
        /// previously sorted header by ClearHeaderTemplate.
        /// </summary>
        public static readonly DependencyProperty DefaultColumnHeaderTemplateProperty = DependencyProperty.RegisterAttached
            (
            "DefaultColumnHeaderTemplate",
            typeof(DataTemplate),
            typeof(ListViewBehaviors),
            new PropertyMetadata(new PropertyChangedCallback(OnDefaultColumnHeaderTemplateChanged))
            );

        /// <summary>
        /// Set on a GridViewColumn to keep that column's own HeaderTemplate out of reach of
        /// DefaultColumnHeaderTemplate.
        /// </summary>
        public static readonly DependencyProperty IgnoreDefaultColumnHeaderTemplateProperty = DependencyProperty.RegisterAttached
                (
                "IgnoreDefaultColumnHeaderTemplate",
                typeof(bool),
                typeof(ListViewBehaviors)
                );

        /// <summary>
        /// Defaults to true, so columns start visible and the callback first runs when a column is
        /// set to false.
        /// </summary>
        public static readonly DependencyProperty IsColumnVisibleProperty = DependencyProperty.RegisterAttached
            (
            "IsColumnVisible",
            typeof(bool),
            typeof(ListViewBehaviors),
            new UIPropertyMetadata(true, new PropertyChangedCallback(OnIsColumnVisiblePropertyChanged))
            );
        

        /// <summary>
        /// Holds the width a column had before it was hidden; the key is private, so only the show
        /// branch in this class can read it back.
        /// </summary>
        private static readonly DependencyPropertyKey PreviousColumnWidthPropertyKey = DependencyProperty.RegisterAttachedReadOnly
            (
            "PreviousColumnWidth",
            typeof(double),
            typeof(ListViewBehaviors),
            new PropertyMetadata()
            );

        /// <summary>
        /// Holds the HeaderContainerStyle from before hiding, which may be null if the column had
        /// none.
        /// </summary>
        private static readonly DependencyPropertyKey PreviousHeaderContainerStylePropertyKey = DependencyProperty.RegisterAttachedReadOnly
        (
        "PreviousHeaderContainerStyle",
        typeof(Style),
        typeof(ListViewBehaviors),
        new PropertyMetadata()
        );

        /// <summary>
        /// Builds a new Style on every read, so each hidden column gets its own instance that
        /// collapses its header.
        /// </summary>
        private static Style CollapsedGridViewColumnHeaderStyle
        {
            get
            {
                var style = new Style(typeof(GridViewColumnHeader));
                style.Setters.Add(new Setter(UIElement.VisibilityProperty, Visibility.Collapsed));
                return style;
            }
        }

        /// <summary>
        /// Zero width doubles as the marker for a hidden column: the show branch only restores the
        /// stored values when the width is still zero.
        /// </summary>
        private const double CollapsedColumnWidth = 0;

        /// <summary>
        /// The Get and Set pairs below follow the WPF naming convention for attached property
        /// accessors, which lets XAML set these properties.
        /// </summary>
        public static bool GetIsSorting(DependencyObject target) => (bool)target.GetValue(IsSortingProperty);
                
        public static void SetIsSorting(DependencyObject target, bool value) => target.SetValue(IsSortingProperty, value);                

        public static string GetDefaultSortPropertyName(DependencyObject target) => (string)target.GetValue(DefaultSortPropertyNameProperty);
        
        public static void SetDefaultSortPropertyName(DependencyObject target, string value) => target.SetValue(DefaultSortPropertyNameProperty, value);
        
        public static GridViewColumnHeader GetLastSortColumn(DependencyObject target) => (GridViewColumnHeader)target.GetValue(LastSortColumnProperty);
        
        public static void SetLastSortColumn(DependencyObject target, GridViewColumnHeader value) => target.SetValue(LastSortColumnProperty, value);
        
        public static ListSortDirection GetLastSortDirection(DependencyObject target) => (ListSortDirection)target.GetValue(LastSortDirectionProperty);

        public static void SetLastSortDirection(DependencyObject target, ListSortDirection value) => target.SetValue(LastSortDirectionProperty, value);

        public static bool GetIsColumnSortingDisabled(DependencyObject target) => (bool)target.GetValue(IsColumnSortingDisabledProperty);

        public static void SetIsColumnSortingDisabled(DependencyObject target, bool value) => target.SetValue(IsColumnSortingDisabledProperty, value);

        public static string GetSortPropertyName(DependencyObject target) => (string)target.GetValue(SortPropertyNameProperty);

        public static void SetSortPropertyName(DependencyObject target, string value) => target.SetValue(SortPropertyNameProperty, value);

        public static string GetFilterOnString(DependencyObject target) => (string)target.GetValue(FilterOnStringProperty);
                
        public static void SetFilterOnString(DependencyObject target, string value) => target.SetValue(FilterOnStringProperty, value);

        public static Predicate<object> GetFilterOnPredicate(DependencyObject target) => (Predicate<object>)target.GetValue(FilterOnPredicateProperty);

        public static void SetFilterOnPredicate(DependencyObject target, Predicate<object> value) => target.SetValue(FilterOnPredicateProperty, value);

        public static ICommand GetFilterChanging(DependencyObject target) => (ICommand)target.GetValue(FilterChangingProperty);

        public static void SetFilterChanging(DependencyObject target, ICommand value) => target.SetValue(FilterChangingProperty, value);

        public static DataTemplate GetDefaultColumnHeaderTemplate(DependencyObject target) => (DataTemplate)target.GetValue(DefaultColumnHeaderTemplateProperty);

        public static void SetDefaultColumnHeaderTemplate(DependencyObject target, DataTemplate value) => target.SetValue(DefaultColumnHeaderTemplateProperty, value);

        public static bool GetIgnoreDefaultColumnHeaderTemplate(DependencyObject target) => (bool)target.GetValue(IgnoreDefaultColumnHeaderTemplateProperty);

        public static void SetIgnoreDefaultColumnHeaderTemplate(DependencyObject target, bool value) => target.SetValue(IgnoreDefaultColumnHeaderTemplateProperty, value);

        public static bool GetIsColumnVisible(DependencyObject target) => (bool)target.GetValue(IsColumnVisibleProperty);
        
        public static void SetIsColumnVisible(DependencyObject target, bool value) => target.SetValue(IsColumnVisibleProperty, value);



        private static void OnIsSortingPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // The type check guards the unboxing cast below.
            if (e.NewValue is bool)
            {
                if (target is ListView listview)
                {
                    if ((bool)e.NewValue)
                    {
                        // GridViewColumnHeader derives from ButtonBase, so its Click bubbles up to
                        // the ListView and reaches this single handler for every column.
                        listview.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(GridViewColumnHeaderClickHandler));
                    }
                    else
                    {
                        // Removal works with a new delegate because delegates to the same static
                        // method compare equal.
                        listview.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(GridViewColumnHeaderClickHandler));
                    }
                }
            }
        }

        private static void OnFilterOnStringPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // Both filter inputs lead to the same rebuild, so the free-text filter and the
            // predicate filter never replace each other.
            SetFilter(target);
        }

        private static void OnFilterOnPredicatePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            SetFilter(target);
        }

        /// <summary>
        /// Column header templates are NOT inherits properties - this requires explicitly enumerating all
        /// columns and setting the template : this is an attempt to provide a default template if not 
        /// given - unless it is explicitly disallowed per column using the 'IgnoreDefaultColumnHeaderTemplate'.
        /// </summary>
        private static void OnDefaultColumnHeaderTemplateChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (target is not ListView listView) {
                return;
            }
                
            if (listView.View is not GridView gridView) {
                return;
            }

            // Only columns present at this moment are updated; columns added later keep whatever
            // template they have.
            foreach (var column in gridView.Columns)
            {
                //this means IgnoreDefaultColumnHeaderTemplateProperty = false
                if (!GetIgnoreDefaultColumnHeaderTemplate(column)) 
                {
                    // A null or non-DataTemplate value clears the template, which gives the column
                    // the standard header again.
                    column.HeaderTemplate = e.NewValue as DataTemplate;
                }
            }
        }


        private static void OnIsColumnVisiblePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Attached on any other element, the property is stored but has no effect.
            if (d is not GridViewColumn column) {
                return;
            }

            // When hiding the column:
            if (!(bool)e.NewValue)
            {
                // store previous values so we can show it again
                d.SetValue(PreviousColumnWidthPropertyKey, column.Width);
                // Both values are saved before being overwritten; otherwise showing the column
                // again would have nothing to restore.
                d.SetValue(PreviousHeaderContainerStylePropertyKey, column.HeaderContainerStyle);
                // update the column
                column.Width = CollapsedColumnWidth;
                // A width of zero alone would still leave a header sliver, so the header is also
                // collapsed through a style.
                column.HeaderContainerStyle = CollapsedGridViewColumnHeaderStyle;
            }
            // When showing the column:
            else
            {
                // this should prevent an infinite recursive loop
                if (column.Width == CollapsedColumnWidth)
                {
                    // retrieve previous values
                    column.Width = (double)d.GetValue(PreviousColumnWidthPropertyKey.DependencyProperty);
                    // Example: a column 120 wide is hidden, which stores 120 and sets the width to
                    // 0; showing it finds width 0 and puts back 120 and the old style.
                    column.HeaderContainerStyle = (Style)d.GetValue(PreviousHeaderContainerStylePropertyKey.DependencyProperty);
                }
            }
        }

        private static void OnDefaultSortPropertyNameChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (target is not ListBox listbox) {
                return;
            }

            // This is reached only when DefaultSortPropertyName is set or changed on a ListBox or
            // a ListView. A null value adds no sort; names are not trimmed, so "A, B" yields " B".
            var sortPropertyNames = ((string?)e.NewValue)?.Split(',') ?? Array.Empty<string>();

            // Names are applied in reverse because Sort puts each new name in front of the current
            // first one. "Name,Date" gives [Date], then [Name, Date], so the first listed name
            // becomes the primary key.
            for (int i = sortPropertyNames.Length - 1; i >= 0; --i)
            {
                Sort(listbox, sortPropertyNames[i], ListSortDirection.Ascending);
            }
        }

        private static void GridViewColumnHeaderClickHandler(object sender, RoutedEventArgs e)
        {
            // OriginalSource filters out other buttons inside the list, and the null check skips
            // headers that have no column, such as the filler header after the last column.
            if (sender is ListView listView && e.OriginalSource is GridViewColumnHeader header && header.Column is not null)
            {

                // This check comes first, so a disabled column changes neither the templates nor
                // the stored sort state.
                if (GetIsColumnSortingDisabled(header.Column))
                {
                    return; 
                }


                // A bound column sorts by its binding path; a templated column falls back to its
                // SortPropertyName.
                var propertyName = (header.Column.DisplayMemberBinding is not null)
                    ? ((Binding)header.Column.DisplayMemberBinding).Path.Path
                    : GetSortPropertyName(header.Column);

                Asserter.Requires(propertyName is not null, 
                    "Sorting is not supported on the clicked column.\nIf the column is using a cell template make sure SortPropertyName is set correctly");

                // Without a property name the click changes nothing, and the previous sort and
                // arrow stay as they were.
                if (propertyName is not null)
                {
                    // The direction must be worked out before LastSortColumn is overwritten below,
                    // because it compares the clicked header with the previous one.
                    var sortDirection = GetSortDirection(listView, header);

                    // This resets the old header first; if the same column is clicked again, its
                    // arrow template is replaced right after.
                    ClearHeaderTemplate(listView);

                    // The arrow templates are found by resource key from the ListView upward; if a
                    // key is not found, the header ends up with no template.
                    header.Column.HeaderTemplate = ((sortDirection == ListSortDirection.Ascending)
                        ? listView.TryFindResource("HeaderTemplateArrowUp")
                        : listView.TryFindResource("HeaderTemplateArrowDown")) as DataTemplate;

                    Sort(listView, propertyName, sortDirection);

                    // Stored only after a successful sort, so the next click on this header can
                    // toggle the direction.
                    SetLastSortColumn(listView, header);
                    SetLastSortDirection(listView, sortDirection);
                }

            }
        }

        private static ListSortDirection GetSortDirection(ListView target, GridViewColumnHeader currentColumn)
        {
            // Only a repeat click on the same header that is currently Ascending gives Descending.
            // Clicking A three times gives Ascending, Descending, Ascending, and clicking B after
            // A starts again at Ascending.
            return (GetLastSortColumn(target) == currentColumn && GetLastSortDirection(target) == ListSortDirection.Ascending)
                ? ListSortDirection.Descending
                : (ListSortDirection)LastSortDirectionProperty.DefaultMetadata.DefaultValue;
        }

        private static void Sort(ListBox target, string propertyName, ListSortDirection sortDirection)
        {
            // DeferRefresh delays the view refresh until the block ends, so the removals and
            // inserts below cause one re-sort instead of several.
            using(target.Items.DeferRefresh())
            {
                //Apply the sortDescription on the defaultView.
                if (target.Items.SortDescriptions.Any())
                {
                    // Only the current primary sort matters here: a repeat keeps it as the primary
                    // key, and a new property demotes it to secondary.
                    var firstSortDescription = target.Items.SortDescriptions.First();

                    if (firstSortDescription.PropertyName != null && firstSortDescription.PropertyName.Equals(propertyName))
                    {
                        // SortDescription is a struct, so its direction cannot be changed in
                        // place; it is replaced at index 0 and any later keys keep their order.
                        var newSortDescription = new SortDescription(firstSortDescription.PropertyName, sortDirection);

                        target.Items.SortDescriptions.Remove(firstSortDescription);
                        target.Items.SortDescriptions.Insert(0, newSortDescription);
                    }
                    else
                    {
                        // With [Name asc, Date desc], sorting by Date gives [Date, Name asc];
                        // descriptions after the first one are dropped.
                        target.Items.SortDescriptions.Clear();
                        target.Items.SortDescriptions.Add(new SortDescription(propertyName, sortDirection));
                        target.Items.SortDescriptions.Add(firstSortDescription);
                    }
                }
                else
                {
                    // With no sort yet, the new description becomes the only key.
                    target.Items.SortDescriptions.Add(new SortDescription(propertyName, sortDirection));
                }
            }
        }

        private static void ClearHeaderTemplate(ListView listView)
        {
            // The stored header is read before the caller overwrites LastSortColumn, so this
            // reaches the column that was sorted before.
            var currentColumn = (GridViewColumnHeader)listView.GetValue(LastSortColumnProperty);

            if (currentColumn is not null)
            {
                // If no default template is set, this assigns null and the header goes back to the
                // standard appearance.
                currentColumn.Column.HeaderTemplate = GetDefaultColumnHeaderTemplate(listView);
            }
        }

        private static void SetFilter(DependencyObject target)
        {
            // Works on any ItemsControl, not just ListView, because the filter is applied to the
            // Items collection view.
            if(target is ItemsControl control)
            {
                // The command runs before the new filter is built, so it sees the view while the
                // old filter is still in place.
                var filterChanging = GetFilterChanging(control);

                if (filterChanging is not null && filterChanging.CanExecute(null))
                {
                    filterChanging.Execute(null);
                }

                var freeText = GetFilterOnString(control);
                // Both values are read now and captured by the lambdas below; later changes take
                // effect through the property callbacks, which rebuild the filter.
                var predicate = GetFilterOnPredicate(target);

                Predicate<object>? fullFilter;

                if(freeText is not null && predicate is not null)
                {
                    // With both set, an item must pass the free-text search and the predicate; the
                    // predicate is not called when the text search already fails.
                    fullFilter = (o) => { return FreeTextSearch.Search(freeText, (o as IFilterable)!) && predicate(o); };
                }
                else if(freeText is not null)
                {
                    fullFilter = (o) => { return FreeTextSearch.Search(freeText, (o as IFilterable)!); };
                }
                else if(predicate is not null)
                {
                    fullFilter = predicate;
                }
                else
                {
                    // A null Filter makes the view show all items again.
                    fullFilter = null;
                }

                // The filter goes on the default view of Items, which is the same view that Sort
                // changes through Items.SortDescriptions.
                CollectionViewSource.GetDefaultView(control.Items).Filter = fullFilter;
            }
        }
    }

}
