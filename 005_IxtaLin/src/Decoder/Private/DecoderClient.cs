/*
 * Wraps the decoder's version 2.0 JSON operations for capabilities, media sources, sequences and
 * playback behind typed async methods. A single JSON CGI client, built once in the constructor,
 * serves every call. Each method checks its arguments and wraps them in a small parameter class
 * from the Private namespace. It then posts the operation to decodercapabilities.cgi,
 * mediasource.cgi, layout.cgi or player.cgi, and passes the reply to ThrowIfError before reading
 * Data. The class keeps no state between calls other than that client.
 */
using Telvonex.Core.Contracts;
using IxtaLin.Cgi.JsonCgi;
using IxtaLin.Decoder.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Decoder.Private
{
    /// <summary>
    /// Client for the JSON decoder API at version "2.0". Every call posts one named method to a
    /// decoder CGI and turns an error reply into a BranenorDecoderErrorCodeException.
    /// </summary>
    internal class DecoderClient : IDecoderClient
    {
        /// <summary>
        /// Created once from the provider and shared by every method; nothing replaces it later.
        /// </summary>
        private readonly IJsonCgiClient jsonCgiClient;

        public DecoderClient(Func<Encoding, IJsonCgiClient> jsonCgiClientProvider)
        {
            // The provider is called a single time with UTF-8, so every operation of this instance
            // goes through a client requested for that encoding.
            this.jsonCgiClient = jsonCgiClientProvider(Encoding.UTF8);
        }

        /// <summary>
        /// Sends getDecoderCapabilities with no parameters (default for object is null) and returns
        /// the reply's Data.
        /// </summary>
        public async Task<DecoderCapabilities> GetDecoderCapabilitiesAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            const string cgiApp = "decoder";
            const string apiVersion = "2.0";
            var result = await this.jsonCgiClient
              .PostOperationAsync<object, DecoderCapabilities>(
                device,
                $"/telvonex-cgi/{cgiApp}/decodercapabilities.cgi",
                apiVersion,
                "getDecoderCapabilities",
                default,
                ct,
                true);
            // Must come before reading Data, because an error reply is turned into an exception
            // here. Callers therefore never receive Data from a failed call.
            ThrowIfError(result);
            return result.Data;
        }
        
        /// <summary>
        /// Registers the given media sources in one setMediaSources call on mediasource.cgi. An
        /// empty list is rejected before any request is sent.
        /// </summary>
        public async Task SetMediaSourcesAsync(BranenorDevice device, IReadOnlyList<MediaSource> mediaSources, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(mediaSources);
            Parameter.Requires(mediaSources.Any());

            const string cgiApp = "decoder";
            const string apiVersion = "2.0";
            var parameters = new SetMediaSourcesParams(mediaSources);
            var result = await this.jsonCgiClient
                                   .PostOperationAsync<SetMediaSourcesParams, DecoderIds>(
                                       device,
                                       $"/telvonex-cgi/{cgiApp}/mediasource.cgi",
                                       apiVersion,
                                       "setMediaSources",
                                       parameters,
                                       ct,                      
                                       true);
            ThrowIfError(result);
        }

        /// <summary>
        /// Reads every media source the decoder reports through getMediaSources.
        /// </summary>
        public async Task<IReadOnlyList<MediaSource>> GetMediaSourcesAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            const string cgiApp = "decoder";
            const string apiVersion = "2.0";
            var result = await this.jsonCgiClient
                                              .PostOperationAsync<object, DecoderMediaSources>(
                                                  device,
                                                  $"/telvonex-cgi/{cgiApp}/mediasource.cgi",
                                                  apiVersion,
                                                  "getMediaSources",
                                                  default,
                                                  ct,                  
                                                  true);
            ThrowIfError(result);
            // A reply without data, or without a mediaSources list, yields an empty array, so
            // callers can enumerate the result without a null check.
            return result.Data?.MediaSources ?? Array.Empty<MediaSource>();
        }

        /// <summary>
        /// Removes the media sources whose ids are listed. At least one id is required, so an empty
        /// list never produces a request.
        /// </summary>
        public async Task DeleteMediaSourcesAsync(BranenorDevice device, IReadOnlyList<long> mediaSourceIds, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(mediaSourceIds);
            Parameter.Requires(mediaSourceIds.Any());

            const string cgiApp = "decoder";
            const string apiVersion = "2.0";
            var parameters = new DeleteMediaSourcesParams(mediaSourceIds);
            var result = await this.jsonCgiClient
                                   .PostOperationAsync<DeleteMediaSourcesParams, object>(
                                       device,
                                       $"/telvonex-cgi/{cgiApp}/mediasource.cgi",
                                       apiVersion,
                                       "deleteMediaSources",
                                       parameters,
                                       ct,                      
                                       true);
            ThrowIfError(result);
        }

        /// <summary>
        /// Stores a named sequence of views through setSequence on layout.cgi and returns the id
        /// read from the reply's id field.
        /// </summary>
        public async Task<long> SetSequenceAsync(BranenorDevice device, string name, IReadOnlyList<DecoderView> views, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(name);
            Parameter.RequiresNotNull(views);
            Parameter.Requires(views.Any());

            const string cgiApp = "decoder";
            const string apiVersion = "2.0";
            var parameters = new SetSequenceParams(name, views);
            var result = await this.jsonCgiClient
                                   .PostOperationAsync<SetSequenceParams, DecoderId>(
                                       device,
                                       $"/telvonex-cgi/{cgiApp}/layout.cgi",
                                       apiVersion,
                                       "setSequence",
                                       parameters,
                                       ct,                      
                                       true);
            ThrowIfError(result);
            return result.Data.Id;
        }
        
        /// <summary>
        /// Unlike the media source methods, the sequence id is not range-checked here, so any long
        /// value is sent.
        /// </summary>
        public async Task DeleteSequenceAsync(BranenorDevice device, long sequenceId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            const string cgiApp = "decoder";
            const string apiVersion = "2.0";
            var parameters = new DeleteSequenceParams(sequenceId);
            var result = await this.jsonCgiClient
                                   .PostOperationAsync<DeleteSequenceParams, object>(
                                       device,
                                       $"/telvonex-cgi/{cgiApp}/layout.cgi",
                                       apiVersion,
                                       "deleteSequence",
                                       parameters,
                                       ct,                      
                                       true);
            ThrowIfError(result);
        }
        
        /// <summary>
        /// Starts a stored sequence on player.cgi. The resume timeout is optional: null leaves the
        /// resumeTimeout field out of the request (see PlaySequenceParams), while a given value
        /// must be above zero.
        /// </summary>
        public async Task PlaySequenceAsync(BranenorDevice device, long sequenceId, uint? resumeTimeoutInSeconds, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            
            if (resumeTimeoutInSeconds.HasValue)
            {
                // Because the type is uint, > 0 only excludes 0. For example, 30 passes, 0 fails,
                // and null skips this check entirely.
                Parameter.Requires(resumeTimeoutInSeconds > 0);
            }

            const string cgiApp = "decoder";
            const string apiVersion = "2.0";
            var parameters = new PlaySequenceParams(sequenceId, resumeTimeoutInSeconds);
            var result = await this.jsonCgiClient
                                   .PostOperationAsync<PlaySequenceParams, object>(
                                       device,
                                       $"/telvonex-cgi/{cgiApp}/player.cgi",
                                       apiVersion,
                                       "playSequence",
                                       parameters,
                                       ct,                      
                                       true);
            ThrowIfError(result);
        }

        /// <summary>
        /// Stops the playing sequence. No sequence id is needed, so the call sends a null parameter
        /// object.
        /// </summary>
        public async Task StopSequenceAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            const string cgiApp = "decoder";
            const string apiVersion = "2.0";
            var result = await this.jsonCgiClient
                                   .PostOperationAsync<object, object>(
                                       device,
                                       $"/telvonex-cgi/{cgiApp}/player.cgi",
                                       apiVersion,
                                       "stopSequence",
                                       null,
                                       ct,                      
                                       true);
            ThrowIfError(result);
        }

        public async Task<IReadOnlyList<DecoderSequence>> ListSequencesAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            const string cgiApp = "decoder";
            const string apiVersion = "2.0";
            var result = await this.jsonCgiClient
              .PostOperationAsync<object, DecoderSequences>(
                device,
                $"/telvonex-cgi/{cgiApp}/layout.cgi",
                apiVersion,
                "listSequences",
                default,
                ct,
                true);
            ThrowIfError(result);

            // Same null-to-empty fallback as GetMediaSourcesAsync.
            return result.Data?.Sequences ?? Array.Empty<DecoderSequence>();
        }


        /// <summary>
        /// Plays one media source directly. Here the resume timeout is required and must be
        /// non-zero, whereas PlaySequenceAsync lets it be omitted.
        /// </summary>
        public async Task PlayMediaSourceAsync(BranenorDevice device, long mediaSourceId, uint resumeTimeoutInSeconds, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            // Ids below zero are rejected; 0 is accepted.
            Parameter.Requires(mediaSourceId >= 0);
            Parameter.Requires(resumeTimeoutInSeconds != 0);
            
            const string cgiApp = "decoder";
            const string apiVersion = "2.0";
            // The short constructor puts this one id into the high, medium and low resolution
            // slots.
            var parameters = new PlayMediaSourceParams(mediaSourceId, resumeTimeoutInSeconds);
            var result = await this.jsonCgiClient
                .PostOperationAsync<PlayMediaSourceParams, object>(
                    device,
                    $"/telvonex-cgi/{cgiApp}/player.cgi",
                    apiVersion,
                    "playMediaSource",
                    parameters,
                    ct,
                    true);
            ThrowIfError(result);
        }

        /// <summary>
        /// Stops a media source by sending its id as highResolutionId only, which is the slot
        /// PlayMediaSourceAsync fills with the same id.
        /// </summary>
        public async Task StopMediaSourceAsync(BranenorDevice device, long mediaSourceId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.Requires(mediaSourceId >= 0);
            
            const string cgiApp = "decoder";
            const string apiVersion = "2.0";
            var parameters = new StopMediaSourceParams(mediaSourceId);
            var result = await this.jsonCgiClient
                .PostOperationAsync<StopMediaSourceParams, object>(
                    device,
                    $"/telvonex-cgi/{cgiApp}/player.cgi",
                    apiVersion,
                    "stopMediaSource",
                    parameters,
                    ct,
                    true);
            ThrowIfError(result);
        }
        
        /// <summary>
        /// Shared error check for every operation; it does nothing when the reply has no error.
        /// </summary>
        private static void ThrowIfError<T>(JsonCgiResult<T> jsonCgiResult)
        {
            if (jsonCgiResult.HasError)
            {
                // The raw integer code is cast first and then validated, because a cast to an enum
                // accepts any integer.
                var errorCode = (DecoderErrorCode) jsonCgiResult.Error.Code;
                var errorEnumIsDefined = Enum.IsDefined(typeof(DecoderErrorCode), errorCode);
                if (errorEnumIsDefined == false)
                {
                    // For example, a code with no matching DecoderErrorCode member is reported as
                    // Unknown, while the message text is passed on unchanged.
                    errorCode = DecoderErrorCode.Unknown;
                }
                throw new BranenorDecoderErrorCodeException(
                    errorCode,
                    jsonCgiResult.Error.Message);
            }
        }
    }
}
