namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// The Product appSetting is parsed into this enum by name, ignoring case.
    /// </summary>
    public enum ProductCode
    {
        PLA,
        SIMRAD,
        Lornevia,
        Nav50,
        Standard,
        OP30
    }
}
