/*
 * Read-only null measured property. It reports no conditions and answers every Get with a new
 * NullMeasurableType. Add throws InvalidProgramException, so nothing can be stored in it.
 */
using System;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    public class NullMeasuredProperty : IMeasuredProperty
    {

        public string Id
        {
            get; set;
        }

        public void Add(String condition, IMeasurableType val)
        {
            throw new InvalidProgramException();
        }

        public IMeasurableType Get(String condition)
        {
            return new NullMeasurableType();
        }

        public Boolean HasCondition(String condition)
        { 
            return false;
        }

        public Boolean IsNull()
        {
            return true;
        }

    }
}
