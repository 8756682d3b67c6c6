/*
 * Fixes the retry policy at five retries spaced five seconds apart.
 */
using System;

namespace Telvonex.Aiv.Windows.Logic.Private
{
    class AcapRetryConstants : IAcapRetryConstants
    {
        public int RetryCount
        {
            get { return 5; }
        }

        public TimeSpan RetryInterval
        {
            get { return TimeSpan.FromSeconds(5); }
        }

    }
}
