namespace Telvonex.UI.Controls.HelpViewer.Private
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// IServiceProvider is a needed part of the SWebBrowser interface.
    /// </summary>
    [ComImport]
    [Guid("6d5140c1-7436-11ce-8034-00aa006009fa")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IServiceProvider
    {
        /// <summary>
        /// Query the browsers service.
        /// </summary>
        /// <param name="guidService">The service identifier.</param>
        /// <param name="riid">The interface identifier.</param>
        /// <returns>The service.</returns>
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object QueryService(ref Guid guidService, ref Guid riid);
    }
}

namespace SHDocVw
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The OLECMDEXECOPT specifies how the object should execute the command.
    /// </summary>
    [TypeIdentifier("eab22ac0-30c1-11cf-a7eb-0000c05bae0b", "SHDocVw.OLECMDEXECOPT")]
    public enum OLECMDEXECOPT : int
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        OLECMDEXECOPT_DODEFAULT = 0,

        /// <summary>
        /// Prompts the user to accept command execution.
        /// </summary>
        OLECMDEXECOPT_PROMPTUSER = 1,

        /// <summary>
        /// Denies command execution.
        /// </summary>
        OLECMDEXECOPT_DONTPROMPTUSER = 2,

        /// <summary>
        /// Shows the command's help information.
        /// </summary>
        OLECMDEXECOPT_SHOWHELP = 3
    }
}
