/*
 * Lazily enumerates every visual descendant assignable to T, depth-first, yielding each matching
 * child before its own descendants.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Telvonex.UI.Telemetry.Private;

internal static class DependencyObjectExtension
{
    public static IEnumerable<T> GetChildren<T>(this DependencyObject dependencyObject) where T : DependencyObject
    {
        var count = VisualTreeHelper.GetChildrenCount(dependencyObject);
        for (var i = 0; i < count; i++)
        {
            var child = VisualTreeHelper.GetChild(dependencyObject, i);
            if (child is T childAssignedToT)
                yield return childAssignedToT;

            // Descent continues below matches, so nested T elements are yielded too.
            foreach (var childoOfChild in child.GetChildren<T>())
                yield return childoOfChild;
        }
    }
}
