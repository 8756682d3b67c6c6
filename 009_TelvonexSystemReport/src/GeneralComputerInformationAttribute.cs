using System;

namespace Telvonex.SystemReport
{
    /// <summary>
    /// Marks a plugin that reports general information about the computer, not about a product.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class GeneralComputerInformationAttribute : Attribute
    {
    }
}
