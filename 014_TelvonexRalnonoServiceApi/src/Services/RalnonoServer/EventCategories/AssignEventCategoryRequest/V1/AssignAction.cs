namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.EventCategories.AssignEventCategoryRequest.V1;

///<summary>Defines actions with respect to assigning a category</summary>
public enum AssignAction
{
    /// <summary>
    /// Add is the default value 0, so an unset action reads as Add.
    /// </summary>
    Add,
    Remove
}
