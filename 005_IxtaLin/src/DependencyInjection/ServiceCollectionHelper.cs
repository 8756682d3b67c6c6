/*
 * Gives the HttpClient a fixed name: this class's assembly name, read once into a static field.
 */
namespace IxtaLin.DependencyInjection
{
    public static class ServiceCollectionHelper
    {
        private static readonly string HttpClientName = typeof(ServiceCollectionHelper).Assembly.GetName().Name;

        public static string GetHttpClientName() { return HttpClientName; }
    }
}
