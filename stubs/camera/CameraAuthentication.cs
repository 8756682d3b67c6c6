// Camera stand-in: HTTP authentication as a device does it: a request without valid credentials gets
// 401 with a Basic or a Digest (qop=auth, MD5) challenge whose realm ends with the serial number.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public sealed class CameraAuthentication
{
    private readonly RequestDelegate next;
    private readonly CameraState state;
    private readonly ConcurrentDictionary<string, bool> nonces = new();

    public CameraAuthentication(RequestDelegate next, CameraState state)
    {
        this.next = next;
        this.state = state;
    }

    private string Realm => "Standin_" + state.Options.SerialNumber;

    public async Task InvokeAsync(HttpContext context)
    {
        string authorization = context.Request.Headers.Authorization.ToString();
        if (IsAuthorized(context.Request, authorization))
        {
            await next(context);
            return;
        }

        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
        if (state.Options.Auth == CameraAuth.Digest)
        {
            string nonce = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            nonces[nonce] = true;
            context.Response.Headers.WWWAuthenticate = $"Digest realm=\"{Realm}\", nonce=\"{nonce}\", algorithm=MD5, qop=\"auth\"";
        }
        else
        {
            context.Response.Headers.WWWAuthenticate = $"Basic realm=\"{Realm}\"";
        }
    }

    private bool IsAuthorized(HttpRequest request, string authorization)
    {
        var options = state.Options;
        if (options.Auth == CameraAuth.Basic && authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
        {
            string expected = Convert.ToBase64String(Encoding.UTF8.GetBytes(options.User + ":" + options.Password));
            return authorization.Substring(6).Trim() == expected;
        }

        if (options.Auth == CameraAuth.Digest && authorization.StartsWith("Digest ", StringComparison.OrdinalIgnoreCase))
        {
            var fields = Regex.Matches(authorization, "(\\w+)=(?:\"([^\"]*)\"|([^,\\s]*))")
                .ToDictionary(m => m.Groups[1].Value.ToLowerInvariant(), m => m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value);
            string Field(string name) => fields.TryGetValue(name, out string value) ? value : null;

            string target = request.Path + request.QueryString;
            if (Field("username") != options.User || Field("realm") != Realm || Field("uri") != target || Field("nonce") is not { } nonce || !nonces.ContainsKey(nonce))
            {
                return false;
            }

            string ha1 = Md5($"{options.User}:{Realm}:{options.Password}");
            string ha2 = Md5($"{request.Method}:{Field("uri")}");
            string expected = Md5($"{ha1}:{nonce}:{Field("nc")}:{Field("cnonce")}:{Field("qop")}:{ha2}");
            return Field("response") == expected;
        }

        return false;
    }

    private static string Md5(string text) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
}
