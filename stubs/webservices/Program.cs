// STAND-IN, not part of the product: the vendor's web services can't be had, so this small ASP.NET Core app answers
// the JSON, REST and SOAP calls that 007_TelvonexWeb's clients make, from its own in-memory state, on 127.0.0.1.
// Start: dotnet run --project stubs/webservices -- --urls http://127.0.0.1:19080 --client KEY:SECRET
//        [--turn 127.0.0.1:13478 --turn-user USER --turn-password PASSWORD] [--firmware DIR]
// and point the clients at it with TELVONEX_WEB_HOST=http://127.0.0.1:19080.
namespace Telvonex.Stubs.WebServices;

public static class Program
{
    public static void Main(string[] args)
    {
        var options = StandInOptions.Parse(args);
        var app = StandInApp.Build(options.Url, options);
        Console.WriteLine($"web services stand-in listening on {options.Url}");
        app.Run();
    }
}
