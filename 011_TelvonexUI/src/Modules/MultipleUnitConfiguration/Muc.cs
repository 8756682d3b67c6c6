using Telvonex.Core.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Telvonex.UI.Modules.MultipleUnitConfiguration
{
  /// <summary>
  /// Multiple Unit Configuration.
  /// </summary>
  /// <typeparam name="T">The type of units/items to configure.</typeparam>
  public class Muc<T>
  {
    private readonly Action<string> propertyChanged;

    private readonly IEnumerable<T> items;

    private readonly Dictionary<string, ItemProperty> registeredItemProperties;

    public Muc(IEnumerable<T> items, Action<string> propertyChanged)
    {
      ArgumentNullException.ThrowIfNull(items, "items");

      if (!items.Any())
      {
        throw new ArgumentException("items cannot be empty.");
      }

      ArgumentNullException.ThrowIfNull(propertyChanged, "propertyChanged");

      // The items are snapshotted once. Register enumerates them several times, and Items writes
      // to this same array, so later changes to the caller's sequence are not seen.
      this.items = items.ToArray(); //No further items can be added to the list after this point!
      this.propertyChanged = propertyChanged;
      this.registeredItemProperties = new Dictionary<string, ItemProperty>();
    }

    /// <summary>
    /// The items that is configured by the MUC.
    /// This will update all items that has made changes to their properties.
    /// </summary>
    public IEnumerable<T> Items
    {
      // Reading Items has a side effect: every dirty value is written to all items. Dirty flags
      // are never cleared here, so each read writes them again.
      get
      {
        UpdateItems();
        return items;
      }
    }

    //Registers a new property to be managed by the MUC
    public void Register<TResult>(Expression<Func<T, TResult>> sourceExpression, bool isDirty, object valueDifferenceMarker)
    {
      // With no target expression, GetName returns null and TargetPropertyName falls back to the
      // source name.
      Register<TResult, object>(sourceExpression, null, isDirty, valueDifferenceMarker);
    }

    public void Register<TResult, TTargetProperty>(Expression<Func<T, TResult>> sourceExpression, Expression<Func<TTargetProperty>> targetExpression, bool isDirty, object valueDifferenceMarker)
    {
      // The default comparison is object.Equals, so reference types compare by their own Equals
      // override.
      Register(sourceExpression, targetExpression, (result1, result2) => Equals(result1, result2), isDirty, valueDifferenceMarker);
    }

    public void Register<TResult, TTargetProperty>(Expression<Func<T, TResult>> sourceExpression, Expression<Func<TTargetProperty>> targetExpression, Func<TResult, TResult, bool> equalityComparer, bool isDirty, object valueDifferenceMarker)
    {
      Func<T, TResult> func = sourceExpression.Compile();

      TResult firstValue = GetFirstNonNullItemValue(func);
      bool valuesDiffer = CalculateWhetherValuesDiffer(func, equalityComparer, firstValue);

      // When values differ, default(TResult) is stored and getters return the marker instead. For
      // example, items with 5, 5, 7 store 0 and show the marker, while 5, 5, 5 store 5.
      ItemProperty itemProperty = new ItemProperty(valuesDiffer ? default(TResult) : firstValue, isDirty, valuesDiffer, valueDifferenceMarker, GetName(sourceExpression), GetName(targetExpression));

      // Keyed by member name only, so registering the same property twice throws from
      // Dictionary.Add.
      registeredItemProperties.Add(itemProperty.SourcePropertyName, itemProperty);
    }

    /// <summary>
    /// Returns the property value.
    /// If the property has not yet been set,
    /// it will return the same default value
    /// that it was registered with.
    /// 
    /// If however, the associated items
    /// do not have the same value for the property
    /// it will return the set differenceMarker.
    /// </summary>
    /// <typeparam name="TResult">The type of the property.</typeparam>
    /// <param name="sourceExpression">An expression leading to the property.</param>
    /// <returns>The property value.</returns>
    public TResult Property<TResult>(Expression<Func<T, TResult>> sourceExpression)
    {
      ItemProperty itemProperty = GetValue(sourceExpression);

      // After a failed conversion, Value holds the raw input. It is returned as is so the user
      // sees what they typed.
      if (itemProperty.IsInvalid)
      {
        return (TResult)itemProperty.Value;
      }

      // Once a value has been set, IsValuesDiffering is false, so the new value is shown instead
      // of the marker.
      if (!itemProperty.IsValuesDiffering)
      {
        return (TResult)itemProperty.Value;
      }

      // The marker must be assignable to TResult, or this cast throws.
      return (TResult)itemProperty.ValueDifferenceMarker;
    }

    /// <summary>
    /// Returns the property value.
    /// If the property has not yet been set,
    /// it will return the same default value
    /// that it was registered with.
    /// 
    /// If however, the associated items
    /// do not have the same value for the property
    /// it will return the set differenceMarker.
    /// 
    /// The return value is the result of applying the provided converter to the property value.
    /// </summary>
    /// <typeparam name="TResult">The type of the property.</typeparam>
    /// <typeparam name="TConversion">The type to convert the property value to.</typeparam>
    /// <param name="sourceExpression">An expression leading to the property.</param>
    /// <param name="conversion">A conversion for converting the property value to some other type.</param>
    /// <returns>The property value converted to some other type.</returns>
    public TConversion Property<TResult, TConversion>(Expression<Func<T, TResult>> sourceExpression, Func<TResult, TConversion> conversion)
    {
      ItemProperty itemProperty = GetValue(sourceExpression);

      // The invalid raw input and the marker skip the conversion, so both must already be of type
      // TConversion.
      if (itemProperty.IsInvalid)
      {
        return (TConversion)itemProperty.Value;
      }

      if (itemProperty.IsValuesDiffering)
      {
        return (TConversion)itemProperty.ValueDifferenceMarker;
      }

      return conversion((TResult)itemProperty.Value);
    }

    /// <summary>
    /// Sets the property value.
    /// This value is the value that will
    /// be applied to the associated item
    /// when applies are being made.
    /// </summary>
    /// <typeparam name="TResult">The property type.</typeparam>
    /// <param name="sourceExpression">The expression leading to the proeprty to set.</param>
    /// <param name="value">The value to set the property to.</param>
    public void Property<TResult>(Expression<Func<T, TResult>> sourceExpression, object value)
    {
      ItemProperty itemProperty = GetValue(sourceExpression);
      itemProperty.Value = value;

      // Notifies with the target name, so a view-model property with a different name than the
      // item property can refresh.
      propertyChanged(itemProperty.TargetPropertyName);
    }


    /// <summary>
    /// Sets the property value.
    /// This value is the value that will
    /// be applied to the associated item
    /// when applies are being made.
    /// </summary>
    /// <typeparam name="TResult">The property type.</typeparam>
    /// <typeparam name="TConversion">The type of the value to convert from.</typeparam>
    /// <param name="sourceExpression">The expression leading to the proeprty to set.</param>
    /// <param name="value">The value to set the property to.</param>
    /// <param name="conversion">A conversion for converting some other type the property type.</param>
    public void Property<TResult, TConversion>(Expression<Func<T, TResult>> sourceExpression, object value,
        Func<TConversion, TResult> conversion)
    {
      ItemProperty itemProperty = GetValue(sourceExpression);

      try
      {
        // Value is set and IsInvalid cleared before notifying, so listeners read the converted value.
        itemProperty.Value = conversion((TConversion)value);
        itemProperty.IsInvalid = false;
        propertyChanged(itemProperty.TargetPropertyName);
      }
      catch (Exception e) when (e.IsNotFatal())
      {
        // On a failed conversion, the raw input is stored (which also marks the property dirty)
        // and no change is notified.
        itemProperty.Value = value;
        itemProperty.IsInvalid = true;
      }
    }

    /// <summary>
    /// Consults whether the property has been flagged for the associated items to be updated.
    /// True if a change has been made, false otherwise.
    /// </summary>
    /// <typeparam name="TResult">The property to consult.</typeparam>
    /// <param name="sourceExpression">The expression leading to the property.</param>
    /// <returns>true if a change to the property has been made, false otherwise.</returns>
    public bool IsDirty<TResult>(Expression<Func<T, TResult>> sourceExpression)
    {
      ItemProperty itemProperty = GetValue(sourceExpression);

      return itemProperty.IsDirty;
    }

    /// <summary>
    /// Updates the items with the configurations.
    /// </summary>
    private void UpdateItems()
    {
      Type type = typeof(T);

      foreach (var comparedProperty in registeredItemProperties.Values)
      {
        if (!comparedProperty.IsDirty)
        {
          continue;
        }

        // Looks up a public instance property on T by the source member name.
        PropertyInfo propertyInfo = type.GetProperty(comparedProperty.SourcePropertyName);
        foreach (var item in items)
        {
          try
          {
            // The same Value object is assigned to every item, so a reference-type value is
            // shared, not copied.
            propertyInfo.SetValue(item, comparedProperty.Value, null);
          }
          catch (ArgumentException argumentEx)
          {
            // A value of the wrong type makes SetValue throw ArgumentException. It is logged, and
            // the remaining items are still updated.
            Log.Error("Could not update muc item: {0}", argumentEx);
          }
        }
      }
    }

    private TResult GetFirstNonNullItemValue<TResult>(Func<T, TResult> func)
    {
      foreach (var item in items)
      {
        TResult itemProperty = func(item);

        if (itemProperty != null)
        {
          return itemProperty;
        }
      }

      // If every item returns null, default(TResult) is used as the common value.
      return default(TResult);
    }

    private bool CalculateWhetherValuesDiffer<TResult>(Func<T, TResult> func, Func<TResult, TResult, bool> equalityComparer, TResult firstValue)
    {
      // Select is lazy, so func is evaluated again for each check below, up to three times per
      // item.
      IEnumerable<TResult> enumerable = items.Select(item => func(item));

      // All null counts as equal, some null as differing, and otherwise every value is compared
      // with the first. For example, null, null is equal and null, 3 differs.
      if (enumerable.All(propertyValue => propertyValue == null))
      {
        return false;
      }

      if (enumerable.Any(propertyValue => propertyValue == null))
      {
        return true;
      }

      return !enumerable.All(propertyValue => equalityComparer(firstValue, propertyValue));
    }

    private static string GetName<TResult>(Expression<Func<T, TResult>> sourceExpression)
    {
      // Unwraps a Convert node, as in x => (object)x.Count, to reach the member. Only the last
      // member name is kept, so x => x.A.B yields "B".
      MemberExpression memberExpression = (sourceExpression.Body as UnaryExpression != null ? (sourceExpression.Body as UnaryExpression).Operand : sourceExpression.Body) as MemberExpression;

      return memberExpression.Member.Name;
    }

    private static string GetName<TTargetProperty>(Expression<Func<TTargetProperty>> targetExpression)
    {
      if (targetExpression == null)
        return null;

      MemberExpression memberExpression = (targetExpression.Body as UnaryExpression != null ? (targetExpression.Body as UnaryExpression).Operand : targetExpression.Body) as MemberExpression;

      return memberExpression.Member.Name;
    }

    private ItemProperty GetValue<TResult>(Expression<Func<T, TResult>> sourceExpression)
    {
      string propertyName = GetName(sourceExpression);

      // Throws KeyNotFoundException if the property was never registered.
      return registeredItemProperties[propertyName];
    }

  }
}
