using System.Windows.Media;
using Telvonex.UI.ResourceCache;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.UI.Controls.HelpViewer.Private
{
    /// <summary>
    /// This class is responsible for caching all necesssary <see cref="ImageSource"/>s to display a Help window.
    /// </summary>    
    [SingleInstance]
    internal class HelpResourceCache : ResourceCacheBase, IHelpResourceCache
	{		
		/// <summary>
		/// Gets the help file icon resource.
		/// </summary>
		[Resource("pack://application:,,,/Telvonex.UI;Component/Resources/HelpIcon.ico")]
		public ImageSource HelpIcon
		{
			get
			{
				// The key must match the property name, which the base class is expected to pair
				// with the Resource attribute on this property.
				return GetResourceImage("HelpIcon");
			}
		}

		/// <summary>
		/// Gets the zoom in resource.
		/// </summary>
		[Resource("pack://application:,,,/Telvonex.UI;Component/Resources/ZoomInLarge.png")]
		public ImageSource ZoomInLarge
		{
			get
			{
				return GetResourceImage("ZoomInLarge");
			}
		}

        /// <summary>
        /// Gets the Warning icon resource.
        /// </summary>
        [Resource("pack://application:,,,/Telvonex.UI;Component/Resources/Warning.png")]
	    public ImageSource Warning
	    {
	        get
	        {
                return GetResourceImage("Warning");
	        }
	    }

        /// <summary>
        /// Gets the Error icon resource.
        /// </summary>
        [Resource("pack://application:,,,/Telvonex.UI;Component/Resources/Error.png")]
        public ImageSource Error
        {
            get
            {
                return GetResourceImage("Error");
            }
        }

        /// <summary>
        /// Gets the Print icon resource.
        /// </summary>
        [Resource("pack://application:,,,/Telvonex.UI;Component/Resources/Print.png")]
        public ImageSource Print
        {
            get
            {
                return GetResourceImage("Print");
            }
        }
	}
}
