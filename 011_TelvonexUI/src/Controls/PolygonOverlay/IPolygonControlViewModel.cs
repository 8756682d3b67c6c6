using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Telvonex.UI.Mvvm;


namespace Telvonex.UI.Controls.PolygonOverlay
{
  #region Usings

  #endregion


  /// <summary>
  /// Defines a view model for the <see cref="PolygonControl"/>
  /// </summary>
  public interface IPolygonControlViewModel : IViewModelBase, INotifyPropertyChanged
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
    /// Gets or sets the polygon.
    /// </summary>
    /// <value>
    /// The polygon.
    /// </value>
    PointCollection Polygon { get; set; }


    /// <summary>
    /// Gets or sets the polygon visibility.
    /// </summary>
    /// <value>
    /// The polygon visibility.
    /// </value>
    Visibility PolygonVisibility { get; set; }


    /// <summary>
    /// Gets or sets a value indicating whether a motion has been triggered.
    /// </summary>
    /// <value>
    /// <c>true</c> if motion has been triggered; otherwise, <c>false</c>.
    /// </value>
    bool IsMotionTriggered { get; set; }


    /// <summary>
    /// Gets the geometry of the polygon.
    /// </summary>
    Geometry Geometry { get; }


    /// <summary>
    /// Update the <see cref="Polygon"/> to scale with the <see cref="PolygonControl"/>
    /// </summary>
    /// <param name="widthScale">
    /// The width scale.
    /// </param>
    /// <param name="heightScale">
    /// The height scale.
    /// </param>
    void Scale(double widthScale, double heightScale);
  }
}
