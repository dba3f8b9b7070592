/*
 * Marks an entry as installable or as a standard or language section header.
 */
namespace MilaTro.Core.Models.Enums
{
    public enum InstallEntryType
    {
        Install,
        StandardSectionHeader,
        LanguageSectionHeader
    }
}
