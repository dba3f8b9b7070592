/*
 * Lists the brands, with Undefined as the default zero value.
 */
namespace MilaTro.Core.Utils.Interfaces
{
    public enum Brand
    {
        Undefined,
        Brimeto,
        Spectra,
        Debranded
    }
}
