/*
 * Stores one measured property's values keyed by condition name, with lookups that fall back to a
 * NullMeasurableType. Conditions use the dictionary's default string comparison, so they are
 * case-sensitive, and adding an existing condition overwrites its value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Logging;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    public class MeasuredProperty<T> : IMeasuredProperty
        where T : IMeasurableType
    {
        private readonly Dictionary<string, T> conditionedValues;

        // Invariant: at least one condition for each measured property
        public MeasuredProperty(string id, string cond, T val)
        {
            this.Id = id;
            this.conditionedValues = new Dictionary<string, T>();
            this.conditionedValues[cond] = val;
        }

        public string Id { get; set; }

        public bool HasCondition(string condition)
        {
            return this.conditionedValues.Keys.Contains(condition);
        }

        /// <summary>
        /// A missing condition gives NullMeasurableType. Any other non-fatal error, such as the
        /// ArgumentNullException from a null condition, does too.
        /// </summary>
        public IMeasurableType Get(string condition)
        {
            try
            {
                return this.conditionedValues[condition];
            }
            catch (KeyNotFoundException)
            {
                return new NullMeasurableType();
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                return new NullMeasurableType();
            }
        }

        public bool IsNull()
        {
            return false;
        }

        /// <summary>
        /// Casts to T, so a value of another measurable type throws InvalidCastException instead of
        /// being stored.
        /// </summary>
        public void Add(string condition, IMeasurableType val)
        {
            this.conditionedValues[condition] = (T)val;
        }

        public void Add(string condition, T val)
        {
            this.conditionedValues[condition] = val;
        }
    }
}
