/*
 * Source of the current time; StressTestService stamps its result's StartTime from it.
 */
using System;

namespace Telvonex.Aiv.Windows.Facades.Private
{
    public interface ITimeService
    {
        DateTime GetNow();
    }
}
