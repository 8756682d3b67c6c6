/*
 * Fetches a firmware catalogue from a configured HTTPS API and streams firmware files into a
 * caller's stream. Initialize stores the API key, base URL and user agent that every request
 * method reads, so it has to run first. GetFirmwaresAsync builds a query URL and sends it with a
 * bearer token. It turns error statuses into logged HttpRequestExceptions and maps JSON entries
 * through Convert. The download methods fetch a given path or a CDN URL built from a firmware id,
 * using a new HttpClient per call.
 */
namespace Telvonex.Web.Firmware.Private;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Web.Net;
using Newtonsoft.Json;

[SingleInstance]
internal class FirmwareService : IFirmwareService {
	/// <summary>
	/// Parsed once: the host-mapped CDN base with the id appended, so id 42 formats to that base
	/// followed by "42".
	/// </summary>
	private static readonly CompositeFormat FirmwareCdnUrlFormat = CompositeFormat.Parse(WebService.TelvonexEndpoints.OnHost("https://cdn.vendor.example/firmwares/") + "{0}");

	private readonly IWebUserAgentConfiguration webUserAgentConfiguration;
	private string apiKey;
	private string baseUrl;
	private string userAgent;

	public FirmwareService(IWebUserAgentConfiguration webUserAgentConfiguration) {
		this.webUserAgentConfiguration = webUserAgentConfiguration;
	}

	public void Initialize(string key, string basePart) {
		// Rejects unparsable, relative and non-HTTPS values, such as an http URL, before any field
		// is assigned, so an earlier configuration stays in place.
		if(!Uri.TryCreate(basePart, UriKind.Absolute, out var uri) || uri.Scheme != Uri.UriSchemeHttps) {
			throw new HttpRequestException("Firmware base URL must be a valid absolute HTTPS URI, but was: '" + basePart + "'");
		}

		this.apiKey = key;
		this.baseUrl = basePart;
		this.userAgent = webUserAgentConfiguration.GetUserAgent();
	}

	public Task<IReadOnlyList<FirmwareInfo>> GetFirmwaresAsync(CancellationToken ct) {
		// An empty list adds no hwId parameters, so the query has no hardware filter.
		return GetFirmwaresAsync(new List<string>(), ct);
	}

	public async Task<IReadOnlyList<FirmwareInfo>> GetFirmwaresAsync(IReadOnlyList<string> hardwareIds, CancellationToken ct) {
		using(var client = new HttpClient()) {
			if(client.DefaultRequestHeaders?.Accept is null) {
				Log.Warn($"Get firmwares failed: {nameof(client.DefaultRequestHeaders)} is null");
				return new List<FirmwareInfo>();
			}

			client.DefaultRequestHeaders.UserAgent.ParseAdd(userAgent);
			client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", this.apiKey);

			var response = await client.GetAsync(GetFirmwareUri(hardwareIds), ct);
			if(response is null) {
				Log.Warn($"Get firmwares failed: response is null");
				return new List<FirmwareInfo>();
			}

			// Every non-success branch ends in the HttpRequestException from
			// EnsureSuccessStatusCode, either inside the branch or at the final check below; the
			// parsed body only adds log detail. A malformed body raises JsonException, which is
			// logged and swallowed so the status exception still follows.
			if(!response.IsSuccessStatusCode) {
				if(response.Content is null) {
					Log.Warn($"Get firmwares failed {response.StatusCode}");
					response.EnsureSuccessStatusCode();
				}
				var errorJson = await response.Content.ReadAsStringAsync(ct);
				if(string.IsNullOrEmpty(errorJson)) {
					Log.Warn($"Get firmwares failed {response.StatusCode}. Failed to parse error.");
					response.Content?.Dispose();
					response.EnsureSuccessStatusCode();
				}
				try {
					var errorContent = JsonConvert.DeserializeObject<JsonErrorContent>(errorJson);
					if(errorContent == null) {
						Log.Warn($"Get firmwares failed {response.StatusCode}, errorContent is null");
						response.Content?.Dispose();
						response.EnsureSuccessStatusCode();
					}
					Log.Warn(
						$"Get firmwares failed\n" +
						$"path: {errorContent.Path}\n" +
						$"status: {errorContent.Status}\n" +
						$"error: {errorContent.Error}\n" +
						$"message: {errorContent.Message}\n" +
						$"exception: {errorContent.Exception}\n"
					);
				}
				catch(JsonException je) {
					Log.Warn($"Get firmwares failed {response.StatusCode}. Failed to parse error. {je}");
				}
			}

			response.EnsureSuccessStatusCode();

			if(response.Content is null) {
				return new List<FirmwareInfo>();
			}
			string responseContent;
			try {
				responseContent = await response.Content.ReadAsStringAsync(ct);
			}
			catch(ArgumentException ae) {
				throw new HttpRequestException("Failed to fetch from firmware API", ae);
			}
			var deserialized = JsonConvert.DeserializeObject<JsonContent>(responseContent);

			// A null deserialized object or a missing or empty content array yields an empty list
			// rather than an error.
			if(deserialized?.Content == null ||
			   deserialized.Content.Count == 0) {
				return new List<FirmwareInfo>();
			}

			// Checked up front because Convert reads Hardwares without a null check; one
			// incomplete entry fails the whole call.
			if(deserialized.Content.Any(c => c.Hardwares == null)) {
				throw new HttpRequestException("Incomplete data fetched from firmware API");
			}

			// Null array elements deserialize to null entries, which Convert maps to null and this
			// filter drops.
			return deserialized.Content.Select(Convert).Where(r => r != null).ToList();
		}
	}

	public async Task DownloadFirmwareAsync(
		string path,
		Stream destination,
		IProgress<double> progress,
		CancellationToken ct,
		long? maxSize = null
	) {
		using(var client = new HttpClient()) {
			client.DefaultRequestHeaders.UserAgent.ParseAdd(userAgent);
			// Only the user agent is set; unlike the catalogue request, no bearer token is sent.
			await client.DownloadAsync(path, destination, progress, maxSize, ct);
		}
	}

	public async Task DownloadAsync(
		int firmwareId,
		Stream destination,
		IProgress<double> progress,
		CancellationToken ct,
		long? maxSize = null
	) {
		using(var client = new HttpClient()) {
			client.DefaultRequestHeaders.UserAgent.ParseAdd(userAgent);
			var firmwareUrl = string.Format(CultureInfo.InvariantCulture, FirmwareCdnUrlFormat, firmwareId);
			await client.DownloadAsync(firmwareUrl, destination, progress, maxSize, ct);
		}
	}

	/// <summary>
	/// Flattens each nested hardware object to its hwId string. A null entry gives null, and
	/// Hardwares must be non-null.
	/// </summary>
	internal static FirmwareInfo Convert(JsonFirmwareInfo f) {
		if(f == null) {
			return null;
		}

		return new FirmwareInfo(
			f.Id,
			f.Hardwares.Select(h => h.HardwareId).ToList(),
			f.Version,
			f.Path,
			f.Track,
			f.Hash,
			f.IsLatest,
			f.ReleaseNotesPath
		);
	}

	private Uri GetFirmwareUri(IReadOnlyList<string> hardwareIds) {
		// Asks for page 0 with int.MaxValue as the page size, sorted by id ascending. For ids A
		// and B the base URL gets
		// ?page=0&size=2147483647&sortDirection=ASC&sortField=id&hwId=A&hwId=B.
		var initialPart = "?page=0&size=" + int.MaxValue + "&sortDirection=ASC&sortField=id";
		var uri = this.baseUrl + initialPart;

		uri = hardwareIds.Aggregate(uri, (current, hardwareId) => current + "&hwId=" + hardwareId);

		return WebService.TelvonexEndpoints.OnHost(new Uri(uri));
	}
}
