/*
 * Stores one property's shared value for a group of items, plus flags for whether it was edited,
 * whether the items disagreed, and whether the last input was invalid.
 */
namespace Telvonex.UI.Modules.MultipleUnitConfiguration
{
  internal class ItemProperty
  {
    private readonly string targetPropertyName;

    private object internalValue;

    public ItemProperty(object initialValue, bool isDirty, bool isValuesDiffering, object valueDifferenceMarker, string sourcePropertyName, string targetPropertyName)
    {
      internalValue = initialValue;
      IsDirty = isDirty;
      IsValuesDiffering = isValuesDiffering;
      ValueDifferenceMarker = valueDifferenceMarker;
      SourcePropertyName = sourcePropertyName;
      this.targetPropertyName = targetPropertyName;
    }

    public object Value
    {
      get
      {
        return internalValue;
      }
      // Any assignment marks the property dirty and clears the differing flag, even when the same
      // value is written again.
      set
      {
        internalValue = value;
        IsValuesDiffering = false;
        IsDirty = true;
      }
    }

    public bool IsInvalid { get; set; }

    public bool IsValuesDiffering { get; private set; }

    public object ValueDifferenceMarker { get; private set; }

    public bool IsDirty { get; private set; }

    public string SourcePropertyName { get; }

    public string TargetPropertyName
    {
      // A null target name falls back to the source property name.
      get { return targetPropertyName ?? SourcePropertyName; }
    }
  }
}
