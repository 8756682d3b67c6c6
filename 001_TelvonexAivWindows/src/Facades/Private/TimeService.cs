/*
 * Local-clock ITimeService returning DateTime.Now, which is local time rather than UTC.
 */
using System;

namespace Telvonex.Aiv.Windows.Facades.Private
{
    internal class TimeService : ITimeService
    {
        public DateTime GetNow()
        {
            return DateTime.Now;
        }
    }
}
