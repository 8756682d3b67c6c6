using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace Telvonex.UI.Modules.DragAndDrop
{
  /// <summary>
  /// Base class for IDragSourceAdvisors that provides default implementations and simplifies the creation of new IDragSourceAdvisors.
  /// Inherit from this class and create your own class tailored to your particular situation.
  /// </summary>
  [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
  public abstract class DragSourceAdvisorBase : IDragSourceAdvisor
  {
    /// <summary>
    /// Gets or sets the string to use for the data object name when dragging an item.
    /// This exists to make sure the same data namespace is used by both the advisors for the drop and the drop.
    /// </summary>
    public string DataObjectName { get; set; }

    /// <summary>
    /// Gets or sets the the UIElement to map a dragged object to.
    /// This is the UIElement that will provide visual feedback whenever it's being dragged, since that, in turn, will provide the mouse cursor associated with mouse dragging.
    /// </summary>
    public UIElement SourceUI { get; set; }

    /// <summary>
    /// Gets the drag-effects supported by the drag source, typically <see cref="DragDropEffects.Move"/>.<br/>
    /// Overriding methods shold return another value for the enumeration in case the item being dragged supports other drag-effects.
    /// </summary>
    public abstract DragDropEffects SupportedEffects { get; }

    /// <summary>
    /// Gets the data object that provides for which data wants to be dragged.
    /// </summary>
    /// <param name="draggedElement">The actual UIElement being dragged.</param>
    /// <returns>The data-object that holds the draggable data.</returns>
    /// <exception cref="InvalidOperationException">Thrown if the data object name has not been set.</exception>
    public DataObject GetDataObject(UIElement draggedElement)
    {
      // The name is used as the data format. It must equal the drop advisor's DataObjectName, or
      // the target finds no data and rejects the drop.
      if (DataObjectName == null)
      {
        throw new InvalidOperationException("DataObjectName must be set");
      }

      // Whatever InternalGetDataObject returns is stored under DataObjectName as its only format.
      return new DataObject(DataObjectName, InternalGetDataObject(draggedElement));
    }

    /// <summary>
    /// Finalizes the dragging.<br/>
    /// For instance: asks for confirmation of a file move, then perform it and correctly update any control referencing the item(s).
    /// </summary>
    /// <param name="draggedElement">The actual UIElement being dragged.</param>
    /// <param name="finalEffects"></param>
    public abstract void FinishDrag(UIElement draggedElement, DragDropEffects finalEffects);

    /// <summary>
    /// Gets a value indicating whether an item can be dragged.
    /// Overriding methods gets called when the mouse is clicked button-down; its return value determines whether the clicked-position on the <see cref="DragSource"/>
    /// is draggable or not.
    /// </summary>
    /// <param name="draggedElement">The actual UIElement being dragged.</param>
    /// <returns>true if the element is draggable; false otherwise.</returns>
    public abstract bool IsDraggable(UIElement draggedElement);

    /// <summary>
    /// Gets the top element that will be the actual one dragged.
    /// </summary>
    /// <returns></returns>
    public virtual UIElement GetTopContainer()
    {
      // By default the dragged container is SourceUI, which is null until it is set.
      return SourceUI;
    }

    /// <summary>
    /// The overridable method that performs the actual <see cref="GetDataObject"/> functionality
    /// </summary>
    /// <param name="draggedElement">The actual UIElement being dragged</param>
    /// <returns>The data-object that holds the draggable data.</returns>
    protected abstract object InternalGetDataObject(UIElement draggedElement);
  }
}
