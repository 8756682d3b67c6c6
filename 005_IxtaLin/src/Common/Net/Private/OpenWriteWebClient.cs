/*
 * Uploads a stream as a multipart/form-data POST through WebClient.OpenWrite, optionally with a
 * JSON part, and returns the server's response body as a string. WriteDataAsync runs the retry
 * loop on a long-running task and calls one of two builders. Each builder sums the encoded parts
 * into contentLength, which GetWebRequest uses to fix the request length with write buffering off.
 * While contentLength is positive, the GetWebResponse overrides read the body into
 * responseContent, which the builder then returns. A 401 adds an authorization header and retries
 * without using up a try.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Common.Net.Private
{
	[DesignerCategory("Code")]
	internal class OpenWriteWebClient : PreAuthenticateWebClient
	{
		/// <summary>
		/// Counts tries, not retries: the loop runs while currentTry &lt;= 4.
		/// </summary>
		private const int MaxRetries = 4;
		private static readonly TimeSpan RetryAttemptDelay = TimeSpan.FromSeconds( 20 );
		private const string ContentTypeMultipartFormDataFormat = "multipart/form-data; boundary={0}";
		private const string BoundaryPrefix = "---------------------------------------telvonex";
		/// <summary>
		/// The blank line at the end closes the part headers, so the raw file bytes follow
		/// directly.
		/// </summary>
		private const string ContentDescriptionHeader = "Content-Disposition: form-data; name=\"file\"; filename=\"datafile.bin\"\r\nContent-Type: application/octet-stream\r\n\r\n";
		private const string JSONContentHeader = "Content-Type: application/json\r\n\r\n";
		private const string StreamContentHeader = "Content-Type: application/octet-stream\r\n\r\n";
		private const string BoundaryStartFormat = "--{0}\r\n";
		/// <summary>
		/// Starts with CRLF so the closing boundary sits on its own line after the body bytes.
		/// </summary>
		private const string BoundaryEndFormat = "\r\n--{0}--\r\n";
		private const string PostMethod = "POST";
		private readonly IAuthorizationHeaderService authorizationHeaderService;
		private bool isDisposed;
		private long contentLength;
		private WebResponse webResponse;
		/// <summary>
		/// Kept so the authorization service can see the request that drew the 401.
		/// </summary>
		private HttpWebRequest previousWebRequest;
		/// <summary>
		/// Shared between the GetWebResponse overrides, the builders and the retry loop, which
		/// reads it for logging and error text.
		/// </summary>
		private string responseContent;

		public OpenWriteWebClient( IAuthorizationHeaderService authorizationHeaderService, IHttpKeepAliveConfiguration httpKeepAliveConfiguration, IPAddress sourceIpAddress )
			: base( httpKeepAliveConfiguration, sourceIpAddress )
		{
			this.authorizationHeaderService = authorizationHeaderService;
		}

		public Task<string> WriteDataAsync( Uri uri, Stream stream, Action<UploadProgress> uploadProgressAction, CancellationToken ct, string jsonContent = null )
		{
			return LongRunningTask.Run( async () =>
			{
				var currentTry = 1;
				Exception exception;
				do
				{
					// Each try resends from the start, so the stream must support seeking.
					stream.Position = 0;
					ct.ThrowIfCancellationRequested();
					// Cleared so a body from an earlier try cannot be returned or logged for this
					// one.
					responseContent = null;
					var retryLogMessage = $"({currentTry}/{MaxRetries})";
					Log.Debug( $"Uploading data try {retryLogMessage} on {uri}." );
					try
					{
						return jsonContent == null
							? await PerformUploadAsync( uri, stream, uploadProgressAction, ct )
							: await PerformUploadWithJsonContentAsync( uri, stream, uploadProgressAction, ct, jsonContent );
					}
					catch( WebException e )
					{
						exception = e;
						// GetWebResponse may already have consumed the error body into
						// responseContent; only otherwise is it read from the exception's
						// response.
						if( string.IsNullOrEmpty( responseContent ) )
							responseContent = ReadEntireResponse( e.Response ) ?? "No response";
						// Anything AddAuthorizationHeaderOrThrow throws leaves the loop, because
						// it is raised inside this catch block.
						if( TryAddAuthorizationHeader( uri, e ) )
						{
							// The builder adds Content-Type again with a new boundary, so the old
							// value is dropped first. The continue skips the delay and the
							// increment.
							Headers.Remove( HttpRequestHeader.ContentType );
							continue;
						}
					}
					catch( Exception e ) when( e is ArgumentException || e is IOException )
					{
						exception = e;
					}
					// Drops the Content-Type and any authorization header added earlier before the
					// next try.
					Headers.Clear();
					Log.Debug( $"Fail {retryLogMessage} for {uri}. Response: {responseContent}. Error: {exception}." );
					currentTry++;
					// The wait also follows the last failed try: four failures take at least 4 ×
					// 20 s = 80 s before the warning.
					await Task.Delay( RetryAttemptDelay, ct );
				}
				while( currentTry <= MaxRetries );
				Log.Warn( $"Uploading data failed on {uri}." );
				// WebExceptions pass up unwrapped; ArgumentException and IOException are wrapped
				// so callers see a WebException in both cases.
				if( exception is WebException )
					throw exception;
				throw new WebException( $"Upload failed to {uri}. Check the inner exception for more details.", exception );
			}, ct );
		}

		protected override WebRequest GetWebRequest( Uri address )
		{
			// The fixed ContentLength with buffering off streams the body without holding it in
			// memory, so the computed length must match the bytes written exactly.
			previousWebRequest = base.GetWebRequest( address ) as HttpWebRequest;
			if( ( null != previousWebRequest ) && ( 0 < contentLength ) )
			{
				previousWebRequest.AllowWriteStreamBuffering = false;
				previousWebRequest.ContentLength = contentLength;
				previousWebRequest.Timeout = int.MaxValue;
			}
			return previousWebRequest;
		}

		protected override WebResponse GetWebResponse( WebRequest request )
		{
			// Reads the body here, as soon as the response arrives, so it is available when the
			// upload returns.
			if( contentLength > 0 )
			{
				webResponse = base.GetWebResponse( request );
				responseContent = ReadEntireResponse( webResponse );
				return webResponse;
			}
			return base.GetWebResponse( request );
		}

		protected override WebResponse GetWebResponse( WebRequest request, IAsyncResult result )
		{
			if( contentLength > 0 )
			{
				webResponse = base.GetWebResponse( request, result );
				responseContent = ReadEntireResponse( webResponse );
				return webResponse;
			}
			return base.GetWebResponse( request, result );
		}

		protected override void Dispose( bool disposing )
		{
			if( !isDisposed )
			{
				if( disposing )
				{
					webResponse?.Dispose();
				}
				isDisposed = true;
			}
			base.Dispose( disposing );
		}

		private async Task<string> PerformUploadAsync( Uri uri, Stream stream, Action<UploadProgress> uploadProgressAction, CancellationToken ct )
		{
			var multiPartBoundary = GenerateBoundary();
			var boundaryStartBytes = GetBoundaryStartBytes( multiPartBoundary );
			var boundaryEndBytes = GetBoundaryEndBytes( multiPartBoundary );
			var descriptionHeaderBytes = GetContentDescriptionHeaderBytes();
			var contentType = GetMultiPartFormDataContentType( multiPartBoundary );
			// For a 1000-byte stream this is 1000 plus the lengths of the start boundary, the part
			// header and the end boundary.
			contentLength = stream.Length + boundaryStartBytes.Length + boundaryEndBytes.Length + descriptionHeaderBytes.Length;
			Headers.Add( HttpRequestHeader.ContentType, contentType );
			// Cancelling the token calls CancelAsync and aborts the pending WebClient operation.
			using( ct.Register( CancelAsync ) )
			{
				using( var outputStream = await OpenWriteTaskAsync( uri, PostMethod ) )
				{
					WriteStreamContent.WriteContent( stream, outputStream, boundaryStartBytes, descriptionHeaderBytes, boundaryEndBytes, uploadProgressAction, ct );
				}
			}
			Log.Debug( $"Uploading data succeeded on {uri}. Response: {responseContent}." );
			return responseContent;
		}

		private async Task<string> PerformUploadWithJsonContentAsync( Uri uri, Stream stream, Action<UploadProgress> uploadProgressAction, CancellationToken ct, string jsonContent )
		{
			var multiPartBoundary = GenerateBoundary();
			var boundaryStartBytes = GetBoundaryStartBytes( multiPartBoundary );
			var boundaryEndBytes = GetBoundaryEndBytes( multiPartBoundary );
			var jsonContentHeaderBytes = GetJsonContentHeaderBytes();
			var jsonContentBytes = GetJsonContentBytes( jsonContent );
			var streamContentHeaderBytes = GetStreamContentHeaderBytes();
			var contentType = GetMultiPartFormDataContentType( multiPartBoundary );
			// Sums every array handed to WriteContent plus the stream length, counting the end
			// boundary twice.
			contentLength = boundaryStartBytes.Length + jsonContentHeaderBytes.Length + jsonContentBytes.Length + boundaryEndBytes.Length + streamContentHeaderBytes.Length + stream.Length + boundaryEndBytes.Length;
			Headers.Add( HttpRequestHeader.ContentType, contentType );
			using( ct.Register( CancelAsync ) )
			{
				using( var outputStream = await OpenWriteTaskAsync( uri, PostMethod ) )
				{
					WriteStreamContent.WriteContent( stream, outputStream, boundaryStartBytes, boundaryEndBytes, streamContentHeaderBytes, jsonContentHeaderBytes, jsonContentBytes, uploadProgressAction, ct );
				}
			}
			Log.Debug( $"Uploading data succeeded on {uri}. Response: {responseContent}." );
			return responseContent;
		}

		private bool TryAddAuthorizationHeader( Uri uri, WebException e )
		{
			// Only a 401 that comes with an HttpWebResponse triggers a header retry; every other
			// error takes the normal retry path.
			if( e.Response is HttpWebResponse errorResponse && errorResponse.StatusCode == HttpStatusCode.Unauthorized )
			{
				authorizationHeaderService.AddAuthorizationHeaderOrThrow( Headers, e, previousWebRequest, errorResponse, Credentials );
				Log.Debug( $"Added authorization header for next try on {uri}" );
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns null when there is no response or no response stream. The caller then
		/// substitutes "No response".
		/// </summary>
		private static string ReadEntireResponse( WebResponse response )
		{
			if( null != response )
			{
				using( var responseStream = response.GetResponseStream() )
				{
					if( null != responseStream )
					{
						using( var stream = new StreamReader( responseStream ) )
						{
							return stream.ReadToEnd();
						}
					}
				}
			}
			return null;
		}

		private static string GetMultiPartFormDataContentType( string boundary )
		{
			return string.Format( CultureInfo.InvariantCulture, ContentTypeMultipartFormDataFormat, boundary );
		}

		private static string GenerateBoundary()
		{
			// Appends the current local time in ticks, as hex, to the fixed prefix, so each try
			// gets a fresh boundary.
			return string.Format( CultureInfo.InvariantCulture, "{0}{1}", BoundaryPrefix, DateTime.Now.Ticks.ToString( "x", CultureInfo.InvariantCulture ) );
		}

		private static byte[] GetBoundaryEndBytes( string boundary )
		{
			var boundaryEnd = string.Format( CultureInfo.InvariantCulture, BoundaryEndFormat, boundary );
			return Encoding.ASCII.GetBytes( boundaryEnd );
		}

		private static byte[] GetContentDescriptionHeaderBytes()
		{
			return Encoding.ASCII.GetBytes( ContentDescriptionHeader );
		}

		private static byte[] GetBoundaryStartBytes( string boundary )
		{
			var boundaryStart = string.Format( CultureInfo.InvariantCulture, BoundaryStartFormat, boundary );
			return Encoding.ASCII.GetBytes( boundaryStart );
		}

		private static byte[] GetJsonContentHeaderBytes()
		{
			return Encoding.ASCII.GetBytes( JSONContentHeader );
		}

		private static byte[] GetJsonContentBytes( string jsonContent )
		{
			// UTF-8 encoding keeps non-ASCII characters; the length is taken from the encoded
			// bytes.
			return Encoding.UTF8.GetBytes( jsonContent );
		}

		private static byte[] GetStreamContentHeaderBytes()
		{
			return Encoding.ASCII.GetBytes( StreamContentHeader );
		}
	}
}
