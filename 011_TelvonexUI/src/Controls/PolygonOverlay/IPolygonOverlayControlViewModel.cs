using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Telvonex.UI.Mvvm;


namespace Telvonex.UI.Controls.PolygonOverlay
{
  #region Usings

  #endregion


  /// <summary>
  /// Defines a viewmodel for the <see cref="PolygonOverlayControl"/>
  /// </summary>
  public interface IPolygonOverlayControlViewModel : IViewModelBase, INotifyPropertyChanged
  {
    /// <summary>
    /// Occurs when the polygon has changed.
    /// </summary>
    event EventHandler PolygonChanged;


    /// <summary>
    /// Occurs when the minimum limit for the updateable point is reached.
    /// </summary>
    event EventHandler ReachedMinPointLimit;


    /// <summary>
    /// Occurs when the maximum limit for the updateable point is reached.
    /// </summary>
    event EventHandler ReachedMaxPointLimit;


    /// <summary>
    /// Gets the command for removing the selected point.
    /// </summary>
    /// <value>
    /// The command for removing the selected point.
    /// </value>
    IRelayCommand RemoveSelectedPointCommand { get; }


    /// <summary>
    /// Gets the collection of polygon points
    /// </summary>
    IReadOnlyList<Point> IncludePolygon { get; }


    /// <summary>
    /// Gets collection of collections of polygon points
    /// </summary>
    IReadOnlyList<IReadOnlyList<Point>> ExcludePolygons { get; }


    /// <summary>
    /// Gets or sets the width of the polygon control.
    /// </summary>
    /// <value>
    /// The width of the polygon control.
    /// </value>
    double Width { get; set; }


    /// <summary>
    /// Gets or sets the height of the polygon control.
    /// </summary>
    /// <value>
    /// The height of the polygon control.
    /// </value>
    double Height { get; set; }


    /// <summary>
    /// Gets or sets the number of excluded areas to support. -1 means no restrictions.
    /// </summary>
    /// <value>
    /// The number of excluded areas to support.
    /// </value>
    int NumberOfExcludedAreas { get; set; }


    /// <summary>
    /// Initializes the polygons.
    /// </summary>
    /// <param name="includePolygon">
    /// The include polygon.
    /// </param>
    /// <param name="excludePolygons">
    /// The exclude polygons.
    /// </param>
    void InitializePolygons(IEnumerable<Point> includePolygon, IEnumerable<IEnumerable<Point>> excludePolygons);


    /// <summary>
    /// Sets the state of the motion.
    /// </summary>
    /// <param name="isMotionTriggered">
    /// if set to <c>true</c> triggering motion is getting setuped.
    /// </param>
    void SetMotionState(bool isMotionTriggered);
  }
}
