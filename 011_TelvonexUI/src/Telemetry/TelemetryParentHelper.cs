using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Telvonex.UI.Telemetry
{
    /// <summary>
    /// Builds a text description of where an element sits by walking up its parents and naming each
    /// one that has a telemetry name.
    /// </summary>
    public static class TelemetryParentHelper
    {
        #region Private Properties
        // Parent types whose type name is appended to the parent's telemetry name
        private static List<System.Type> explicitTypes = new List<System.Type>();

        // Types that we should ignore if they're the first parent element
        private static List<System.Type> ignoredParentTypes = new List<System.Type>();
        #endregion

        #region Public Method
        /// <summary>
        /// Adds to a static list that lives for the whole process; duplicates are kept and nothing
        /// removes entries.
        /// </summary>
        public static void AddExplicitTypes(System.Type[] typeList)
        {
            explicitTypes.AddRange(typeList);
        }

        /// <summary>
        /// Static and append-only like the explicit type list; any element of these types is left
        /// out of the source name.
        /// </summary>
        public static void AddIgnoredParentTypes(System.Type[] typeList)
        {
            ignoredParentTypes.AddRange(typeList);
        }

        /// <summary>
        /// Returns an empty string when no named parent is found; otherwise each parent adds " in
        /// Name", nearest first, e.g. " in Grid in MainWindow".
        /// </summary>
        public static string GetSourceName(DependencyObject element)
        {
            string sourceName = "";
            // Iterate over any parents we have until no telemetry parents are left
            foreach (DependencyObject parent in element.FindParentsWithTelemetryName())
            {
                // A null parent yields "Unknown", so a walk that runs off the tree without meeting
                // a stop condition ends with " in Unknown".
                sourceName += " in " + parent.GetParentTelemetryName();
            }

            return sourceName;
        }

        private static string GetExplicitType(this DependencyObject element)
        {
            // Instance check matches subclasses too, so listing a base type tags every derived
            // control.
            if (!explicitTypes.Any(type => type.IsInstanceOfType(element)))
            {
                return "";
            }

            // Leading space separates the appended type name from the telemetry name, e.g. "Save
            // Button".
            return " " + element.GetType().Name;
        }

        private static string GetParentTelemetryName(this DependencyObject parent)
        {
            if (parent == null)
            {
                return "Unknown";
            }

            return UserInteractionTelemetry.GetTelemetryName(parent) + parent.GetExplicitType();
        }

        /// <summary>
        /// Order of preference decides which branch the walk follows: an explicit telemetry parent
        /// always wins over either tree.
        /// </summary>
        private static DependencyObject FindParent(this DependencyObject child)
        {
            // Get the element's triggering parent - is unlikely that we have one of these but check anyway
            if (child == null)
            {
                return null;
            }

            DependencyObject telemetryParent = UserInteractionTelemetry.GetTelemetryParent(child);
            // Get the element's visual tree parent
            DependencyObject visualTreeParent = child is Visual ? VisualTreeHelper.GetParent(child) : null;
            // Get the element's logical parent
            DependencyObject logicalParent = LogicalTreeHelper.GetParent(child);

            // Pop Ups tend to break out of the VisualTree element, so need to address specifically
            if (child is ContextMenu contextMenu)
            {
                // A context menu sits in its own popup tree, so the placement target links it back
                // to the control that opened it.
                return telemetryParent ?? contextMenu.PlacementTarget;
            }
            // A menu item needs special care too and must check the logical parent - trying just the visual parents will cause the search to not progress up the menu structure
            if (child is MenuItem)
            {
                // Logical parent comes before the visual one here so the walk climbs the menu
                // hierarchy.
                return telemetryParent ?? logicalParent ?? visualTreeParent;
            }

            // First check the telemetry parent, followed by the parent whose type we believe we should always get first
            return telemetryParent ?? visualTreeParent ?? logicalParent;
        }

        /// <summary>
        /// Lazily yields named parents from nearest outward; the caller drives it, and it stops at
        /// a Window, a parent marked as blocker, or no parent.
        /// </summary>
        private static IEnumerable<DependencyObject> FindParentsWithTelemetryName(this DependencyObject child)
        {
            while (true)
            {
                // Find the parent here and return it, or null when there is none
                var parent = child?.FindParent();
                // A null parent is still yielded once so the caller can record that the walk ended
                // without a known root.
                if (parent == null || !ignoredParentTypes.Any(type => type.IsInstanceOfType(parent)) && UserInteractionTelemetry.HasTelemetryName(parent))
                {
                    yield return parent;
                }

                // When parent is null, stop
                if (parent == null || parent is Window || UserInteractionTelemetry.GetTelemetryParentBlocker(parent))
                {
                    yield break;
                }
                // The walk continues from the parent even when it was skipped as ignored or
                // unnamed.
                child = parent;
            }
        }
        #endregion
    }
}
