namespace IxtaLin.Nvr
{
    using Telvonex.Core.Contracts;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    /// <summary>
    /// Response from a request aimed at an NVR-device.
    /// </summary>
    /// <typeparam name="TEnum">The type of enum.</typeparam>
    public class NvrResponse<TEnum>
       where TEnum : struct, IComparable, IFormattable, IConvertible
    {
        /// <summary>Initializes a new instance of the <see cref="NvrResponse{TEnum}" /> class.</summary>
        /// <param name="status">The response status.</param>
        /// <param name="errorInfo">Contains additional information about the error that has occurred. Null is an empty string.</param>
        public NvrResponse(TEnum status, string errorInfo = null)
        {
            // The generic constraints admit any struct that implements those interfaces, such as
            // int. This runtime check is what limits TEnum to enums, and it throws on construction
            // otherwise.
            if (!typeof(TEnum).IsEnum)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "{0} must be an enumerated type", nameof(TEnum)));
            }

            this.Status = status;
            // ErrorInfo is never null: a missing value is stored as an empty string, so callers
            // can test it without a null check.
            this.ErrorInfo = errorInfo ?? string.Empty;
        }

        /// <summary>Gets the response status result code.</summary>
        public TEnum Status { get; }

        /// <summary>Gets additional information about the error that occurred while processing the requested operation.</summary>
        public string ErrorInfo { get; }
    }

    /// <summary>
    /// Response from a request aimed at an NVR-device with data payload.
    /// </summary>
    /// <typeparam name="TEnum">The type of enum.</typeparam>
    /// <typeparam name="T">The type of data returned.</typeparam>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Should be in the same file.")]
    public class NvrResponse<TEnum, T> : NvrResponse<TEnum>
         where TEnum : struct, IComparable, IFormattable, IConvertible
         where T : class
    {
        /// <summary>Initializes a new instance of the <see cref="NvrResponse{TEnum, T}" /> class.</summary>
        /// <param name="responseStatus">The response status.</param>
        /// <param name="data">The data that was returned with response.</param>
        /// <param name="errorInfo">Contains additional information about the error that has occurred.</param>
        public NvrResponse(TEnum responseStatus, T data, string errorInfo = null)
            : base(responseStatus, errorInfo)
        {
            if (!typeof(TEnum).IsEnum)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "{0} must be an enumerated type", nameof(TEnum)));
            }

            // Data may be null. Only TEnum is checked.
            this.Data = data;
        }

        /// <summary>Gets data that was returned with response.</summary>
        public T Data { get; }
    }
}
