/*
 * Describes one node of an install tree, with a display name, an id, an entry kind and links to
 * its parent and children. Flags report selection, compulsory, hidden, default-off and out-of-date
 * status and whether reinstall is allowed. Its install state and selection can be changed.
 */
namespace MilaTro.Core.Models.Interfaces
{
    using System.Collections.Generic;

    using MilaTro.Core.Models.Enums;

    public interface IInstallEntry
    {
        string Display { get; set; }

        string UID { get; }

        InstallEntryType EntryType { get; }

        IEnumerable<IInstallEntry> Children { get; set; }

        IInstallEntry Parent { get; set; }

        bool Selected { get; set; }
        
        bool Compulsory { get; }

        bool OutOfDate { get;  }

        InstallationState CurrentInstallEntryState { get; set; }

        bool DefaultOff { get; }

        bool HiddenComponent { get; }

        bool IsEnableSubscriptionPart { get; }

        bool AllowComponentReinstall { get; }

        string ConfigUISettingName { get; }
    }
}
