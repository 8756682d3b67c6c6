/*
 * Test progress reported as both the response body and event arguments, made up of an overall
 * state, a percentage and a list of steps.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Telvonex.Aiv.Windows.Facades
{
    public class AivTestStatus : EventArgs
    {
        /// <summary>
        /// Starts the step list empty rather than null, so callers can add steps at once.
        /// </summary>
        public AivTestStatus()
        {
            Step = new List<AivStep>();
            State = StateType.Unknown;
            ProgressPercent = 0;
        }

        /// <summary>
        /// Each step is a repeated "Step" element with no wrapper element.
        /// </summary>
        [XmlElement("Step")]
        public List<AivStep> Step { get; set; }

        [XmlAttribute("state")]
        public StateType State { get; set; }

        [XmlAttribute("progressPercent")]
        public int ProgressPercent { get; set; }
    }
}
