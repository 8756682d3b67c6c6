namespace Telvonex.UI.Mvvm.Validation
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Telvonex.Core.Logging;

    /// <summary>
    /// Manages validation of data objects.
    /// </summary>
    public class DataValidator
    {
        #region Constructors & Destructors

        /// <summary>
        /// Initializes an instance the <see cref="DataValidator"/> class.
        /// </summary>
        public DataValidator()
        {
            validators = new LinkedList<Validator>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// List with invalide property names
        /// </summary>
        public IEnumerable<string> InvalidPropertyNames
        {
            get
            {
                // Ignores the first-validation grace used by Validate, so a rule fails here even
                // if it has never been shown; a property appears once per failing rule.
                return validators.Where(validator => validator.CanValidate())
                         .Where(validator => !validator.ValidationRule.Validate(validator.PropertyValue()))
                         .Select(validator => validator.PropertyName);
            }
        }

        #endregion

        #region Fields

        private readonly LinkedList<Validator> validators;

        #endregion

        #region  Public Methods

        /// <summary>
        /// Registers a validator.
        /// </summary>
        /// <param name="propertyName">The property name to validate</param>
        /// <param name="propertyValue">The way to access the property value</param>
        /// <param name="canValidate">A function defining weither validation rule should be tested or not</param>
        /// <param name="validationRules">The validation rules to use</param>
        public void RegisterValidators(string propertyName, Func<object> propertyValue, Func<bool> canValidate, params IValidationRule[] validationRules)
        {
            // One Validator per rule; an empty rule list registers nothing, and a later Validate
            // call for that name logs an error.
            foreach (var validationRule in validationRules)
            {
                var validater = new Validator
                {
                    PropertyName = propertyName,
                    PropertyValue = propertyValue,
                    ValidationRule = validationRule,
                    CanValidate = canValidate,
                    IsFirstValidation = true
                };
                // Added at the front, so Validate reverses its selection to test rules in
                // registration order.
                validators.AddFirst(validater);
            }
        }

        /// <summary>
        /// Validates the data
        /// </summary>
        /// <remarks>
        /// If the property do not validate itself the first time. No error will be shown. This is to prevent showing
        /// an error on start-up. From the second time the error will be shown, even if the data is still uninitialized.
        /// </remarks>
        /// <param name="propertyName">The property name to validate</param>
        /// <returns>The validation error message adopting <see cref="IDataErrorInfo"/>, if <c>null</c> the data is valid.</returns>
        public string Validate(string propertyName)
        {
            // Reverse restores registration order, so the first failing rule in that order
            // supplies the message.
            var validatorsToValidate = validators.Where(validator => validator.PropertyName == propertyName).Reverse();
            return Validate(propertyName, validatorsToValidate);
        }

        /// <summary>
        /// Validates the data
        /// </summary>
        /// <remarks>
        /// If the property do not validate itself the first time. No error will be shown. This is to prevent showing
        /// an error on start-up. From the second time the error will be shown, even if the data is still uninitialized.
        /// </remarks>
        /// <param name="propertyName">The property name to validate</param>
        /// <typeparam name="T">Type of rule to check</typeparam>
        /// <returns>The validation error message adopting <see cref="IDataErrorInfo"/>, if <c>null</c> the data is valid.</returns>
        public string Validate<T>(string propertyName)
        {
            // Matches the exact rule type only; subclasses of T are not selected.
            var validatorsToValidate = validators.Where(validator => validator.PropertyName == propertyName && validator.ValidationRule.GetType() == typeof(T)).Reverse();
            return Validate(propertyName, validatorsToValidate);
        }

        private static string Validate(string propertyName, IEnumerable<Validator> validators)
        {
            // Logged but not thrown; with no validators the result is null, which reads as valid.
            if (!validators.Any())
            {
                Log.Error("The property={0} is not registered for validation", propertyName);
            }

            string errorMessage = null;
            foreach (var validator in validators)
            {
                // The first check of each validator is skipped, so a value that starts out invalid
                // shows no error on start-up; a false CanValidate skips the rule without ending
                // the grace.
                if (validator.CanValidate() && !validator.IsFirstValidation)
                {
                    var value = validator.PropertyValue();
                    if (!validator.ValidationRule.Validate(value))
                    {
                        errorMessage = validator.ValidationRule.ErrorMessage;
                        // Stops at the first failure, so later rules are not evaluated.
                        break;
                    }
                }
            }

            // Runs after the check, so every selected validator leaves its first validation even
            // when an earlier rule failed or CanValidate was false.
            foreach (var validator in validators)
            {
                validator.IsFirstValidation = false;
            }

            return errorMessage;
        }

        #endregion

        /// <summary>
        /// Encapsulates a validation realized by the <see cref="DataValidator"/>
        /// </summary>
        private class Validator
        {
            #region Properties

            /// <summary>
            /// Validator property name
            /// </summary>
            public string PropertyName { get; set; }

            /// <summary>
            /// Allows access to the value of the given property
            /// </summary>
            public Func<object> PropertyValue { get; set; }

            /// <summary>
            /// Gets or sets whether the next validation is the first one.
            /// </summary>
            public bool IsFirstValidation { get; set; }

            /// <summary>
            /// Gets or sets a function defining weither validation rule should be tested or not.
            /// </summary>
            public Func<bool> CanValidate { get; set; }

            /// <summary>
            /// Rule to use for validation
            /// </summary>
            public IValidationRule ValidationRule { get; set; }

            #endregion
        }
    }
}
