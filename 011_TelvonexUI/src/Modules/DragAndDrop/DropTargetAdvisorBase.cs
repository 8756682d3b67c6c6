using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Shapes;

namespace Telvonex.UI.Modules.DragAndDrop
{
  /// <summary>
  /// Provides a base implementation of <see cref="IDropTargetAdvisor"/> and
  /// eliminates a lot of the work needed to create a new advisor.
  /// <seealso cref="IDropTargetAdvisor"/>
  /// </summary>
  [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
  public abstract class DropTargetAdvisorBase : IDropTargetAdvisor
  {
    /// <summary>
    /// Gets or sets the string to use for the data object name when dragging an item.
    /// This is to make sure the same data name is used by both the advisors for the drag and the drag.
    /// </summary>
    public string DataObjectName { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to set the visual feedback element's position so the mouse is over in
    /// the same place as the when the object was originally grabbed.
    /// </summary>
    public abstract bool ApplyMouseOffset { get; }

    /// <summary>
    /// Gets or sets the UIElement being advised.
    /// </summary>
    public UIElement TargetUI { get; set; }

    /// <summary>
    /// Validates the data-object for the type [or format] of drag-object expected.
    /// </summary>
    /// <param name="obj">The data object being dragged</param>
    /// <returns><c>true</c> if the data being dragged is valid for this class, <c>false</c> otherwise</returns>
    public bool IsValidDataObject(IDataObject obj)
    {
      // This throws whenever the name is unset, even for data that was never meant for this
      // target.
      if (DataObjectName == null)
      {
        throw new InvalidOperationException("DataObjectName must be set");
      }

      // Data not stored under this name is rejected before OnIsValidDataObject is consulted.
      if (!obj.GetDataPresent(DataObjectName))
      {
        return false;
      }

      // Only the payload stored under DataObjectName reaches the override, not the whole
      // IDataObject.
      return OnIsValidDataObject(obj.GetData(DataObjectName));
    }

    /// <summary>
    /// Perform the actual drop.
    /// </summary>
    /// <param name="obj">The data being dragged</param>
    /// <param name="dropPoint">The point at which we are dropping the piece of data.</param>
    public abstract void OnDropCompleted(IDataObject obj, Point dropPoint);

    /// <summary>
    /// Returns an element to use for drawing the visual feedback when dragging.
    /// If feedback should follow the mouse or be in normal controly, this can also be affected.
    /// </summary>
    /// <param name="obj">The data being dragged (should be used to customize the image).</param>
    /// <returns>An element to use for feedback or <c>null</c> if no feedback should be given.</returns>
    public virtual UIElement GetVisualFeedback(IDataObject obj)
    {
      // The default feedback is a Rectangle with no size or fill set. Return null from an override
      // for no feedback at all.
      return new Rectangle();
    }

    /// <summary>
    /// When overridden, returns the proper TopContainer for this drop
    /// advisor. By default, this returns the TargetUI property.
    /// </summary>
    /// <returns>The appropriate top container for your UI.</returns>
    public virtual UIElement GetTopContainer()
    {
      // Defaults to TargetUI, which is null until it is set.
      return TargetUI;
    }

    /// <summary>
    /// When overridden, determines the valid drop objects based on the
    /// underlying manager. By default, it allows all objects.
    /// </summary>
    /// <param name="data">The object being dragged.</param>
    /// <returns>A value indicating whether this is valid.</returns>
    protected virtual bool OnIsValidDataObject(object data)
    {
      // Accepts any payload once the format name has matched.
      return true;
    }
  }
}
