using System;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.DirectShow;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming
{
	/// <summary>
	/// Class holding helper methods for application data media types.
	/// </summary>
	internal static class ApplicationDataMediaTypeService
	{
		/// <summary>
		/// Creates the Onvif Metadata format.
		/// </summary>
		/// <param name="matrix">Transformation matrix.</param>
		/// <returns>A media type description that corresponds to the passed values and the application data type.</returns>
		public static TelvonexMediaType CreateOnvifMetadataType(TransformationMatrix matrix)
		{
			// The format block holds only the transformation matrix, so its size of 72 must match
			// what the matrix writes.
			InternalTelvonexMediaType internalTelvonexMediaType = new InternalTelvonexMediaType(
				DirectShowDefinitions.MediaTypeOnvifMetadata,
				Guid.Empty,
				false,
				false,
				0,
				Guid.Empty,
				72);

			// The buffer is sized exactly for the header plus the format block, so the matrix must
			// fill the rest with nothing left over.
			var data = new byte[InternalTelvonexMediaType.BeginningSize + internalTelvonexMediaType.FormatSize];
			var writer = new ByteSequenceWriter(data);
			internalTelvonexMediaType.WriteTelvonexMediaTypeBeginning(writer);
			matrix.Write(writer);

			return new TelvonexMediaType(MajorFormat.ApplicationData, data);
		}

		/// <summary>
		/// Creates an immutable class holding application data information; that is the matrix.
		/// </summary>
		/// <param name="applicationDataType">A (application data) media type.</param>
		/// <returns>Application data information.</returns>
		/// <exception cref="Telvonex.MediaStreaming.MediaExceptions.GeneralMediaException">Invalid application data media type provided.</exception>
		public static ApplicationDataInformation GetApplicationDataInformation(TelvonexMediaType applicationDataType)
		{
			var bsr = new ByteSequenceReader(applicationDataType.MediaTypeData);
			var internalTelvonexMediaType = InternalTelvonexMediaType.ReadTelvonexMediaTypeBeginning(bsr);

			// Only the Onvif metadata type is accepted; any other major type is rejected before
			// the format block is read.
			if (internalTelvonexMediaType.MediaType != DirectShowDefinitions.MediaTypeOnvifMetadata)
			{
				throw new GeneralMediaException($"Invalid application data media type: {internalTelvonexMediaType}");
			}

			// A format size of zero means no matrix was written, and the identity matrix is used
			// instead.
			return new ApplicationDataInformation(
				internalTelvonexMediaType.FormatSize > 0 ?
				TransformationMatrix.Deserialize(bsr) :
				TransformationMatrix.CreateIdentityMatrix());
		}
	}
}
