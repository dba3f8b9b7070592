/*
 * Represents a named group in an installation tree: a section header holding child install
 * entries, which may themselves be sections, and deriving its compulsory, installation-state,
 * out-of-date and flag values from those children. AddEntry builds the tree by splitting an
 * entry's backslash-separated section path into nested standard sections, creating missing levels
 * and attaching the entry at the deepest one. Setting Selected pushes the value down through every
 * child, so selecting a header selects its whole subtree. Language sections and standard sections
 * summarise their children differently: language sections report the most notable state any
 * descendant has, while standard sections require all descendants to agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.ViewModels;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Models.Interfaces;

namespace MilaTro.Core.Models
{
    /// <summary>
    /// Derives from MvxViewModel so SetProperty can raise change notifications for Selected and
    /// CurrentInstallEntryState.
    /// </summary>
    public class PackageSection : MvxViewModel, IInstallEntry
    {
        string m_Display;
        /// <summary>
        /// Created as a List in the constructor; AddEntry casts it back to List to append, so any
        /// collection assigned through Children needs to be a List for AddEntry to add to it.
        /// </summary>
        IEnumerable<IInstallEntry> m_Children;
        IInstallEntry m_Parent;

        bool m_bIsLanguageSection;
        bool m_bSelected;

        /// <summary>
        /// Written by the CurrentInstallEntryState setter but not read by that property's getter,
        /// which computes from the children; OutOfDate reads it for standard sections.
        /// </summary>
        InstallationState state = InstallationState.NONE;

        public string Display
        {
            get { return m_Display; }
            set
            {
                m_Display= value;
            }
        }

        public string UID
        {
            get
            {
                // Equal to the display name, so two sections with the same name share a UID.
                return this.Display;
            }
        }

        public InstallEntryType EntryType
        {
            get
            {
                // Derived from IsLanguageSection on every read, so changing that flag also changes
                // how AddEntry's lookup sees this section.
                return IsLanguageSection ? InstallEntryType.LanguageSectionHeader : InstallEntryType.StandardSectionHeader;
            }
        }

        public IEnumerable<IInstallEntry> Children
        {
            get
            {
                return m_Children;
            }
            set
            {
                m_Children = value;
            }
        }

        public IInstallEntry Parent
        {
            get
            {
                return m_Parent;
            }
            set
            {
                m_Parent = value;
            }
        }


        public PackageSection(string name, bool languageSection)
        {
            // Null or empty names throw, so every section has a non-empty Display for AddEntry's
            // path lookup to match against.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("The value of name is " + name);
            }

            this.Display = name;
            this.Children = new List<IInstallEntry>();

            this.IsLanguageSection = languageSection; 
        }

        public bool IsLanguageSection
        {
            get
            {
                return m_bIsLanguageSection;
            }
            set
            {
               m_bIsLanguageSection = value;
            }
        }

        public bool Selected
        {
            get
            {
                return m_bSelected;
            }
            set
            {
                // Notification is raised first, then the value is pushed down; the loop runs even
                // when the value is unchanged.
                SetProperty(ref m_bSelected, value, "Selected");

                if (this.Children != null)
                {
                    // Child sections repeat this in their own setter, so the value reaches every
                    // entry in the subtree.
                    foreach (IInstallEntry entry in this.Children)
                    {
                        entry.Selected = value;
                    }
                }
            }
        }

        public bool Compulsory
        {
            get
            {
                if (this.Children != null)
                {
                    // A language section is compulsory as soon as any one child is.
                    if (IsLanguageSection)
                    {
                        foreach (IInstallEntry entry in this.Children)
                        {
                            if (entry.Compulsory)
                            {
                                return true;
                            }
                        }

                        return false;

                    }
                    else
                    {
                        // A standard section stays compulsory unless some child is neither
                        // compulsory nor already UPTO_DATE or DOWNGRADE; with an empty child list
                        // the loop never runs and the result is true.
                        foreach (IInstallEntry entry in this.Children)
                        {
                            if (!entry.Compulsory && entry.CurrentInstallEntryState != InstallationState.UPTO_DATE
                                && entry.CurrentInstallEntryState != InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED)
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                    
                }

                // Reached only when Children is null.
                return false;
            }
        }

        public InstallationState CurrentInstallEntryState
        {
            get
            {
                if (this.Children != null)
                {
                    if (this.IsLanguageSection)
                    {
                        // Checks run in priority order, so a language section with one
                        // JUST_INSTALLED child and one OUTOF_DATE child reports JUST_INSTALLED; an
                        // empty child list matches none of the four and falls through to NONE.
                        if (GetAnyCurrentInstallEntryState(Children, InstallationState.JUST_INSTALLED))
                        {
                            return InstallationState.JUST_INSTALLED;
                        }
                        else if(GetAnyCurrentInstallEntryState(Children, InstallationState.OUTOF_DATE))
                        {
                            return InstallationState.OUTOF_DATE;
                        }
                        else if (GetAnyCurrentInstallEntryState(Children, InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED))
                        {
                            return InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED;
                        }
                        else if (GetAnyCurrentInstallEntryState(Children, InstallationState.UPTO_DATE))
                        {
                            return InstallationState.UPTO_DATE;
                        }
                        
                    }
                    else
                    {
                        // An empty child list passes this all-match check and yields UPTO_DATE.
                        // Example: children [UPTO_DATE, DOWNGRADE] fail here but pass the next
                        // check, giving DOWNGRADE.
                        if (GetCurrentInstallEntryState(Children, InstallationState.UPTO_DATE))
                        {
                            return InstallationState.UPTO_DATE;
                        }
                        else if (GetCurrentInstallEntryState(Children, InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED, InstallationState.UPTO_DATE))
                        {
                            return InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED;
                        }
                        else if (GetCurrentInstallEntryState(Children, InstallationState.JUST_INSTALLED)
                            || GetCurrentInstallEntryState(Children, InstallationState.UPTO_DATE, InstallationState.JUST_INSTALLED) || GetCurrentInstallEntryState(Children, InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED, InstallationState.JUST_INSTALLED))
                        {
                            // Reached for all JUST_INSTALLED, or JUST_INSTALLED mixed only with
                            // UPTO_DATE or only with DOWNGRADE; a mix of all three, or any other
                            // state, falls through to NONE.
                            return InstallationState.JUST_INSTALLED;
                        }
                    }
                    
                }

                return InstallationState.NONE; 
            }
            set
            {
                // Stores the value and raises the change notification; later reads still recompute
                // from the children.
                SetProperty(ref state, value, "CurrentInstallEntryState");
            }
        }

        public bool OutOfDate
        {
            // Standard sections answer from the stored state field, last written through the
            // CurrentInstallEntryState setter, rather than from their children.
            get
            {
                // If one of the entries is out of date, then return true
                if (IsLanguageSection)
                {
                    foreach(IInstallEntry entry in this.Children)
                    {
                        if(entry.OutOfDate)
                        {
                            return true; 
                        }
                    }
                    return false;
                }
                else
                    return state == InstallationState.OUTOF_DATE;
            }
        }
        /// <summary>
        /// Checks if all children of section (and their children) are in the given state
        /// </summary>
        public bool GetCurrentInstallEntryState(IEnumerable<IInstallEntry> children, InstallationState installationState)
        {
            // Every direct child must match before any recursion; an empty collection has 0
            // matches out of 0 and returns true. Example: [UPTO_DATE leaf, UPTO_DATE section with
            // one OUTOF_DATE child] passes this count check, but the recursive call on the
            // section's children returns false.
            List<IInstallEntry> installEntry = children.Where(a => a.CurrentInstallEntryState == installationState).ToList();
            if (installEntry != null && installEntry.Count == children.ToList().Count)
            {
                bool status = true;
                foreach (IInstallEntry entry in children)
                {
                    if (entry.Children != null)
                    {
                        // A child with an empty list passes trivially, so only a descendant in
                        // another state makes the result false.
                        status = GetCurrentInstallEntryState(entry.Children, installationState);
                    }
                    if(!status)
                        break;
                }

                return status;
            }
            return false;
        }

        /// <summary>
        /// Checks if all children of section (and their children) are in one of the two given states
        /// </summary>
        public bool GetCurrentInstallEntryState(IEnumerable<IInstallEntry> children, InstallationState installationState1, InstallationState installationState2)
        {
            // Same rule as the one-state overload but each entry may be in either state, so
            // [UPTO_DATE, DOWNGRADE] passes for the pair (DOWNGRADE, UPTO_DATE) and the recursion
            // accepts the same pair at every depth.
            List<IInstallEntry> installEntry = children.Where(a => a.CurrentInstallEntryState == installationState1 || a.CurrentInstallEntryState == installationState2).ToList();
            if (installEntry != null && installEntry.Count == children.ToList().Count)
            {
                bool status = true;
                foreach (IInstallEntry entry in children)
                {
                    if(entry.Children != null)
                    {
                        status = GetCurrentInstallEntryState(entry.Children, installationState1, installationState2);
                    }
                    if(!status)
                        break;
                }

                return status;
            }
            return false;
        }

        public bool GetAnyCurrentInstallEntryState(IEnumerable<IInstallEntry> children, InstallationState installationState)
        {
            // An entry matches when at least one item at this level is in the state and that item
            // has either no children or a match below it; an empty collection returns
            // false.
            List<IInstallEntry> installEntry = children.Where(a => a.CurrentInstallEntryState == installationState ).ToList();
            if (installEntry != null && installEntry.Count > 0)
            {
                bool status = false;
                foreach (IInstallEntry entry in installEntry)
                {
                    status = true;
                    if (entry.Children != null && entry.Children.Count() > 0)
                    {
                        // Example: a JUST_INSTALLED section whose only child is UPTO_DATE yields
                        // false here, so the loop moves on to the next JUST_INSTALLED sibling
                        // instead of returning.
                        status = GetAnyCurrentInstallEntryState(entry.Children, installationState);
                    }
                    if(status)
                        break;
                }

                return status;
            }
            return false;
        }

        public bool DefaultOff
        {
            get
            {
                // True when any direct child reports DefaultOff; null or empty children give
                // false.
                if (this.Children != null)
                {
                    foreach (IInstallEntry entry in this.Children)
                    {
                        if (entry.DefaultOff)
                        {
                            return true;
                        }
                    }

                    return false;
                }

                else return false;
            }
        }

        public bool HiddenComponent
        {
            get
            {
                // Same any-child rule as DefaultOff, applied to HiddenComponent.
                if (this.Children != null)
                {
                    foreach (IInstallEntry entry in this.Children)
                    {
                        if (entry.HiddenComponent)
                        {
                            return true;
                        }
                    }

                    return false;
                }

                else return false;
            }
        }

        public bool IsEnableSubscriptionPart
        {
            get
            {
                if (this.Children != null)
                {
                    // Same any-child rule, applied to the subscription flag.
                    foreach (IInstallEntry entry in this.Children)
                    {
                        if (entry.IsEnableSubscriptionPart)
                        {
                            return true;
                        }
                    }

                    return false;
                }

                else return false;
            }
        }

        public bool AllowComponentReinstall
        {
            // Sections always report false, whatever their children allow.
            get { return false; }
        }

        public void AddEntry(IInstallEntry installEntry)
        {
            // The direct cast throws InvalidCastException when given anything other than an
            // InstallEntry, including another PackageSection.
            InstallEntry entry = (InstallEntry)installEntry;

            string uid = entry.Section;
            PackageSection parent = this;
            if (!string.IsNullOrEmpty(uid))
            {
                // Each backslash-separated segment of the entry's section becomes one nested section
                // level; for "A\B" the entry ends up under section A, then under its child section
                // B, creating either level only when missing.
                string[] sections = uid.Split('\\');

                for (int i = 0; i < sections.Length; i++)
                {
                    // Only standard section headers with the exact, case-sensitive name are
                    // reused, so a language section with the same name is never matched and a
                    // separate standard section is created beside it.
                    PackageSection section = (PackageSection)parent.Children.FirstOrDefault(n => n.Display.Equals(sections[i]) && n.EntryType == InstallEntryType.StandardSectionHeader);

                    if (section == null)
                    {
                        section = new PackageSection(sections[i], false);
                        (parent.Children as List<IInstallEntry>).Add(section);
                        // Back-link lets the new section reach its ancestor; the next iteration
                        // then searches inside this section.
                        section.Parent = parent;
                    }
                    parent = section;
                }
            }

            // Only entries without children are attached (the XML reader gives every entry a
            // list); an entry carrying its own children is routed through the path loop but never
            // added to any section.
            if (entry.Children == null || !entry.Children.Any())
            {
                ((List<IInstallEntry>)parent.Children).Add(entry);
                // An entry with an empty section path lands directly under this section.
                entry.Parent = parent;
            }
        }

        public string ConfigUISettingName
        {
            // Sections always return null here.
            get { return null; }
        }
    }
}
