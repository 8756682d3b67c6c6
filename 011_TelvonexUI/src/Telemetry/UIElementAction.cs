/*
 * Actions recorded for UI elements; values run from 0 in declaration order, AddedNodeIn 0 through
 * NotHandled 17, so reordering changes them.
 */
namespace Telvonex.UI.Telemetry;
public enum UIElementAction
{
    AddedNodeIn,
    Clicked,
    Collapsed,
    DoubleClicked,
    Dragged,
    Expanded,
    Opened,
    Removed,
    Selected,
    SelectedItemIn,
    DeselectedAllItemsIn,
    SelectedItemsIn,
    Invoked,
    TriedInvoking,
    Unchecked,
    Checked,
    Handled,
    NotHandled
}
