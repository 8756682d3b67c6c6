namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.EventCategories;

///<summary>Defines actions with respect to assigning a category</summary>
public enum AssignEventCategoryAction
{
    /// <summary>
    /// Undefined is the default value 0, so an unset action reads as Undefined rather than Add.
    /// </summary>
    Undefined,
    Add,
    Remove
}
