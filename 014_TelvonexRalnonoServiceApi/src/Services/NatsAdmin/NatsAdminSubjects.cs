/*
 * Holds the subject name for sync-components requests, built anew on every read from four segments
 * by SubjectUtils.BuildSubjectHierarchy; the owner and user channel factories both use it, so both
 * sides meet on one subject.
 */
#pragma warning disable SA1118

using System.Diagnostics.CodeAnalysis;
using Telvonex.Ralnono.ServiceApi.Services.Common;

namespace Telvonex.Ralnono.ServiceApi.Services.NatsAdmin;

[SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "Alex Moreno: SubjectUtils.BuildSubjectHierarchy call not startin on the same line as the opening paranthesis.")]
internal static class NatsAdminSubjects
{
    public static string SyncComponentsRequestSubject => SubjectUtils.BuildSubjectHierarchy(new string[]
    {
        "natsadmin", "component", "sync-components-requests", "v1"
    });
}
