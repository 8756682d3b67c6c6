/*
 * Turns WPF user interactions into telemetry reports raised through a single InteractionTriggered
 * event. TryHandle looks at a component's type and its attached telemetry settings, then wires the
 * matching routed or CLR event to a private handler. Each handler checks that the sender is loaded
 * and applies a type-specific filter. It then raises a UserInteractionEventArgs built from the
 * element's telemetry name, its source name from TelemetryParentHelper, its runtime type name and
 * an action. Dialog results, progress cancellation, hotkeys and command invocations are reported
 * by public methods that callers invoke directly instead of through event wiring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using Telvonex.UI.Controls.PolygonOverlay;
using Telvonex.UI.Mvvm;
using Polygon = System.Windows.Shapes.Polygon;

namespace Telvonex.UI.Telemetry.Private
{
    internal class InternalHandler : ICustomUIComponentHandler
    {
        #region Events
        /// <summary>
        /// Raised once for each reported interaction, with this handler as sender. Every raise uses
        /// the null-conditional invoke, so with no subscribers nothing happens and nothing throws.
        /// </summary>
        public event EventHandler<UserInteractionEventArgs> InteractionTriggered;
        #endregion

        #region Methods
        /// <summary>
        /// Returns true when the component's type is one this handler recognises, even if no
        /// handler ends up attached, and false for any other type. For every recognised type the
        /// handlers are first removed and then re-added only when the gating flag is set. Calling
        /// TryHandle again on the same element therefore never stacks duplicate subscriptions, and
        /// a call made after the telemetry name has been cleared detaches them.
        /// </summary>
        public bool TryHandle(DependencyObject component)
        {
            // A null, empty or whitespace telemetry name counts as unavailable; this flag gates
            // every case except PolygonOverlayControl.
            var isComponentNameAvailable = !string.IsNullOrWhiteSpace(UserInteractionTelemetry.GetTelemetryName(component));
            // Only the PolygonOverlayControl case reads this flag.
            var isEnableTelemetry = UserInteractionTelemetry.GetEnableTelemetry(component);

            // Cases are matched top to bottom and the first type pattern that fits wins, so a
            // derived type must appear above its base. CalendarDayButton is a Button and
            // RadioButton is a ToggleButton; moving either below its base would route it to the
            // base's handler.
            switch (component)
            {
                case CalendarDayButton c:
                    c.GotFocus -= CalendarDayButtonOnFocused;
                    if (isComponentNameAvailable)
                        c.GotFocus += CalendarDayButtonOnFocused;
                    break;
                // Buttons are reported on GotMouseCapture rather than Click. ButtonBase captures
                // the mouse when pressed, so the report comes at press time rather than on
                // release.
                case Button b:
                    b.GotMouseCapture -= ButtonOnClicked;
                    if (isComponentNameAvailable)
                        b.GotMouseCapture += ButtonOnClicked;
                    break;
                // Preview events tunnel through the canvas, so a left-button release anywhere
                // inside it reaches this handler with the canvas as sender.
                case Canvas c:
                    c.PreviewMouseLeftButtonUp -= CanvasOnClicked;
                    if (isComponentNameAvailable)
                        c.PreviewMouseLeftButtonUp += CanvasOnClicked;
                    break;
                case ComboBox c:
                    c.DropDownOpened -= ComboBoxOnOpened;
                    c.SelectionChanged -= ComboBoxOnSelectedItemIn;
                    if (isComponentNameAvailable)
                    {
                        c.DropDownOpened += ComboBoxOnOpened;
                        c.SelectionChanged += ComboBoxOnSelectedItemIn;
                    }
                    break;
                case ContextMenu c:
                    c.Opened -= ContextMenuOnOpened;
                    if (isComponentNameAvailable)
                        c.Opened += ContextMenuOnOpened;
                    break;
                case Expander e:
                    e.Collapsed -= ExpanderOnCollapsed;
                    e.Expanded -= ExpanderOnExpanded;
                    if (isComponentNameAvailable)
                    {
                        e.Collapsed += ExpanderOnCollapsed;
                        e.Expanded += ExpanderOnExpanded;
                    }
                    break;
                case Hyperlink h:
                    h.PreviewMouseLeftButtonDown -= HyperlinkOnClicked;
                    if (isComponentNameAvailable)
                        h.PreviewMouseLeftButtonDown += HyperlinkOnClicked;
                    break;
                // The list-level handlers report selection changes and drops; the ListBoxItem case
                // below reports presses and double-clicks on individual items.
                case ListBox l:
                    l.PreviewDrop -= ListBoxOnDragged;
                    l.PreviewMouseUp -= ListBoxOnPreviewMouseUp;
                    l.PreviewKeyUp -= ListBoxOnKeyUp;
                    if (isComponentNameAvailable)
                    {
                        l.PreviewDrop += ListBoxOnDragged;
                        l.PreviewMouseUp += ListBoxOnPreviewMouseUp;
                        l.PreviewKeyUp += ListBoxOnKeyUp;
                    }
                    break;
                case ListBoxItem li:
                    li.PreviewMouseDown -= ListBoxItemOnMouseDown;
                    li.MouseDoubleClick -= ListBoxItemOnDoubleClicked;
                    if (isComponentNameAvailable)
                    {
                        li.MouseDoubleClick += ListBoxItemOnDoubleClicked;
                        li.PreviewMouseDown += ListBoxItemOnMouseDown;
                    }
                    break;
                case MenuItem m:
                    m.Click -= MenuItemOnClicked;
                    if (isComponentNameAvailable)
                        m.Click += MenuItemOnClicked;
                    break;
                case PasswordBox p:
                    p.GotFocus -= PasswordBoxOnSelected;
                    if (isComponentNameAvailable)
                        p.GotFocus += PasswordBoxOnSelected;
                    break;
                case Polygon p:
                    p.PreviewMouseLeftButtonDown -= PolygonOnAction;
                    if (isComponentNameAvailable)
                        p.PreviewMouseLeftButtonDown += PolygonOnAction;
                    break;
                // Unlike the other cases, this one is gated by the EnableTelemetry attached value,
                // not by the name. Its handler assigns telemetry names to the overlay's parts
                // instead of reporting anything itself.
                case PolygonOverlayControl p:
                    p.PreviewMouseDown -= PolygonOverlayControlOnEnableTelemetry;
                    if (isEnableTelemetry)
                        p.PreviewMouseDown += PolygonOverlayControlOnEnableTelemetry;
                    break;
                case Popup p:
                    p.Opened -= PopupOnOpened;
                    if (isComponentNameAvailable)
                        p.Opened += PopupOnOpened;
                    break;
                case RadioButton r:
                    r.GotMouseCapture -= RadioButtonOnSelected;
                    if (isComponentNameAvailable)
                        r.GotMouseCapture += RadioButtonOnSelected;
                    break;
                case RepeatButton r:
                    r.Click -= RepeatButtonOnClicked;
                    if (isComponentNameAvailable)
                        r.Click += RepeatButtonOnClicked;
                    break;
                case Slider s:
                    s.PreviewMouseLeftButtonDown -= SliderOnDragged;
                    s.MouseLeftButtonUp -= SliderOnClicked;
                    if (isComponentNameAvailable)
                    {
                        s.PreviewMouseLeftButtonDown += SliderOnDragged;
                        s.MouseLeftButtonUp += SliderOnClicked;
                    }
                    break;
                case TabItem t:
                    t.PreviewMouseLeftButtonDown -= TabItemOnClicked;
                    if (isComponentNameAvailable)
                        t.PreviewMouseLeftButtonDown += TabItemOnClicked;
                    break;
                case TextBox t:
                    t.GotFocus -= TextBoxOnSelected;
                    if (isComponentNameAvailable)
                        t.GotFocus += TextBoxOnSelected;
                    break;
                case Thumb t:
                    t.MouseDoubleClick -= ThumbOnDoubleClicked;
                    t.MouseRightButtonDown -= ThumbOnRemoved;
                    t.DragCompleted -= ThumbOnDragged;
                    if (isComponentNameAvailable)
                    {
                        t.MouseDoubleClick += ThumbOnDoubleClicked;
                        t.MouseRightButtonDown += ThumbOnRemoved;
                        t.DragCompleted += ThumbOnDragged;
                    }
                    break;
                case ToggleButton t:
                    t.GotMouseCapture -= ToggleButtonOnClicked;
                    if (isComponentNameAvailable)
                        t.GotMouseCapture += ToggleButtonOnClicked;
                    break;
                case TreeViewItem t:
                    t.Selected -= TreeViewItemOnSelected;
                    if (isComponentNameAvailable)
                        t.Selected += TreeViewItemOnSelected;
                    break;
                // Unrecognised types are left untouched and no handler is attached.
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reports the button that closed a message dialog, using the MessageBoxResult name as the
        /// element name. For example, Yes with parent Settings gives name Yes, source "in Settings
        /// message dialog", type Button and action Clicked.
        /// </summary>
        public void SendViewServiceResultTelemetry(MessageBoxResult result, string parentName)
            => InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(result.ToString(), "in " + parentName + " message dialog", "Button", UIElementAction.Clicked));
        /// <summary>
        /// Reports cancelling a progress dialog the same way, with the fixed name Cancel.
        /// </summary>
        public void SendProgressServiceCancellationTelemetry(string parentName)
            => InteractionTriggered?.Invoke(this, new UserInteractionEventArgs("Cancel", "in " + parentName + " progress dialog", "Button", UIElementAction.Clicked));
        /// <summary>
        /// The action is Handled when triggered is true and NotHandled otherwise. The type label
        /// appends Hotkey to inputType, so Keyboard becomes "Keyboard Hotkey".
        /// </summary>
        public void SendHotkeyTelemetry(string name, bool triggered, string tabName, string inputType)
            => InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(name, "in " + tabName, inputType + " Hotkey", triggered ? UIElementAction.Handled : UIElementAction.NotHandled));
        /// <summary>
        /// Wraps a command so that executing it through the returned RelayCommand can be reported.
        /// Both delegates read d.CommandParameter at call time, so a parameter changed after
        /// wrapping is still the one passed to command.
        /// </summary>
        public ICommand MakeCommand(ICommandSource d, ICommand command)
        {
            var dp = d as DependencyObject;
            // A source that is not a DependencyObject has no attached telemetry name to read, so
            // it gets a pass-through wrapper that reports nothing.
            if (dp == null)
                return new RelayCommand(() => command.Execute(d.CommandParameter), () => command.CanExecute(d.CommandParameter));

            // The Invoked report is raised before command.Execute, so it is sent even if Execute
            // then throws. Unlike the event handlers, this path does not check IsLoaded.
            return new RelayCommand(() =>
            {
                InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp), dp.GetType().Name, UIElementAction.Invoked));
                command.Execute(d.CommandParameter);
            }, () => command.CanExecute(d.CommandParameter));
        }

        /// <summary>
        /// Static because it raises nothing. On each mouse press over an enabled overlay, it tags
        /// the overlay's parts so that their own handlers report them with meaningful names. It
        /// runs on every press and re-sets the same values each time.
        /// </summary>
        private static void PolygonOverlayControlOnEnableTelemetry(object sender, MouseButtonEventArgs e)
        {
            if (!IsLoadedExtension(sender as DependencyObject))
                return;

            var polygonOverlayControl = sender as PolygonOverlayControl;
            if (polygonOverlayControl == null)
                return;

            // Every Thumb returned by GetChildren is named Edge and given the overlay as its
            // telemetry parent; ThumbOnRemoved relies on that parent to accept right-clicks as
            // removals.
            polygonOverlayControl.GetChildren<Thumb>().ToList().ForEach(p =>
            {
                UserInteractionTelemetry.SetTelemetryName(p, "Edge");
                UserInteractionTelemetry.SetTelemetryParent(p, polygonOverlayControl);
            });
            // The two polygons are found by their element names. The edge polygon gets Edge, which
            // GetPolygonAction maps to AddedNodeIn, and the area polygon gets Area, which maps to
            // Dragged.
            UserInteractionTelemetry.SetTelemetryName(polygonOverlayControl.GetChildren<Polygon>().FirstOrDefault(p => p.Name == "polygonTouchableEdge"), "Edge");
            UserInteractionTelemetry.SetTelemetryName(polygonOverlayControl.GetChildren<Polygon>().FirstOrDefault(p => p.Name == "polygonArea"), "Area");
        }

        /// <summary>
        /// A calendar day counts as selected as soon as it receives focus.
        /// </summary>
        private void CalendarDayButtonOnFocused(object sender, RoutedEventArgs e)
        {
            var dp = sender as DependencyObject;
            if (!IsLoadedExtension(dp))
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.Selected));
        }
        private void ButtonOnClicked(object sender, MouseEventArgs e)
        {
            var dp = sender as DependencyObject;
            if (!IsLoadedExtension(dp))
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.Clicked));
        }
        private void CanvasOnClicked(object sender, MouseButtonEventArgs e)
        {
            var dp = sender as DependencyObject;
            if (!IsLoadedExtension(dp))
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.Clicked));
        }
        private void ComboBoxOnOpened(object sender, EventArgs e)
        {
            var dp = sender as DependencyObject;
            if (!IsLoadedExtension(dp))
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.Opened));
        }
        /// <summary>
        /// SelectionChanged also fires for selections made while the drop-down is closed, such as
        /// by keyboard or from code.
        /// </summary>
        private void ComboBoxOnSelectedItemIn(object sender, SelectionChangedEventArgs e)
        {
            var dp = sender as ComboBox;
            if (!IsLoadedExtension(dp))
                return;
            // The IsDropDownOpen check keeps only picks made from the open list.
            if (dp != null && !dp.IsDropDownOpen)
                return;

            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.SelectedItemIn));
        }
        private void ContextMenuOnOpened(object sender, RoutedEventArgs e)
        {
            var dp = sender as DependencyObject;
            if (!IsLoadedExtension(dp))
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.Opened));
        }
        private void ExpanderOnCollapsed(object sender, RoutedEventArgs e)
        {
            var dp = sender as Expander;
            if (!IsLoadedExtension(dp))
                return;
            // Expanded and Collapsed also fire when IsExpanded is changed from code or a binding.
            // Requiring the mouse to be over the expander limits reports to changes made while the
            // pointer is on it.
            if (dp != null && !dp.IsMouseOver)
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.Collapsed));
        }
        private void ExpanderOnExpanded(object sender, RoutedEventArgs e)
        {
            var dp = sender as Expander;
            if (!IsLoadedExtension(dp))
                return;
            // Same mouse-over filter as ExpanderOnCollapsed.
            if (dp != null && !dp.IsMouseOver)
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.Expanded));
        }
        /// <summary>
        /// Hyperlink is a FrameworkContentElement, which is why IsLoadedExtension accepts that type
        /// as well as FrameworkElement.
        /// </summary>
        private void HyperlinkOnClicked(object sender, MouseButtonEventArgs e)
        {
            var dp = sender as DependencyObject;
            if (!IsLoadedExtension(dp))
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.Clicked));
        }
        private void ListBoxItemOnDoubleClicked(object sender, MouseButtonEventArgs e)
        {
            var dp = sender as DependencyObject;
            if (!IsLoadedExtension(dp))
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.DoubleClicked));
        }
        private void ListBoxOnDragged(object sender, DragEventArgs e)
        {
            // A drop gives this handler no direct reference to the moved item, so the first
            // selected ListBoxItem among the list's children is taken as the dragged item. If none
            // is selected the value is null, IsLoadedExtension rejects it, and nothing is
            // reported.
            var draggedListBoxItem = sender is ListBox c ? c.GetChildren<ListBoxItem>().FirstOrDefault(item => item.IsSelected) : null;
            if (!IsLoadedExtension(draggedListBoxItem))
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(draggedListBoxItem), TelemetryParentHelper.GetSourceName(draggedListBoxItem)
                                                                            , draggedListBoxItem?.GetType().Name, UIElementAction.Dragged));
        }
        private void ListBoxOnKeyUp(object sender, KeyEventArgs e)
        {
            // Only releases of the Up and Down arrows count as keyboard selection changes. The
            // item is the key event's original source, which ListBoxSelection then requires to be
            // focused.
            if (e.Key != Key.Up && e.Key != Key.Down)
                return;
            ListBoxSelection(sender as ListBox, e.OriginalSource as ListBoxItem);
        }
        private void ListBoxOnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var originalSource = e.OriginalSource as DependencyObject;
            // A click can land on any visual inside an item, so FindParent walks up from the
            // original source to the enclosing ListBoxItem; ListBoxSelection ignores a null item.
            ListBoxSelection(sender as ListBox, DataBindingHelper.FindParent<ListBoxItem>(originalSource));
        }
        private void ListBoxItemOnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var dp = sender as DependencyObject;
            if (!IsLoadedExtension(dp))
                return;
            // Items report their own press only when IgnoreMultipleConcurrentSelects is true. This
            // is the opposite of the list-level check in ListBoxSelection, which stays silent when
            // that flag is true on the list.
            if (dp != null && !UserInteractionTelemetry.GetIgnoreMultipleConcurrentSelects(dp))
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.Selected));
        }
        private void MenuItemOnClicked(object sender, RoutedEventArgs e)
        {
            var dp = sender as DependencyObject;
            if (!IsLoadedExtension(dp))
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.Clicked));
        }
        private void PasswordBoxOnSelected(object sender, RoutedEventArgs e)
        {
            var dp = sender as DependencyObject;
            if (!IsLoadedExtension(dp))
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.Selected));
        }
        /// <summary>
        /// Reports a press on an overlay polygon; the action depends on the telemetry name the
        /// overlay assigned.
        /// </summary>
        private void PolygonOnAction(object sender, MouseButtonEventArgs e)
        {
            var dp = sender as DependencyObject;
            if (!IsLoadedExtension(dp))
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, GetPolygonAction(sender as Polygon)));
        }
        /// <summary>
        /// Any name other than Edge, including Area or no name at all, gives Dragged.
        /// </summary>
        private static UIElementAction GetPolygonAction(Polygon polygon)
        {
            return UserInteractionTelemetry.GetTelemetryName(polygon) == "Edge" ? UIElementAction.AddedNodeIn : UIElementAction.Dragged;
        }
        private void PopupOnOpened(object sender, EventArgs e)
        {
            var dp = sender as DependencyObject;
            if (!IsLoadedExtension(dp))
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.Opened));
        }
        private void RadioButtonOnSelected(object sender, MouseEventArgs e)
        {
            var dp = sender as RadioButton;
            if (!IsLoadedExtension(dp))
                return;
            // ButtonBase captures the mouse before any toggling happens, so an already checked
            // radio button is skipped, since a press on it selects nothing new. A null IsChecked
            // counts as unchecked and is reported.
            if (dp != null && (dp.IsChecked ?? false))
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.Selected));
        }
        private void RepeatButtonOnClicked(object sender, RoutedEventArgs e)
        {
            var dp = sender as DependencyObject;
            if (!IsLoadedExtension(dp))
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.Clicked));
        }
        private void SliderOnDragged(object sender, MouseButtonEventArgs e)
        {
            var dp = sender as DependencyObject;
            if (!IsLoadedExtension(dp))
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.Dragged));
        }
        private void SliderOnClicked(object sender, MouseButtonEventArgs e)
        {
            var dp = sender as DependencyObject;
            if (!IsLoadedExtension(dp))
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.Clicked));
        }
        private void TabItemOnClicked(object sender, MouseButtonEventArgs e)
        {
            var tabItem = sender as TabItem;
            if (!IsLoadedExtension(tabItem))
                return;
            // PreviewMouseLeftButtonDown runs before the tab control changes its selection, so
            // IsSelected still reflects the old state. Pressing the tab that is already open
            // therefore reports nothing.
            if (tabItem != null && tabItem.IsSelected)
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(tabItem), TelemetryParentHelper.GetSourceName(tabItem)
                                                                            , tabItem?.GetType().Name, UIElementAction.Clicked));
        }
        private void TextBoxOnSelected(object sender, RoutedEventArgs e)
        {
            var dp = sender as TextBox;
            if (!IsLoadedExtension(dp))
                return;
            // GotFocus is a bubbling routed event and also reflects logical focus, so the report
            // is limited to the moment the TextBox itself has keyboard focus.
            if (dp != null && !dp.IsKeyboardFocused)
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.Selected));
        }
        private void ThumbOnDoubleClicked(object sender, MouseButtonEventArgs e)
        {
            var dp = sender as DependencyObject;
            if (!IsLoadedExtension(dp))
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.DoubleClicked));
        }
        private void ThumbOnRemoved(object sender, MouseButtonEventArgs e)
        {
            var dp = sender as Thumb;
            if (!IsLoadedExtension(dp))
                return;
            // Right-clicks count as removals only for thumbs whose telemetry parent is a
            // PolygonOverlayControl, which PolygonOverlayControlOnEnableTelemetry assigns; other
            // thumbs stay silent.
            if (dp != null && !(UserInteractionTelemetry.GetTelemetryParent(dp) is PolygonOverlayControl))
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.Removed));
        }
        /// <summary>
        /// DragCompleted fires once at the end of a drag, so one drag gives one report regardless
        /// of how far the thumb moved.
        /// </summary>
        private void ThumbOnDragged(object sender, DragCompletedEventArgs e)
        {
            var dp = sender as DependencyObject;
            if (!IsLoadedExtension(dp))
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, UIElementAction.Dragged));
        }
        private void ToggleButtonOnClicked(object sender, MouseEventArgs e)
        {
            var dp = sender as ToggleButton;
            if (!IsLoadedExtension(dp)) 
                return;
            // ButtonBase focuses itself on press only when it is focusable, so a non-focusable
            // ToggleButton is never reported here.
            if (dp != null && dp?.IsFocused != true)
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(dp), TelemetryParentHelper.GetSourceName(dp)
                                                                            , dp?.GetType().Name, GetToggleButtonValue(dp)));
        }
        /// <summary>
        /// Maps the state at capture time: false reports Checked, while true, null (indeterminate)
        /// or a null button reports Unchecked.
        /// </summary>
        private static UIElementAction GetToggleButtonValue(ToggleButton t)
        {
            return t?.IsChecked == false ? UIElementAction.Checked : UIElementAction.Unchecked;
        }
        private void TreeViewItemOnSelected(object sender, RoutedEventArgs e)
        {
            var treeViewItem = sender as TreeViewItem;
            if (!IsLoadedExtension(treeViewItem))
                return;
            // Selected bubbles through ancestor TreeViewItems, each of which may carry this
            // handler. The IsFocused check keeps the report to the item that took focus, so one
            // selection gives one report.
            if (treeViewItem != null && !treeViewItem.IsFocused)
                return;
            InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(treeViewItem), TelemetryParentHelper.GetSourceName(treeViewItem)
                                                                            , treeViewItem?.GetType().Name, UIElementAction.Selected));
        }
        /// <summary>
        /// Shared by the key-up and mouse-up handlers. By that point the list box has normally
        /// applied the selection from the preceding press, and SelectedItems is read as it stands
        /// then.
        /// </summary>
        private void ListBoxSelection(ListBox listBox, ListBoxItem clickedItem)
        {
            if (listBox == null || clickedItem == null || !listBox.IsVisible || !clickedItem.IsFocused || UserInteractionTelemetry.GetIgnoreMultipleConcurrentSelects(listBox))
                return;
            var value = GetListBoxValue(listBox);
            // The selection count picks the report. Zero gives DeselectedAllItemsIn under the
            // list's name, one gives Selected, and two or more give SelectedItemsIn under the
            // list's name. The value from GetListBoxValue is attached in all three cases.
            switch (listBox.SelectedItems.Cast<object>().ToList().Count)
            {
                case 0:
                    InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(listBox), TelemetryParentHelper.GetSourceName(listBox)
                                                                                    , listBox?.GetType().Name, UIElementAction.DeselectedAllItemsIn, value));
                    break;
                // Only this case uses the clicked item's name; the source and type still come from
                // the list.
                case 1:
                    InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(clickedItem), TelemetryParentHelper.GetSourceName(listBox)
                                                                                    , listBox?.GetType().Name, UIElementAction.Selected, value));
                    break;
                default:
                    InteractionTriggered?.Invoke(this, new UserInteractionEventArgs(UserInteractionTelemetry.GetTelemetryName(listBox), TelemetryParentHelper.GetSourceName(listBox)
                                                                                    , listBox?.GetType().Name, UIElementAction.SelectedItemsIn, value));
                    break;
            }
        }
        /// <summary>
        /// Builds a summary of a multi-select list. For example, a list in Multiple mode with two
        /// selected items whose telemetry values are A and B yields the pairs count: 2 and
        /// selected: A, B, wrapped in braces. Items without a telemetry value are left out of
        /// selected; if none have one, that pair is blank and dropped, leaving only the count.
        /// </summary>
        private static string GetListBoxValue(ListBox listBox)
        {
            // Single mode gets no summary, since the one selected item is already named in the
            // Selected report.
            if (listBox.SelectionMode == SelectionMode.Single)
                return null;

            var count = listBox.SelectedItems.Count;

            // Only the ListBoxItem children that GetChildren returns are examined, so count, which
            // comes from SelectedItems, can differ from the number of values listed.
            var selectedItems = listBox.GetChildren<ListBoxItem>().Where(item => item.IsSelected).Select(item => UserInteractionTelemetry.GetTelemetryValue(item)).Where(item => item != null).ToArray();

            var dictionary = new Dictionary<string, string>
            {
                { "count", listBox.SelectionMode == SelectionMode.Single ? null : $"{count}" },
                { "selected", string.Join(", ", selectedItems) },
            };

            // Pairs whose value is null, empty or whitespace are left out before joining.
            var result = string.Join(", ", dictionary.Where(pair => !string.IsNullOrWhiteSpace(pair.Value)).Select(pair => pair.Key + ": " + pair.Value));

            return string.IsNullOrWhiteSpace(result) ? null : "{ " + result + " }";
        }
        /// <summary>
        /// Every handler uses this as its first gate. A null sender, an element not yet loaded or
        /// already unloaded, or any other type gives false. An InputBinding passes with no load
        /// check because it has no IsLoaded state.
        /// </summary>
        private static bool IsLoadedExtension(DependencyObject t)
        {
            return t is FrameworkElement { IsLoaded: true }
                   || t is FrameworkContentElement { IsLoaded: true }
                   || t is InputBinding;
        }
        #endregion
    }
}
