/*
 * Static helpers walk the WPF visual tree with VisualTreeHelper. The downward searches find one
 * descendant by type, name or data context, or collect all descendants of an exact type. The
 * upward searches find an ancestor by type or by data context. Downward searches are depth-first,
 * searching each child's whole subtree before the next sibling, and several call ApplyTemplate
 * first so that template-generated children are present.
 */
using System.Windows.Documents;
using Telvonex.Core.Logging;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Telvonex.UI.Telemetry.Private;

internal static class DataBindingHelper
{
    /// <summary>
    /// Returns the first descendant assignable to T, never the container itself, and returns null
    /// for a null container or when nothing matches.
    /// </summary>
    public static T? FindVisualChild<T>(DependencyObject? container) where T : class
    {
        if (container is null)
            return null;

        for (var i = 0; i < VisualTreeHelper.GetChildrenCount(container); i++)
        {
            var child = VisualTreeHelper.GetChild(container, i);
            if (child is T childOfT)
                return childOfT;

            var grandChild = FindVisualChild<T>(child);
            if (grandChild is not null)
                return grandChild;
        }
        return null;
    }

    /// <summary>
    /// Unlike the other overload, the container itself can match: it must be a T whose DataContext
    /// is the same reference as dataContext, because == on object compares references.
    /// </summary>
    public static T? FindVisualChild<T>(FrameworkElement? container, object dataContext) where T : class
    {
        if (container is null)
            return null;

        if (container is T foundTypedContainer
            && container.DataContext == dataContext)
            return foundTypedContainer;

        for (var i = 0; i < VisualTreeHelper.GetChildrenCount(container); i++)
        {
            if (VisualTreeHelper.GetChild(container, i) is not FrameworkElement element)
                continue;

            var child = FindVisualChild<T>(element, dataContext);
            if (child != null)
                return child;
        }

        return null;
    }

    /// <summary>
    /// Appends to list each descendant whose runtime type equals typeToFind exactly, so subclasses
    /// do not match; with includeFoundTypesChildren false, the subtree below a match is not
    /// searched.
    /// </summary>
    public static void FindAllChildrenOfType(DependencyObject? parentNode, IList<DependencyObject> list, Type typeToFind, bool includeFoundTypesChildren)
    {
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parentNode); i++)
        {
            var child = VisualTreeHelper.GetChild(parentNode, i);
            (child as FrameworkElement)?.ApplyTemplate();
            if (child.GetType() == typeToFind)
            {
                list.Add(child);
                if (includeFoundTypesChildren)
                    FindAllChildrenOfType(child, list, typeToFind, includeFoundTypesChildren);
            }
            else
            {
                FindAllChildrenOfType(child, list, typeToFind, includeFoundTypesChildren);
            }
        }
    }

    /// <summary>
    /// With no childName, the first T found is returned. Otherwise only a FrameworkElement of type
    /// T with that Name matches, and a T with another name is skipped without searching beneath it.
    /// </summary>
    public static T? FindChild<T>(DependencyObject? parent, string? childName = null) where T : DependencyObject
    {
        if (parent is null)
            return null;
        if (parent is FrameworkElement parentElement)
            parentElement.ApplyTemplate();

        T? foundChild = null;

        var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
        for (var i = 0; i < childrenCount; i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i);
            if (child is not T childType)
            {
                foundChild = FindChild<T>(child, childName);
                if (foundChild is not null)
                    break;
                continue;
            }
            if (!string.IsNullOrEmpty(childName))
            {
                if (child is not FrameworkElement element || element.Name != childName)
                    continue;

                foundChild = childType;
                break;
            }

            foundChild = childType;
            break;
        }

        return foundChild;
    }

    /// <summary>
    /// Returns the first DataContext of type T found on a descendant FrameworkElement. Because
    /// DataContext is inherited, an immediate child may yield the parent's own context.
    /// </summary>
    public static T? FindDataContextChild<T>(DependencyObject? parent) where T : class
    {
        if (parent is null)
            return null;
        (parent as FrameworkElement)?.ApplyTemplate();

        var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
        for (var i = 0; i < childrenCount; i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i) as FrameworkElement;
            var foundChild = child?.DataContext as T;
            
            if (foundChild is null)
            {
                foundChild = FindDataContextChild<T>(child);
                if (foundChild is not null)
                    return foundChild;
            }
            else
            {
                return foundChild;
            }
        }
        return null;
    }

    /// <summary>
    /// The search starts at the parent, so the child's own DataContext is never returned;
    /// non-Visual input yields null instead of reaching VisualTreeHelper.GetParent, which rejects
    /// non-visuals.
    /// </summary>
    public static T? FindDataContextParent<T>(DependencyObject child) where T : class
    {
        if (child is not Visual)
            return null;

        var parentObject = VisualTreeHelper.GetParent(child);
        if (parentObject is null)
            return null;

        if (parentObject is FrameworkElement element && element.DataContext is T dataContext)
            return dataContext;

        return FindDataContextParent<T>(parentObject);
    }

    /// <summary>
    /// Hyperlink is a content element rather than a Visual, so it is rejected up front. Any
    /// InvalidOperationException from GetParent is logged as a warning and treated as having no
    /// parent, which ends the climb.
    /// </summary>
    public static T? FindParent<T>(DependencyObject? child) where T : DependencyObject
    {
        if (child is null || child is Hyperlink)
            return null;

        DependencyObject? parentObject = null;
        try
        {
            parentObject = VisualTreeHelper.GetParent(child);
        }
        catch (InvalidOperationException exception)
        {
            $"Failed to get parent of the element {child}. {exception}".Warn();
        }

        if (parentObject is null)
            return null;

        if (parentObject is T parent)
            return parent;

        return FindParent<T>(parentObject);
    }
}
