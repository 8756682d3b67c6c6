/*
 * Shared trigger shapes used by the sibling ComponentTrigger message namespaces. Groups, triggers
 * and instances are linked by the same ComponentId and GroupId strings, and an instance shares
 * TriggerId with its TriggerV1. A TriggerV1 nests a list of TriggerParameterV1, and each parameter
 * nests its enumeration options, so one trigger carries its whole parameter tree. Every map and
 * list property starts as an empty collection instead of null, while the id strings start as null.
 */
namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.Common.V1.Models;

public class TriggerEnumerationParameterOptionV1
{
    public string? OptionId { get; set; }
    public int Order { get; set; }
    public IReadOnlyDictionary<string, string> Names { get; set; } = new Dictionary<string, string>();
}

public class TriggerGroupV1
{
    public string? GroupId { get; set; }
    public string? ComponentId { get; set; }
    public string? HelpTopicId { get; set; }

    public IReadOnlyDictionary<string, string> Names { get; set; } = new Dictionary<string, string>();
    public IReadOnlyDictionary<string, string> Descriptions { get; set; } = new Dictionary<string, string>();
}

public class TriggerInstanceV1
{
    public int InstanceId { get; set; }
    public string? TriggerId { get; set; }
    public string? GroupId { get; set; }
    public string? ComponentId { get; set; }
    public bool Enabled { get; set; }
    public IReadOnlyDictionary<string, string> ParameterValues { get; set; } = new Dictionary<string, string>();
}

public class TriggerParameterV1
{
    public string? ParameterId { get; set; }
    public int Order { get; set; }
    public TriggerParameterTypeV1 Type { get; set; }
    public int? MinRange { get; set; }
    public int? MaxRange { get; set; }
    public string? DefaultOptionId { get; set; }
    public int? DefaultValue { get; set; }
    public IReadOnlyDictionary<string, string> Names { get; set; } = new Dictionary<string, string>();
    /// <summary>
    /// Options and the range and default fields exist on every parameter whatever its Type. Nothing
    /// in this class ties them to Type or checks that MinRange is at most MaxRange.
    /// </summary>
    public IReadOnlyList<TriggerEnumerationParameterOptionV1> Options { get; set; } = new List<TriggerEnumerationParameterOptionV1>();
}
   
public class TriggerV1
{
    public string? TriggerId { get; set; }
    public string? GroupId { get; set; }
    public string? ComponentId { get; set; }
    public IReadOnlyDictionary<string, string> Names { get; set; } = new Dictionary<string, string>();
    public IReadOnlyList<TriggerParameterV1> Parameters { get; set; } = new List<TriggerParameterV1>();
}
