namespace Telvonex.UI.Mvvm
{
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Collection of WPF ToolBar Separator attached behaviors.
    /// </summary>
    public static class SeparatorBehaviors
    {
        /// <summary>
        /// Setting this to true on a Separator that sits directly in an ItemsControl subscribes to
        /// the parent's item changes; a separator whose Parent is not an ItemsControl gets no
        /// behavior at all.
        /// </summary>
        public static readonly DependencyProperty IsSiblingAttentiveProperty = DependencyProperty.RegisterAttached
                    (
                        name: "IsSiblingAttentive",
                        propertyType: typeof(bool),
                        ownerType: typeof(SeparatorBehaviors),
                        defaultMetadata: new PropertyMetadata(OnIsSiblingAttentiveChanged)
                    );

        /// <summary>
        /// Gets the value of the IsSiblingAttentive Attached property.
        /// </summary>
        public static bool GetIsSiblingAttentive(DependencyObject target) =>
            (bool)target.GetValue(IsSiblingAttentiveProperty);

        /// <summary>
        /// Sets the value of the IsSiblingAttentive Attached property.
        /// </summary>
        public static void SetIsSiblingAttentive(DependencyObject target, bool value) =>
            target.SetValue(IsSiblingAttentiveProperty, value);

        /// <summary>
        /// The parent is read only at the moment the value changes, so the property must be set
        /// after the separator is inside its ItemsControl or nothing is subscribed.
        /// </summary>
        private static void OnIsSiblingAttentiveChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // make sure we are working with separator
            if (target is not Separator separator) return;

            // make sure that our separator is defined within item/tool-bar
            if (separator.Parent is not ItemsControl itemsControl) return;

            // get sibling items
            INotifyCollectionChanged siblings = itemsControl.Items;

            // start listening (or stop!) if our separator is attentive
            if ((bool)e.NewValue)
            {
                // Each attentive separator adds the same static handler, so two attentive
                // separators in one bar make every collection change handled twice and register
                // sibling handlers twice.
                siblings.CollectionChanged += SeparatorParent_NotifyCollectionChanged;

                // subscribe siblings already in the bar
                foreach (FrameworkElement child in itemsControl.Items.OfType<FrameworkElement>())
                {
                    child.IsVisibleChanged -= SeparatorSibling_IsVisibleChanged;
                    child.IsVisibleChanged += SeparatorSibling_IsVisibleChanged;
                }
            }
            else
            {
                // Removing only undoes one subscription, matching the one added when the value was
                // set to true.
                siblings.CollectionChanged -= SeparatorParent_NotifyCollectionChanged;
            }
        }

        /// <summary>
        /// This only wires sibling visibility tracking; no separator is shown or hidden here until
        /// some sibling's visibility actually changes.
        /// </summary>
        private static void SeparatorParent_NotifyCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            //registration
            switch (e.Action)
            {
                //register sibling visibility changes on item collection change
                case NotifyCollectionChangedAction.Add:
                // Remove and Replace share this path because both report old items to unsubscribe
                // and possibly new ones to subscribe.
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    {
                        // The cast in the loop throws if any item is not a FrameworkElement, so
                        // the bar must hold only elements.
                        if (e.OldItems is not null)
                            foreach (FrameworkElement child in e.OldItems)
                                child.IsVisibleChanged -= SeparatorSibling_IsVisibleChanged;

                        if (e.NewItems is not null)
                            foreach (FrameworkElement child in e.NewItems)
                                child.IsVisibleChanged += SeparatorSibling_IsVisibleChanged;

                        // Move is not handled, which leaves subscriptions unchanged because moved
                        // items stay in the collection.
                        break;
                    }
                //register to all existing childen when bar is initialized
                case NotifyCollectionChangedAction.Reset:
                    {
                        // Reset carries no item lists, so every current item is subscribed; a
                        // repeated Reset adds duplicate handlers to items already subscribed.
                        foreach (FrameworkElement child in sender as ItemCollection)
                            child.IsVisibleChanged += SeparatorSibling_IsVisibleChanged;

                        break;
                    }
            }
        }

        /// <summary>
        /// The sender is whichever sibling changed visibility; its Parent is used to
        /// reach the whole item list.
        /// </summary>
        private static void SeparatorSibling_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // the item whose visibility changed
            var changedItem = sender as FrameworkElement;
            // detach items that are no longer held by an ItemsControl
            if (changedItem.Parent is not ItemsControl parent)
            {
                changedItem.IsVisibleChanged -= SeparatorSibling_IsVisibleChanged;
                return;
            }
            // our siblings
            var siblings = parent.Items.Cast<FrameworkElement>().ToList();
            // all separators with the behavior attached
            var separatorSiblings = siblings
                                        .OfType<Separator>()
                                        .Where(separatorSibling => GetIsSiblingAttentive(separatorSibling));

            // do our min-max ranges - survey attentive separator(s)
            if (separatorSiblings.Any())
            {
                // first visible
                var firstSibling = siblings.FirstOrDefault(sibling => sibling.Visibility == Visibility.Visible);
                // last visible
                var lastSibling = siblings.LastOrDefault(sibling => sibling.Visibility == Visibility.Visible);

                // indexes
                var firstVisibleIndex = siblings.IndexOf(firstSibling);
                // If no sibling is visible, both lookups return null and IndexOf gives -1, so
                // every attentive separator is collapsed.
                var lastVisibleIndex = siblings.IndexOf(lastSibling);

                //show 'attentive' separators within range, else hide
                foreach (Separator separatorSibling in separatorSiblings)
                {
                    // Example: items A, sep, B with A and B visible give indexes 0 and 2, so the
                    // separator at 1 is shown; hiding B makes the last visible index 0 and the
                    // separator is collapsed.
                    var index = siblings.IndexOf(separatorSibling);

                    // Strict comparisons keep a separator hidden when it would be the first or
                    // last visible item, which avoids a leading or trailing line.
                    if (index > firstVisibleIndex && index < lastVisibleIndex)
                        separatorSibling.Visibility = Visibility.Visible;
                    else
                        separatorSibling.Visibility = Visibility.Collapsed;
                }
            }
        }
    }
}
