/*
 * Collects measurements per property id, each holding one value per test condition, and answers
 * lookups with null objects instead of null. AddMeasurablesForCondition feeds in a subject's
 * measurables under one condition. Calling it again with another condition adds to the same ids.
 * Ids are found by linear search with an invariant-culture comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Aiv.Windows.Facades;
using Telvonex.Core.Logging;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    public class MeasuredProperties
    {
        private readonly List<IMeasuredProperty> props = new List<IMeasuredProperty>();

        /// <summary>
        /// A missing id and a missing condition both give a NullMeasurableType, so callers can read
        /// values without null checks.
        /// </summary>
        public IMeasurableType Get(string id, string condition)
        {
            var res = props.FirstOrDefault(t => t.Id.Equals(id, StringComparison.InvariantCulture)) ?? new NullMeasuredProperty();
            return res.Get(condition) ?? new NullMeasurableType();
        }

        public IMeasuredProperty Get(string id)
        {
            return props.FirstOrDefault(t => t.Id.Equals(id, StringComparison.InvariantCulture)) ?? new NullMeasuredProperty();
        }

        /// <summary>
        /// The first value for an id fixes that property's value type T. Later values go into the
        /// same property under their condition, replacing an earlier value for the same condition.
        /// </summary>
        public void Add<T>(string id, string condition, T val)
            where T : IMeasurableType
        {
            var existingProperty = props.FirstOrDefault(t => t.Id.Equals(id, StringComparison.InvariantCulture));
            if (existingProperty == null)
            {
                existingProperty = new MeasuredProperty<T>(id, condition, val);
                props.Add(existingProperty);
                return;
            }

            existingProperty.Add(condition, val);
        }

        public void AddMeasurablesForCondition(string condition, Facades.Subject data)
        {
            if (data == null)
            {
                return;
            }

            // A null subject or a null Measurable array adds nothing. Measurables whose type is
            // neither Sample nor Result are skipped.
            foreach (var m in data.Measurable ?? new MeasurableProperty[0])
            {
                var id = m.Id;
                switch (m.Type)
                {
                    case ObservationType.Sample:
                        this.Add(id, condition, new SampledMeasurableType(m));
                        break;

                    case ObservationType.Result:
                        this.Add(id, condition, new SimpleMeasurableType(m));
                        break;
                }   
            }
        }
    }
}
