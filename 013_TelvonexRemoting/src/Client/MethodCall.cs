/*
 * Describes one invocation of an interface method: its MethodInfo, its argument array and a
 * CallId, with parameter types and display text computed lazily on first use. ParametersWithNames
 * gives the name-to-value map used for routing. That map leaves out CancellationToken and IResults
 * parameters and blanks RemoteUri ones. GetRemoteResultParameters picks out only the IResults
 * parameters, together with their element type. WithParameters and WithSubCallId build new calls
 * on the same method, so splitting a call keeps or extends its id instead of starting a new one.
 */
using System.Reflection;
using Telvonex.Core;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Server.Attributes;

namespace Telvonex.Remoting.Client;

public class MethodCall
{
    private readonly Lazy<string?> toStringText;
    private readonly Lazy<Type[]> parameterTypes;

    public MethodCall(MethodInfo methodInfo, object?[] parameters) : this(new CallId(), methodInfo, parameters)
    {
    }

    internal MethodCall(CallId callId, MethodInfo methodInfo, object?[] parameters)
    {
        CallId = callId;

        MethodInfo = methodInfo;
        Parameters = parameters;
        // Both lazies run their reflection at most once per instance, on first read, and later
        // reads reuse the cached result.
        parameterTypes = new Lazy<Type[]>(() => GetParameterTypes(methodInfo));
        toStringText = new Lazy<string?>(() => ToMethodCallText(methodInfo, callId));
    }

    public Type? InterfaceType => MethodInfo.DeclaringType;

    public string MethodName => MethodInfo.Name;

    public object?[] Parameters { get; private set; }

    public Type[] ParameterTypes => parameterTypes.Value;

    public Type ReturnType => MethodInfo.ReturnType;

    public bool IsAsync => ReturnType.IsTask();

    internal MethodInfo MethodInfo { get; private set; }

    internal CallId CallId { get; private set; }

    public IDictionary<string, object?> ParametersWithNames()
    {
        var dict = new Dictionary<string, object?>(Parameters.Length);
        
        // Declared parameters are indexed in step with the argument array, so the array must not
        // hold more entries than the method declares.
        var parameterInfos = MethodInfo!.GetParameters();
        for (var i = 0; i < Parameters.Length; i++)
        {
            var paramType = parameterInfos[i].ParameterType;
            // These parameters are left out of the map entirely, unlike RemoteUri parameters
            // below, which keep their name with a null value.
            if (paramType == typeof(CancellationToken) || IsIResultsType(paramType))
            {
                continue;
            }

            if (paramType == typeof(RemoteUri))
            {
                // do not include in routing, could have embedded credentials
                dict[parameterInfos[i].Name!] = null;
                continue;
            }
            
            dict[parameterInfos[i].Name!] = Parameters[i];
        }

        return dict;
    }

    public IDictionary<string, (Type paramType, object? paramValue)> GetRemoteResultParameters()
    {
        var dict = new Dictionary<string, (Type paramType, object? paramValue)>(Parameters.Length);

        var parameterInfos = MethodInfo.GetParameters();
        for (var i = 0; i < Parameters.Length; i++)
        {
            var pType = parameterInfos[i].ParameterType;
            if (pType == typeof(CancellationToken))
            {
                continue;
            }

            // Only the first generic argument is tested, so a parameter of type IResults<Order>
            // yields the entry (Order, argument) and non-generic types are skipped.
            var genericType = pType.GetGenericArguments().FirstOrDefault();
            if (genericType == null)
            {
                continue;
            }

            var resultsType = typeof(IResults<>).MakeGenericType(genericType);
            if (pType.IsAssignableTo(resultsType))
            {
                dict[parameterInfos[i].Name!] = (genericType, Parameters[i]);
            }
        }

        return dict;
    }

    public MethodCall WithParameters(object?[] parameters)
    {
        // The CallId is kept, so every call made from the same original shares its id.
        return new MethodCall(CallId, MethodInfo!, parameters);
    }

    /// <summary>
    /// The declared parameter names, in order.
    /// </summary>
    public IList<string> ParametersNames()
    {
        return MethodInfo.GetParameters().Select(p => p.Name!).ToList();
    }

    /// <summary>
    /// The same call under a sub-context id of this call's id.
    /// </summary>
    public MethodCall WithSubCallId()
    {
        return new MethodCall(new CallId(CallId), MethodInfo, Parameters);
    }

    private static bool IsIResultsType(Type paramType)
    {
        // Same closed IResults<T> test as GetRemoteResultParameters; the check below also accepts
        // the open definition IResults<> itself.
        var genericType = paramType.GetGenericArguments().FirstOrDefault();
        if (genericType != null)
        {
            var resultsType = typeof(IResults<>).MakeGenericType(genericType);
            if (paramType.IsAssignableTo(resultsType))
            {
                return true;
            }
        }

        // Legacy
        if (paramType == typeof(IResults<>))
        {
            return true;
        }

        return false;
    }

    private static string? ToMethodCallText(MethodInfo methodInfo, CallId callId)
    {
        // Produces the method's call text followed by the id in parentheses, as in "<method text>,
        // (<id>)".
        return $"{methodInfo.ToMethodCallText()}, ({callId})";
    }

    private static Type[] GetParameterTypes(MethodInfo methodInfo)
    {
        return methodInfo.GetParameters().Select(p => p.ParameterType).ToArray();
    }

    public override string? ToString()
    {
        return toStringText.Value;
    }
}
