using System.Windows;


namespace Telvonex.UI.Modules.DragAndDrop
{
  #region Usings


  #endregion


  /// <summary>
  /// Defines an advisor that is capable of providing data for the drag and drop operation.
  /// </summary>
  public interface IDragSourceAdvisor
  {
    /// <summary>
    /// Gets or sets the source user interface.
    /// </summary>
    /// <value>
    /// The source user interface.
    /// </value>
    UIElement SourceUI { get; set; }


    /// <summary>
    /// Gets the supported effects.
    /// </summary>
    /// <value>
    /// The supported effects.
    /// </value>
    DragDropEffects SupportedEffects { get; }


    /// <summary>
    /// Gets the data object which contains the data from the specified dragged element.
    /// </summary>
    /// <param name="draggedElement">
    /// The dragged Element.
    /// </param>
    DataObject GetDataObject(UIElement draggedElement);


    /// <summary>
    /// Called when the drag action has finished.
    /// </summary>
    /// <param name="draggedElement">
    /// The dragged Element.
    /// </param>
    /// <param name="finalEffects">
    /// The final effects.
    /// </param>
    void FinishDrag(UIElement draggedElement, DragDropEffects finalEffects);


    /// <summary>
    /// Determines whether the specified dragged element is draggable.
    /// </summary>
    /// <param name="draggedElement">
    /// The dragged element.
    /// </param>
    /// <returns>
    /// A value indicating whether the specified dragged element is draggable.
    /// </returns>
    bool IsDraggable(UIElement draggedElement);


    /// <summary>
    /// Gets the top container.
    /// </summary>
    /// <returns>The topmost container.</returns>
    UIElement GetTopContainer();
  }
}
