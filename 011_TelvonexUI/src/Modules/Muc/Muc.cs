/*
 * Presents a group of items of type T as one editable object, one registered property at a time.
 * Register reads a property from every item and stores either the shared value or a "values
 * differ" state, with a marker to show in that case. The Property getters and setters read and
 * edit that stored state, and each successful set reports the target property name through the
 * propertyChanged callback. Edits reach the items only when Items is read, which copies each dirty
 * value onto every item. Defining CODE_ANALYSIS keeps the SuppressMessage attributes below in the
 * compiled output, because that attribute is conditional on this symbol.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Telvonex.Core.Logging;

namespace Telvonex.UI.Modules.Muc
{
    /// <summary>
    /// Per-property state shared by Muc's getters, setters and UpdateItems. It holds the current
    /// value, whether the items disagreed at registration, the marker shown while they do, a dirty
    /// flag that decides write-back, and an invalid flag for failed conversions.
    /// </summary>
    internal class ItemProperty
    {
        private readonly string targetPropertyName;
        private object internalValue;

        public ItemProperty(object initialValue, bool isDirty, bool isValuesDiffering, object valueDifferenceMarker, string sourcePropertyName, string targetPropertyName)
        {
            internalValue = initialValue;
            IsDirty = isDirty;
            IsValuesDiffering = isValuesDiffering;
            ValueDifferenceMarker = valueDifferenceMarker;
            SourcePropertyName = sourcePropertyName;
            this.targetPropertyName = targetPropertyName;
        }

        public object Value
        {
            get { return internalValue; }
            // Any assignment ends the "differing" state and marks the property dirty. After that
            // the getters return this value instead of the marker, and UpdateItems writes it to
            // every item. Nothing here resets either flag.
            set
            {
                internalValue = value;
                IsValuesDiffering = false;
                IsDirty = true;
            }
        }

        /// <summary>
        /// Set only by the converting Property setter in Muc. While true, Value holds the raw input
        /// that failed conversion.
        /// </summary>
        public bool IsInvalid { get; set; }
        public bool IsValuesDiffering { get; private set; }
        public object ValueDifferenceMarker { get; private set; }
        public bool IsDirty { get; private set; }

        public string SourcePropertyName { get; }

        /// <summary>
        /// Falls back to the source name when no target expression was registered, so the
        /// notification then uses the item's own property name.
        /// </summary>
        public string TargetPropertyName => targetPropertyName ?? SourcePropertyName;
    }

// ReSharper disable once InconsistentNaming
    public class Muc<T>
    {
        private readonly Action<string> propertyChanged;
        private readonly IEnumerable<T> items;
        private readonly Dictionary<string, ItemProperty> registeredItemProperties;

        public Muc(IEnumerable<T> items, Action<string> propertyChanged)
        {
            if (items == null)
                throw new ArgumentNullException("items");

            if (items.Any() == false)
                throw new ArgumentException("items cannot be empty.");

            if (propertyChanged == null)
                throw new ArgumentNullException("propertyChanged");

            // Items is checked with Any and then copied once. Registration and write-back
            // therefore all walk the same snapshot, even if the source is lazy.
            this.items = items.ToArray();
            this.propertyChanged = propertyChanged;
            registeredItemProperties = new Dictionary<string, ItemProperty>();
        }

        public IEnumerable<T> Items
        {
            // Reading Items is the point where pending edits are pushed onto the underlying
            // objects, before they are returned.
            get
            {
                UpdateItems();
                return items;
            }
        }

        public void Register<TResult>(
            Expression<Func<T, TResult>> sourceExpression,
            bool isDirty,
            object valueDifferenceMarker)
        {
            // A null target expression makes GetName return null, so the notification name becomes
            // the source property name.
            Register<TResult, object>(sourceExpression, null, isDirty, valueDifferenceMarker);
        }

        public void Register<TResult, TTargetProperty>(
            Expression<Func<T, TResult>> sourceExpression,
            Expression<Func<TTargetProperty>> targetExpression,
            bool isDirty,
            object valueDifferenceMarker)
        {
            Register(
                sourceExpression,
                targetExpression,
                (result1, result2) => Equals(result1, result2),
                isDirty,
                valueDifferenceMarker);
        }

        public void Register<TResult, TTargetProperty>(
            Expression<Func<T, TResult>> sourceExpression,
            Expression<Func<TTargetProperty>> targetExpression,
            Func<TResult, TResult, bool> equalityComparer,
            bool isDirty,
            object valueDifferenceMarker)
        {
            // If the items differ, Value is stored as default(TResult) and the getters show the
            // marker instead. For example, Name values "A","A" store "A" and are not differing,
            // while "A","B" store null and are differing. Registering the same member name twice
            // throws ArgumentException from Dictionary.Add.
            var func = sourceExpression.Compile();
            var firstValue = GetFirstNonNullItemValue(func);
            var valuesDiffer = CalculateWhetherValuesDiffer(func, equalityComparer, firstValue);
            var itemProperty = new ItemProperty(valuesDiffer ? default(TResult) : firstValue, isDirty, valuesDiffer, valueDifferenceMarker, GetName(sourceExpression), GetName(targetExpression));

            registeredItemProperties.Add(itemProperty.SourcePropertyName, itemProperty);
        }

        public TResult Property<TResult>(Expression<Func<T, TResult>> sourceExpression)
        {
            var value = GetValue(sourceExpression);

            // A rejected input is shown back as it was entered. This check comes before the
            // differing check, so the marker cannot hide the rejected value.
            if (value.IsInvalid)
                return (TResult) value.Value;

            return value.IsValuesDiffering
                ? (TResult) value.ValueDifferenceMarker
                : (TResult) value.Value;
        }

        public TConversion Property<TResult, TConversion>(Expression<Func<T, TResult>> sourceExpression, Func<TResult, TConversion> conversion)
        {
            var value = GetValue(sourceExpression);

            if (value.IsInvalid)
                return (TConversion) value.Value;

            // The conversion runs only on a common value. The marker is cast straight to
            // TConversion.
            return value.IsValuesDiffering
                ? (TConversion)value.ValueDifferenceMarker
                : conversion((TResult) value.Value);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Used to simplify declaration of MUC properties")]
        public void Property<TResult>(Expression<Func<T, TResult>> sourceExpression, object value)
        {
            // Unlike the converting overload, this setter leaves IsInvalid unchanged.
            var predicate = GetValue(sourceExpression);
            predicate.Value = value;
            propertyChanged(predicate.TargetPropertyName);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It is impossible to know what exceptions the conversion can throw.")]
        public void Property<TResult, TConversion>(Expression<Func<T, TResult>> sourceExpression, object value, Func<TConversion, TResult> conversion)
        {
            var predicate = GetValue(sourceExpression);

            try
            {
                predicate.Value = conversion((TConversion) value);
                predicate.IsInvalid = false;
                propertyChanged(predicate.TargetPropertyName);
            }
            catch
            {
                // Any exception from the conversion lands here, and no notification is raised.
                // Assigning Value still marks the property dirty, so UpdateItems will try to write
                // this raw value. A type mismatch raises ArgumentException from SetValue, and that
                // exception is logged.
                predicate.Value = value;
                predicate.IsInvalid = true;
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Used to simplify declaration of MUC properties")]
        public bool IsDirty<TResult>(Expression<Func<T, TResult>> sourceExpression)
        {
            var predicate = GetValue(sourceExpression);
            return predicate.IsDirty;
        }

        private void UpdateItems()
        {
            var itemProperties = typeof (T);

            foreach (var registeredMucItem in registeredItemProperties.Values)
            {
                // Properties that were never edited are skipped, so each item keeps its own value,
                // including values that differ between items.
                if (registeredMucItem.IsDirty)
                {
                    var propertyInfo = itemProperties.GetProperty(registeredMucItem.SourcePropertyName);
                    foreach (var item in items)
                    {
                        try
                        {
                            propertyInfo.SetValue(item, registeredMucItem.Value, null);
                        }
                        catch (ArgumentException e)
                        {
                            // A failure is logged and the loop goes on to the next item, so a
                            // single item cannot stop the others from being updated.
                            Log.Error("Could not update muc item: {0}", e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first non-null value, or default when all are null. For non-nullable value
        /// types the null test never matches, so the first item's value is returned.
        /// </summary>
        private TResult GetFirstNonNullItemValue<TResult>(Func<T, TResult> func)
        {
            foreach (var item in items)
            {
                var propertyValue = func(item);
                if (propertyValue != null)
                    return propertyValue;
            }

            return default(TResult);
        }

        private bool CalculateWhetherValuesDiffer<TResult>(Func<T, TResult> func, Func<TResult, TResult, bool> equalityComparer, TResult firstValue)
        {
            // The query is lazy, so each All or Any below evaluates func over the items again. For
            // example, null,"A" has some nulls but not all, so the result is differing.
            var values = items.Select(item => func(item));
            if (values.All(propertyValue => propertyValue == null))
                return false;
            if (values.Any(propertyValue => propertyValue == null))
                return true;
            return !values.All(propertyValue => equalityComparer(firstValue, propertyValue));
        }

        private static string GetName<TResult>(Expression<Func<T, TResult>> sourceExpression)
        {
            // A body wrapped in a conversion, such as a value-type property boxed to object, is a
            // UnaryExpression around the member access. Only the last member's name is used, so x
            // => x.A.B yields "B".
            var unaryExpression = sourceExpression.Body as UnaryExpression;
            var memberExpression = unaryExpression != null
                ? (MemberExpression) unaryExpression.Operand
                : (MemberExpression) sourceExpression.Body;

            return memberExpression.Member.Name;
        }

        private static string GetName<TTargetProperty>(Expression<Func<TTargetProperty>> targetExpression)
        {
            if (targetExpression == null)
                return null;

            var unaryExpression = targetExpression.Body as UnaryExpression;
            var memberExpression = unaryExpression != null
                ? (MemberExpression) unaryExpression.Operand
                : (MemberExpression) targetExpression.Body;

            return memberExpression.Member.Name;
        }

        private ItemProperty GetValue<TResult>(Expression<Func<T, TResult>> sourceExpression)
        {
            var itemName = GetName(sourceExpression);
            // Throws KeyNotFoundException when the expression's member was never registered.
            return registeredItemProperties[itemName];
        }
    }
}
