using System;
using System.Net.Http;
using System.IO;
using JetBrains.Annotations;

namespace IxtaLin.Common.Net
{
    /// <summary>
    /// Builds multipart upload content; the JSON part is optional and may be null, while the stream
    /// and progress callback must not be.
    /// </summary>
    internal interface IBranenorUploadHelper
    {
        /// <summary>
        /// Creates multipartFormDataContent
        /// </summary>
        /// <param name="stream">stream</param>
        /// <param name="uploadProgressAction">upload progress action</param>
        /// <param name="jsonContent">json string</param>
        MultipartFormDataContent CreateMultiPartFormDataContent([NotNull] Stream stream, [NotNull] Action<UploadProgress> uploadProgressAction, [CanBeNull] string jsonContent);
    }
}
