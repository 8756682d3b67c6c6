/*
 * Finds every concrete, non-generic, non-interface class in this library's assembly that
 * implements IApiInfo, so abstract bases such as ApiInfoBase are skipped. It instantiates each
 * one, sorts them by Title, and keeps the result in a Lazy. The reflection scan therefore runs
 * only on the first access of SupportedApis.
 */
using System.Reflection;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi;

public static class SupportedApiInfoProvider
{
    private static readonly Lazy<IReadOnlyList<IApiInfo>> SupportedApiInfos = new(CreateApiInfoList);

    public static IReadOnlyList<IApiInfo> SupportedApis => SupportedApiInfos.Value;

    private static IReadOnlyList<IApiInfo> CreateApiInfoList()
    {
        // Activator.CreateInstance needs a public parameterless constructor. An IApiInfo class
        // without one makes that first access of SupportedApis throw.
        return GetClassesImplementingIApiInfo().Select(apiInfoClassType => (IApiInfo)Activator.CreateInstance(apiInfoClassType)!)
                                               .OrderBy(apiInfo => apiInfo.Title)
                                               .ToList();
    }

    private static IEnumerable<Type> GetClassesImplementingIApiInfo()
    {
        Assembly thisLibraryAssembly = typeof(SupportedApiInfoProvider).Assembly;
        Type apiInfoType = typeof(IApiInfo);
        return thisLibraryAssembly.GetTypes()
                                  .Where(type => apiInfoType.IsAssignableFrom(type))
                                  .Where(type => !type.IsAbstract && !type.IsGenericTypeDefinition && !type.IsInterface)
                                  .ToList();
    }
}
