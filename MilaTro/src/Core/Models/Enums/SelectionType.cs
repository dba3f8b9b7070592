/*
 * Two selection choices; the Description attribute gives a spaced display label for updates.
 */
namespace MilaTro.Core.Models.Enums
{
    using System.ComponentModel;

    public enum SelectionType
    {
        [Description("Install Updates")]
        Install_Updates,

        Licenses
    }
}
