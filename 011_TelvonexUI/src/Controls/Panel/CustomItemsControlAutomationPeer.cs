using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;


namespace Telvonex.UI.Controls.Panel
{
  #region Usings


  #endregion


  /// <summary>
  /// Provides automation platform peer support for the <see cref="CustomItemsControl"/> object.
  /// </summary>
  public class CustomItemsControlAutomationPeer : ItemsControlAutomationPeer
  {
    #region Fields

    /// <summary>
    /// Stores the class name.
    /// </summary>
    private readonly string classNameCore;

    #endregion


    /// <summary>
    /// Initializes a new instance of the <see cref="CustomItemsControlAutomationPeer"/> class.
    /// </summary>
    /// <param name="owner">
    /// The owner.
    /// </param>
    public CustomItemsControlAutomationPeer(CustomItemsControl owner)
      : base(owner)
    {
      // The class name is taken from the runtime type, so a subclass reports its own name rather
      // than the base control's.
      classNameCore = owner.GetType().Name;
    }


    #region Implementation

    /// <summary>
    /// This method is called by AutomationPeer.GetAutomationControlType.
    /// </summary>
    protected override AutomationControlType GetAutomationControlTypeCore()
    {
      return AutomationControlType.Group;
    }


    /// <summary>
    /// This method is called by <see cref="AutomationPeer.GetClassName"/>.
    /// </summary>
    protected override string GetClassNameCore()
    {
      return classNameCore;
    }


    /// <summary>
    /// Interacts with the UI automation framework to internally create and return an appropriate peer for a specified collection item of the owning <see cref="CustomItemsControl"/>.
    /// </summary>
    /// <param name="item">
    /// A specified item in the item collection of the owning <see cref="CustomItemsControl"/>. This parameter is not used in this implementation.
    /// </param>
    /// <returns>
    /// Returns null.
    /// </returns>
    protected override ItemAutomationPeer CreateItemAutomationPeer(object item)
    {
      // No item peers are made here; children come only from GetChildrenCore, which walks the
      // realized containers and the visual tree.
      return null;
    }


    /// <summary>
    /// Interacts with the UI automation framework to get a list of child automation peers corresponding to the children of the owner.
    /// </summary>
    /// <returns>
    /// A list of <see cref="AutomationPeer"/> child elements of the owner.
    /// </returns>
    protected override List<AutomationPeer> GetChildrenCore()
    {
      // We create our own logic instead of calling base, because ItemPresenter and ItemsPane are not exposed by WPF AutomationPeers.
      var children = new List<AutomationPeer>();
      // Starting from the owner means the owner's own items are visited first, through their
      // generated containers.
      children.AddRange(GetChildPeers(Owner));
      return children;
    }


    /// <summary>
    /// Internal helper that returns an automation peer that represents the specified visual, or creates an automation peer if one does not already exist.
    /// </summary>
    /// <param name="element">
    /// Element for which to return an automation peer.
    /// </param>
    private static List<AutomationPeer> GetChildPeers(UIElement element)
    {
      var children = new List<AutomationPeer>();
      var itemsControl = element as ItemsControl;

      // An items control is walked through its item containers; any other element is walked
      // through its visual children.
      if (itemsControl != null)
        ProcessItemsControlChildren(itemsControl, children);
      else
        ProcessVisualTreeChildren(element, children);

      return children;
    }


    private static void ProcessItemsControlChildren(ItemsControl itemsControl, List<AutomationPeer> children)
    {
      foreach (var item in itemsControl.Items)
      {
        // Only realized containers are reported; items whose containers are not generated, for
        // example under virtualization, are skipped.
        var container = itemsControl.ItemContainerGenerator.ContainerFromItem(item) as UIElement;
        if (container != null)
        {
          var peer = UIElementAutomationPeer.CreatePeerForElement(container);
          if (peer != null)
            children.Add(peer);
          else
            children.AddRange(GetChildPeers(container));
        }
      }
    }


    private static void ProcessVisualTreeChildren(UIElement element, List<AutomationPeer> children)
    {
      // The child count is read on every pass, so the loop follows the visual tree as it stands
      // during the walk.
      for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
      {
        var child = VisualTreeHelper.GetChild(element, i) as UIElement;
        if (child != null)
        {
          var peer = UIElementAutomationPeer.CreatePeerForElement(child);
          if (peer != null)
            children.Add(peer);
          else
            children.AddRange(GetChildPeers(child));
        }
      }
    }

    #endregion
  }
}
