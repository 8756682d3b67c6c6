using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm.Validation;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// Validation rules live in a lazily created DataValidator, so view models that register none
    /// never build one.
    /// </summary>
    public abstract class ViewModelBase : Notifier, IDataErrorInfo, IViewModelBase
    {
        #region Initialization

        /// <summary>
        /// Starts unloaded; only Load flips the state.
        /// </summary>
        protected ViewModelBase()
        {
            IsUnloaded = true;
            // Lazy creation lets the indexer tell whether any validators were registered.
            validator = new Lazy<DataValidator>(() => new DataValidator());
        }

        #endregion

        /// <summary>
        /// Object-level errors are never reported through IDataErrorInfo; Validate with OnValidate
        /// covers that.
        /// </summary>
        public string? Error => null;

        public IView? View { get; set; }

        internal bool IsUnloaded { get; private set; }

        internal bool IsLoaded => !IsUnloaded;

        private readonly Lazy<DataValidator> validator;

        #region IDataErrorInfo Implementation

        // Gets the error message for the property with the given name (could be null for valid or unKnown property).
        public string? this[string columnName]
        {
            // Bindings query this for every property, so before any registration it returns null
            // rather than creating a validator.
            get
            {
                // skip validate via indexer if validator has not been created. 
                if (!validator.IsValueCreated)
                    return null;

                //fetch validation status for property having `columnName` as its name.
                return validator.Value.Validate(columnName);
            }
        }

        // determines if the object has successfully validated all its registered validators
        public bool Validate()
        {
            //if no validator(s) registered, simply return response from the `OnValidate()` (true).
            if (validator is null)
                return OnValidate();

            //get all property names that are currently invalidated 
            var invalidPropertyNames = validator.Value.InvalidPropertyNames;

            //check `validationResult` to ensure no property name still existing as an `invalidBinding`
            return OnValidate() && !invalidPropertyNames.Any();
        }
        #endregion

        #region Lifecycle Manegement

        /// <summary>
        /// Triggered anytime a view model is loading (as the `cref="DataContext"" of an `Element`
        /// </summary>
        public virtual Task OnLoadedAsync() => TaskBuilder.FromIsCompleted();

        /// <summary>
        /// Triggered anytime a view model is unloading (as the `cref="DataContext"" of an `Element`
        /// </summary>
        public virtual Task OnUnloadedAsync() => TaskBuilder.FromIsCompleted();

        /// <summary>
        /// Triggered anytime a view model is loading (as the `cref="DataContext"" of an `Element`
        /// </summary>
        public virtual void OnLoaded() { }

        /// <summary>
        /// Triggered anytime a view model is unloading (as the `cref="DataContext"" of an `Element`
        /// </summary>
        public virtual void OnUnloaded() { }

        /// <summary>
        /// The flag is set before the hooks run, so overrides already see the loaded state.
        /// </summary>
        internal void Load()
        {
            Log.Debug("Loaded - " + this);
            // Synchronous OnLoaded runs to completion before OnLoadedAsync starts.
            IsUnloaded = false;
            OnLoaded();

            // crash on task fault
            OnLoadedAsync().CrashOnFaulted();
        }

        /// <summary>
        /// Mirrors Load; the flag flips before the hooks run.
        /// </summary>
        internal void Unload()
        {
            Log.Debug("Unloaded - " + this);
            IsUnloaded = true;
            OnUnloaded();

            // crash on task fault
            OnUnloadedAsync().CrashOnFaulted();
        } 
        #endregion

        #region Validation

        /// <summary>
        /// Registers the given `validationRules` to the specified `propertyName`
        /// </summary>
        protected void RegisterValidators(Expression<Func<object>> propertyExpression, params IValidationRule[] validationRules)
        {
            // The two-argument overload always validates.
            RegisterValidators(propertyExpression, () => true, validationRules);
        }

        /// <summary>
        /// Registers the given `validationRules` to the specified `propertyName`
        /// </summary>
        protected void RegisterValidators(Expression<Func<object>> propertyExpression, Func<bool> canValidate, params IValidationRule[] validationRules)
        {
            //register property validation rules
            validator.Value.RegisterValidators(
                        propertyName: GetPropertyName(propertyExpression),
                        propertyValue: propertyExpression.Compile(),
                        canValidate: canValidate,
                        validationRules: validationRules
                    );
        }

        /// <summary>
        /// Overriden in a descendant implementation to check that the instance is indeed in a deemed valid state.
        /// </summary>
        protected virtual bool OnValidate() => true;

        /// <summary>
        /// Checks if the specific property has passed its registered validators
        /// </summary>
        protected bool IsValid(Expression<Func<object>> propertyExpression)
        {
            //extract property name
            string propertyName = GetPropertyName(propertyExpression);

            //check if `propertyName` is valid
            return validator.Value.Validate(propertyName) is null;
        }

        /// <summary>
        /// Checks if the specific property has passed its validators where `validatorType` exists
        /// </summary>
        protected bool IsValid<T>(Expression<Func<object>> propertyExpression)
            where T : IValidationRule
        {
            //extract property name
            string propertyName = GetPropertyName(propertyExpression);

            //check if `propertyName` is valid
            return validator.Value.Validate<T>(propertyName) is null;
        }

        /// <summary>
        /// Accepts () =&gt; Prop or a boxed value-type property, whose body is wrapped in a Convert
        /// node.
        /// </summary>
        private static string GetPropertyName(Expression<Func<object>> propertyExpression)
        {
            // Any other lambda body, such as a method call, throws InvalidCastException.
            MemberExpression memberExpression = propertyExpression.Body is UnaryExpression unaryExpression
                ? (MemberExpression)unaryExpression.Operand
                : (MemberExpression)propertyExpression.Body;

            // Only the member name is kept, so () => other.Name and () => Name register under the
            // same key.
            return memberExpression.Member.Name;
        } 
        #endregion
    }
}
