/*
 * One progress step of a test run that XmlSerializer writes as attributes, with value equality
 * over all four fields. The == and != operators deal with null and reference identity themselves
 * and pass everything else on to Equals, so two separate objects holding the same values compare
 * as equal.
 */
using System;
using System.Xml.Serialization;

namespace Telvonex.Aiv.Windows.Facades
{
    public class AivStep : IEquatable<AivStep>
    {
        /// <summary>
        /// Needed by XmlSerializer, which sets the properties after construction.
        /// </summary>
        public AivStep()
        {
        }

        /// <summary>
        /// Only the name is required; the type and state start as Unknown and the progress starts
        /// at 0.
        /// </summary>
        public AivStep(string name, StepType stepType = StepType.Unknown, StateType stateType = StateType.Unknown, int progressPercent = 0)
        {
            Name = name;
            Type = stepType;
            StateType = stateType;
            ProgressPercent = progressPercent;
        }

        [XmlAttribute("type")]
        public StepType Type { get; set; }

        /// <summary>
        /// Settable, with the parameterless constructor, so that the XmlSerializer can read it.
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("state")]
        public StateType StateType { get; set; }

        [XmlAttribute("progressPercent")]
        public int ProgressPercent { get; set; }

        /// <summary>
        /// Two nulls are equal and one null is unequal, so Equals is reached only with two non-null
        /// steps.
        /// </summary>
        public static bool operator ==(AivStep stepA, AivStep stepB)
        {
            if (Object.ReferenceEquals(stepA, stepB))
            {
                return true;
            }

            if (((object)stepA) == null)
            {
                return false;
            }

            if (((object)stepB) == null)
            {
                return false;
            }

            return stepA.Equals(stepB);
        }

        /// <summary>
        /// Mirrors == case by case instead of negating it.
        /// </summary>
        public static bool operator !=(AivStep stepA, AivStep stepB)
        {
            if (Object.ReferenceEquals(stepA, stepB))
            {
                return false;
            }

            if (((object)stepA) == null)
            {
                return true;
            }

            if (((object)stepB) == null)
            {
                return true;
            }

            return !stepA.Equals(stepB);
        }

        /// <summary>
        /// Name is printed under the label ID.
        /// </summary>
        public override string ToString()
        {
            return $"ID: {Name}   Type: {Type}";
        }

        /// <summary>
        /// Anything that is not an AivStep, including null, is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var step = obj as AivStep;
            if (step == null)
            {
                return false;
            }
            else
            {
                return Equals(step);
            }
        }

        /// <summary>
        /// Name must not be null. The hash is ordinal and case-insensitive while Equals compares
        /// case-sensitively, so equal steps always share a hash. Steps "Scan"/40% and "Scan"/50%
        /// also share one but are unequal.
        /// </summary>
        public override int GetHashCode()
        {
            return Name.GetHashCode(StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// This null check runs through the overloaded ==, which returns early on null without
        /// calling back into Equals.
        /// </summary>
        public bool Equals(AivStep other)
        {
            if (other == null)
            {
                return false;
            }

            // Name must match under invariant culture, and then the type, state and progress must
            // all match as well.
            if (Name.Equals(other.Name, StringComparison.InvariantCulture))
            {
                if (!Type.Equals(other.Type))
                {
                    return false;
                }
                if (!StateType.Equals(other.StateType))
                {
                    return false;
                }
                if (!ProgressPercent.Equals(other.ProgressPercent))
                {
                    return false;
                }
                return true;
            }

            return false;
        }
    }
}
