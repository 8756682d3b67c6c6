/*
 * Collects the literal parameter values written into action configurations. All of them, including
 * the numeric ones, are kept as strings so they can go into parameter text unchanged.
 */
namespace IxtaLin.ActionRules.Private.Api.ActionConfiguration;

internal static class ActionValueApi
{
    public const string Once = "once";
    public const string Forever = "forever";
    public const string Low = "low";
    public const string High = "high";

    public const string One = "1";
    public const string Zero = "0";
    public const string MinusOne = "-1";

    public const string On = "on";
    public const string Off = "off";
    public const string Auto = "auto";
    public const string None = "none";

    public const string Green = "green";
    public const string Red = "red";
    public const string Amber = "amber";

    public const string Empty = "";

    /// <summary>
    /// This is a char, not a string, so it suits splitting or joining a list of colors.
    /// </summary>
    public const char ColorSeparator = ',';

    public const string Yes = "yes";
    public const string No = "no";
  }
