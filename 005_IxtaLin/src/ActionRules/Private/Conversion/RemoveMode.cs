/*
 * Keep is the first member, so a default RemoveMode value keeps.
 */
namespace IxtaLin.ActionRules.Private.Conversion;

enum RemoveMode
{
  Keep,
  AlwaysRemove,
  RemoveIfFixed,
  RemoveIfUnlimited
}
