using System.Windows;


namespace Telvonex.UI.Modules.DragAndDrop
{
  #region Usings


  #endregion


  /// <summary>
  /// Defines an advisor that is able to provide logic to handle the completion of Drag/Drop operations.
  /// </summary>
  public interface IDropTargetAdvisor
  {
    #region Events

    #endregion


    #region Properties

    /// <summary>
    /// Gets or sets the target user interface.
    /// </summary>
    /// <value>
    /// The target user interface.
    /// </value>
    UIElement TargetUI { get; set; }


    /// <summary>
    /// Gets a value indicating whether to apply mouse offset.
    /// </summary>
    /// <value>
    /// <c>true</c> if [apply mouse offset]; otherwise, <c>false</c>.
    /// </value>
    bool ApplyMouseOffset { get; }
    #endregion


    #region Methods

    /// <summary>
    /// Determines whether a particular IDataObject is valid for this IDropTarget.
    /// </summary>
    /// <param name="obj">
    /// The object in question.
    /// </param>
    /// <returns>
    /// A value indicating whether the data object is valid.
    /// </returns>
    bool IsValidDataObject(IDataObject obj);


    /// <summary>
    /// Called when a Drop has occurred.
    /// </summary>
    /// <param name="obj">
    /// The dropped object.
    /// </param>
    /// <param name="dropPoint">
    /// The point where the Drop occurred.
    /// </param>
    void OnDropCompleted(IDataObject obj, Point dropPoint);


    /// <summary>
    /// Returns an UIElement that represents the visual feedback during the specified object is draged over.
    /// </summary>
    /// <param name="obj">
    /// The obj.
    /// </param>
    /// <returns>
    /// An <see cref="UIElement"/> that represents the visual feedback.
    /// </returns>
    UIElement GetVisualFeedback(IDataObject obj);


    /// <summary>
    /// Gets the top container.
    /// </summary>
    /// <returns>The topmost container.</returns>
    UIElement GetTopContainer();
    #endregion
  }
}
