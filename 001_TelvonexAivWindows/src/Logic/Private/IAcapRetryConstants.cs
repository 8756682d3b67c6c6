/*
 * Supplies a retry count and a retry interval as a TimeSpan, both read-only.
 */
namespace Telvonex.Aiv.Windows.Logic.Private
{
    #region Using Directives

    using System;

    #endregion

    internal interface IAcapRetryConstants
    {
        #region Properties

        int RetryCount { get; }

        TimeSpan RetryInterval { get; }

        #endregion
    }
}
