// Example of 007_TelvonexWeb: against the web services stand-in, acquires OAuth credentials, saves a site and lists the sites.
//   dotnet run --project stubs/webservices -- --urls http://127.0.0.1:19080 --client example:secret &
//   TELVONEX_WEB_HOST=http://127.0.0.1:19080 dotnet run --project examples/007_TelvonexWeb -- example secret
using Telvonex.DependencyInjection;
using Telvonex.Web;
using Telvonex.Web.OAuth;
using Telvonex.Web.Sites.Rest.RestSite;

var client = new ClientCredentials(args.ElementAtOrDefault(0) ?? "example", args.ElementAtOrDefault(1) ?? "secret");
var builder = new ContainerBuilder();
builder.RegisterAllTypesInAssemblyOf<OAuthServiceProvider>();
using var container = builder.Build();

try
{
    var endpoints = container.Resolve<ITelvonexOAuthEndpointsService>();
    var oauth = new OAuthServiceProvider().Provide();
    var temporary = await oauth.AcquireTemporaryCredentialsAsync(await endpoints.GetTemporaryCredentialsEndpointAsync(default), client, null, default);

    // The user authorizes the temporary credentials; the stand-in answers with the verifier.
    using var http = new HttpClient();
    var granted = await http.GetStringAsync(await endpoints.GetAuthorizeEndpointAsync(default) + "?oauth_token=" + temporary.Token);
    var verifier = granted.Split('&').Single(p => p.StartsWith("oauth_verifier=")).Substring("oauth_verifier=".Length);
    var token = await oauth.AcquireTokenCredentialsAsync(await endpoints.GetTokenCredentialsEndpointAsync(default), client, temporary, verifier, default);
    Console.WriteLine($"Token credentials: {token.Token}");

    var sites = container.Resolve<ISiteClient>();
    var saved = await sites.SaveSiteAsync("Example site " + DateTime.UtcNow.ToString("HHmmss"), token, default);
    Console.WriteLine($"Saved: {saved.Status}");
    var listed = await sites.GetSitesAsync(token, default);
    foreach (var site in listed.Data?.SiteList ?? Enumerable.Empty<AvailableSiteDto>())
    {
        Console.WriteLine($"Site {site.Id}: {site.Name} (version {site.Version})");
    }
}
catch (TelvonexWebException e)
{
    // A refusal (e.g. a wrong secret) or an unreachable service: its message on one line.
    Console.Error.WriteLine(e.Message.ReplaceLineEndings(" "));
    return 1;
}

return 0;
