using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using Telvonex.Core.Contracts;


namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// Base class for objects that store their property values and notify about changes.
    /// </summary> 
    public abstract class Notifier : INotifyPropertyChanged
    {
        /// <summary>
        /// Map storing all "properties" in the implementing object.
        /// </summary>
        /// <remarks>
        /// Using a <see cref="ConcurrentDictionary{TKey, TValue}"/> here to satisfy desired thread-safety
        /// bits: No assumptions is made what the case may be.
        /// </remarks>
        private readonly ConcurrentDictionary<string, object> propertyValues = new();


        /// <inheritdoc cref="INotifyPropertyChanged.PropertyChanged" />
        public event PropertyChangedEventHandler? PropertyChanged;


        /// <summary>
        /// Get a "property" from the <see cref="propertyValues">storage</see>.
        /// </summary>
        protected T? Property<T>(Expression<Func<T>> nameExpression, DummyParameter dummy = default, [CallerMemberName] string name = "")
            => GetProperty<T>(name);

        /// <summary>
        /// Set a "property" in the <see cref="propertyValues">storage</see>.
        /// </summary>
        protected bool Property<T>(Expression<Func<T>> nameExpression, T? value, [CallerMemberName] string name = "")
        {
            // This always returns true, even when the value did not change and no event was
            // raised.
            SetProperty(value, name);
            return true;
        }

        /// <summary>
        /// Get a "property" from the <see cref="propertyValues">storage</see>.
        /// <para>
        /// Typical use within a <c>get { }</c> block is:
        /// <code>
        ///     public int MyProperty { get => Get< int >(); }
        /// </code>
        /// </para>
        /// </summary>
        protected T? Get<T>([CallerMemberName] string name = "") 
            => GetProperty<T>(name);

        /// <summary>
        /// Set a "property" in the <see cref="propertyValues">storage</see>.
        /// <para>
        /// Typical use within a <c>set { }</c> is
        /// <code>
        ///    public int MyProperty
        ///    {
        ///         get => Get< int >();
        ///         set => Set( value );
        ///    }
        /// </code>
        /// </para>
        /// </summary>
        protected void Set<T>(T? value, [CallerMemberName] string name = "") 
            => SetProperty(value, name);

        /// <summary>
        /// Raise the <see cref="PropertyChanged"/> event directly.
        /// </summary>
        /// <remarks>
        /// Used to to send a notification to any registered PropertyChanged event handlers
        /// that a property value change has occurred.
        /// <para>
        /// This method can also be called as follows:
        /// <code>
        /// MyObjectProperty.OnPropertyChanged(new PropertyChangedEventArgs("MyObjectProperty"));
        /// </code>
        /// </para>
        /// </remarks>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) 
            => PropertyChanged?.Invoke(this, e);


        /// <summary>
        /// Alternative to <see cref="OnPropertyChanged(string?)"/> that accepts an explicit string array
        /// containing all property that has changed.
        /// </summary>
        /// <remarks>
        /// A change of all properties is notified, whatever names are given.
        /// <para>
        /// This method can also be called as follows:
        /// <code>
        ///     object.OnPropertiesChanged( "MyObjectProperty", "MyObjectLabel", "MyObjectDescription" );
        /// </code>
        /// </para>
        /// </remarks>
        protected void OnPropertiesChanged(params string[] propertyNames) 
            => NotifyAllPropertiesChanged();

        /// <summary>
        /// Alternative to <see cref="OnPropertyChanged(string?)"/> that accepts an explicit string sequence
        /// containing all property that has changed.
        /// </summary>
        /// <remarks>
        /// A change of all properties is notified, whatever names are given.
        /// </remarks>
        protected void OnPropertiesChanged(IEnumerable<string> propertyNames) 
            => NotifyAllPropertiesChanged();

        /// <summary>
        /// Alternative to <see cref="OnPropertyChanged(string?)"/> that accepts an explicit <see cref="Expression{TDelegate}"/>
        /// array containing all property that have changed.
        /// </summary>
        /// <remarks>
        /// A change of all properties is notified, whatever expressions are given.
        /// <para>
        /// This method can also be called as follows:
        /// <code>
        ///     object.OnPropertiesChanged(
        ///         () => MyObjectProperty,
        ///         () => MyObjectLabel,
        ///         () => MyObjectDescription
        ///     );
        /// </code>
        /// </para>
        /// </remarks>
        [SuppressMessage("Microsoft.Maintainability", "CA1800:DoNotCastUnnecessarily", Justification = "Required for IL -> SL compatibility.")]
        protected void OnPropertiesChanged<T>(params Expression<Func<T>>[] nameExpressions) 
            => NotifyAllPropertiesChanged();

        /// <summary>
        /// Raise the <see cref="PropertyChanged"/> event indicating that all properties
        /// of implementing class have changed.
        /// </summary>
        protected void NotifyAllPropertiesChanged() 
            => OnPropertyChanged(string.Empty);

        /// <summary>
        /// Raise the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <remarks>
        /// Used when a notification to the UI framework is needed that a property has changed new
        /// data values.  It does not provide the necessary code to update the property value
        /// (such as doing a String.Format() operation) but instead relies on the UI framework to
        /// make a subsequent calls to the implementing object's properties to retrieve the new
        /// values.
        /// <para>
        /// Invoking this method can be done in two ways:
        /// <code>
        ///     OnPropertyChanged( "MyProperty" );
        ///
        ///     OnPropertyChanged( eventArgs );
        /// </code>
        /// </para>
        /// </remarks>
        [SuppressMessage("Microsoft.Maintainability", "CA1800:DoNotCastUnnecessarily", Justification = "Required for IL -> SL compatibility.")]
        protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
            => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// Get a property value stored in this instance. If no property is
        /// found, the default value is returned.
        /// </summary>
        private T? GetProperty<T>(string name)
            => propertyValues.TryGetValue(name, out object? value)
            ? (T)value!
            : default;

        /// <summary>
        /// Set a property value stored in the current instance. If the value
        /// is different than the current value, it will fire a <see cref="PropertyChanged"/>
        /// event. All properties are saved in a dictionary.
        /// </summary>
        private void SetProperty<T>(T? value, string name)
        {
            // A captured local records what the add or update delegate saw, so that the change
            // check below can use it.
            object? previousValue = default(T);

            propertyValues.AddOrUpdate(name,
                                       key => {
                                           // A key seen for the first time compares against
                                           // default(T); storing 0 or null on a new key raises no
                                           // event.
                                           previousValue = default(T);
                                           return value!;
                                       },
                                       (key, storedValue) => {
                                           // Under concurrency AddOrUpdate can run this delegate
                                           // more than once, and the last run sets the value that
                                           // is kept.
                                           previousValue = storedValue;
                                           return value!;
                                       }
                                      );

            // Values are compared with object.Equals, so boxed value types compare by value and
            // reference types use their own Equals.
            if (!object.Equals(previousValue, value))
            {
                // The event is raised after the value is stored, so handlers that read the
                // property see the new value.
                OnPropertyChanged(name);
            }
        }

        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        private void VerifyPropertyName(string? propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                return;
            }

            // Matching is by exact name and public instance properties only, so a typo or a
            // non-public property triggers the assertion.
            var myPropertyInfo = GetType().GetProperties().FirstOrDefault(p => p.Name == propertyName);

            if (myPropertyInfo == null)
            {
                Asserter.Fail(propertyName + " is not a property on this view model.");
            }
        }

        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        private static void VerifyExpressionName<T>(Expression<Func<T>> nameExpression, string name)
        {
            // This cast throws unless the lambda body is a plain member access; a body wrapped in
            // a conversion will not pass.
            var memberExpression = (MemberExpression)nameExpression.Body;

            Asserter.Requires(memberExpression.Member.Name == name, "Property name is incorrect: {0} != {1}", memberExpression.Member.Name, name);
        }
    }
}
