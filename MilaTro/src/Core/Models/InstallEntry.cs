using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using MilaTro.Core.Utils.Interfaces;
using Android.OS;
using MvvmCross;
using MvvmCross.ViewModels;
using MilaTro.Core.Models.Interfaces;
using MilaTro.Core.Models.Enums;

namespace MilaTro.Core.Models
{
	/// <summary>
	/// Install entry class, represents an element of origins
	/// </summary>
	public class InstallEntry : IInstallEntry, INotifyPropertyChanged
	{
    /// <summary>
    ///  keeps track of current selected install entries in the origins file
    ///  </summary>
    public static int TotalSelected = 0;

    /// <summary>
    /// Gets or sets Total numbers of compulsory entries in origins file
    /// </summary>
    public static int TotalCompulsory = 0;

    /// <summary>
    /// Gets or sets Total numbers of Out of Date entries in origins file 
    /// </summary>
    public static int TotalOutOfDate = 0;

    /// <summary>
    /// Set when package components have versions older that installed.
    /// </summary>
    public static bool IsDowngradeDetected = false;

    /// <summary>
    /// set when the Installer can auto uninstall product on device to make an upgrade
    /// </summary>
    public static bool IsUninstallOldApplicationVersionRequired = false;
    /// <summary>
    /// Indicates the package contains enable subscription parts
    /// </summary>
    public static bool PackageContainsEnableSubscriptionParts = false;
    /// <summary>
    /// Indicates the enable subscription base part is contained in the package
    /// </summary>
    public static bool PackageContainsEnableSubscriptionBasePart = false;
    /// <summary>
    /// List of the enable subscription parts
    /// </summary>
    public static List<string> EnableSubscriptionsParts = new List<string>();
    /// <summary>
    /// Force the restart of dependant application after installation of an enable subscription part is done
    /// </summary>
    public static bool ForceRestartAfterSubscriptionPartsAdded = false;
    /// <summary>
    /// Package contains language node with target_version_location set to a
    /// setting language in Brimeto Tools.  Installs are done one at a time so there
    /// cannot be more than 1 language node that we find.
    /// </summary>
    public static bool PackageContainsSelectedLanguageNodes = false;

    /// <summary>
    /// property changed event
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

		private string currentVersion;
		private InstallationState installationState;
		private string tempDefaultOff;
		private bool setDefaultFirstTime;

		/// <summary>
		/// Gets or sets id attribute of origins element
		/// </summary>
		[XmlAttribute("id")]
		public string Id { get; set;}

		/// <summary>
		/// Gets or sets a Task instance if there is task element
		/// </summary>
		[XmlElement("task")]
		public TaskNode Task { get; set;}

		/// <summary>
		/// Gets or sets files element within origins file
		/// </summary>
		[XmlElement("file")]
		public List<File> Files { get; set; }

		/// <summary>
		/// Gets or sets name element within origins file
		/// </summary>
		[XmlElement("name")]
		public string Display { get; set; }

		/// <summary>
		/// Gets or sets version element within origins file
		/// </summary>
		[XmlElement("version")]
		public string Version { get; set; }

		/// <summary>
		/// Gets or sets description element within origins file
		/// </summary>
		[XmlElement("description")]
		public Description Description { get; set; }

		/// <summary>
		/// Gets or sets list of target_hardware elements within origins file
		/// </summary>
		[XmlElement("target_hardware")]
		public List<TargetHardware> TargetHardwares { get; set; }

		/// <summary>
		/// return true if hw matches any target hardware
		/// </summary>
		public bool HardwareMatchAny(string hw)
		{
			bool found = false;
			// Only entries whose value matches hw, ignoring case, are checked; an empty or missing
			// match list gives false, and a null TargetHardwares throws.
			foreach (TargetHardware act in TargetHardwares.FindAll(a => a.value.Equals(hw, StringComparison.InvariantCultureIgnoreCase)))
			{
				// Entries marked x64 are skipped on a 32-bit OS and x86 entries on a 64-bit OS; an
				// entry with neither attribute fits any OS width.
				if (act.TargetProcessorTypeSpecified && ((act.TargetProcessor_x64 && !System.Environment.Is64BitOperatingSystem) || (act.TargetProcessor_x32 && System.Environment.Is64BitOperatingSystem)))
					continue;
				else
					found = true;

				// Min and max API levels are inclusive: with SdkInt 30, a min of 30 or a max of 30
				// still matches.
				if (act.MinimumAPIVersion != null && act.MinimumAPIVersion > (int)Build.VERSION.SdkInt)
					found = false;

				if (found && act.MaximumAPIVersion != null && act.MaximumAPIVersion < (int)Build.VERSION.SdkInt)
					found = false;

				// The first entry that passes all checks ends the search; a later entry can't undo
				// it.
				if (found)
				{
					return true;
				}
			}
			// Only reached when no entry passed, so this is always false here.
			return found;
		}

		/// <summary>
		/// Gets or sets list of requires elements within origins file
		/// </summary>
		[XmlElement("requires")]
		public List<string> Requires { get; set; }

		/// <summary>
		/// Gets or sets execute_at_completion element within origins file
		/// </summary>
		[XmlElement("execute_at_completion")]
		public string ExecuteAtCompletion { get; set; }

		/// <summary>
		/// Gets or sets package_info_registry_key element within origins file
		/// </summary>
		[XmlElement("package_info_registry_key")]
		public string PackageInfoRegistryKey { get; set; }

		/// <summary>
		/// Gets or sets reboot_required element within origins file
		/// </summary>
		[XmlElement("reboot_required", IsNullable = true)]
		public string TempRebootRequired { get; set; }

		/// <summary>
		/// Gets a bool value indicating whether a reboot is required or not
		/// </summary>
		[XmlIgnore]
		public bool RebootRequired
		{
			get
			{
				// The element's presence alone matters; even an empty or "false" value counts as
				// required.
				return TempRebootRequired != null;
			}
		}

		/// <summary>
		/// Gets or sets compulsory element within origins file
		/// </summary>
		[XmlElement("compulsory", IsNullable = true)]
		public string TempCompulsory { get; set; }

		/// <summary>
		/// Gets or sets a bool value indicating whether install item is compulsory or not
		/// </summary>
		[XmlIgnore]
		public bool Compulsory
		{
			get
			{
				return TempCompulsory != null;
			}
		}

		/// <summary>
		/// Gets or sets hidden_component element within origins file
		/// </summary>
		[XmlElement("hidden_component", IsNullable = true)]
		public string TempHiddenComponent { get; set; }

		/// <summary>
		/// Gets or sets a bool value indicating whether install item is hidden or not
		/// </summary>
		[XmlIgnore]
		public bool HiddenComponent
		{
			get
			{
				return TempHiddenComponent != null;
			}
		}
		
		/// <summary>
		/// returns if current state of install entry is out of date
		/// </summary>
		[XmlIgnore]
		public bool OutOfDate
		{
			get
			{
				return CurrentInstallEntryState == InstallationState.OUTOF_DATE;
			}
		}

		/// <summary>
		/// returns if current state of install entry is downgrade newer version already installed
		/// </summary>
		[XmlIgnore]
		public bool DowngradeVersionDetected
		{
			get
			{
				return CurrentInstallEntryState == InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED;
			}
		}

		/// <summary>
		/// Returns true if component is out of date and an older version is installed and the installer can uninstall it
		/// </summary>
		[XmlIgnore]
		public bool UninstallOldApplicationVersionRequired
		{
			get
			{
				if (CurrentInstallEntryState == InstallationState.OUTOF_DATE)
				{
					// "Not Installed" is the text kept in CurrentVersion for a missing install, so
					// it counts as no old version.
					if (!string.IsNullOrEmpty(CurrentVersion) && !CurrentVersion.CompareTo("Not Installed").Equals(0))
					{
						if (!string.IsNullOrEmpty(Version))
						{
							// Only this one android package gets the uninstall-before-upgrade
							// rule; every other entry returns false.
							if (TargetVersionLocation?.type == "android" && TargetVersionLocation?.Value == "com.brimeto.siteworks")
							{
								System.Version oldVersion = null;
                                if (System.Version.TryParse(CurrentVersion, out oldVersion))
                                {
                                    System.Version newVersion = null;
                                    if (System.Version.TryParse(Version, out newVersion))
                                    {

                                        // Version boundary: it applies only when the installed
                                        // version is below it and the new one is above it, so
                                        // 1.40.0 to 1.45.0 needs an uninstall but 1.45.0 to 1.46.0
                                        // does not, and neither does one equal to the boundary.
                                        System.Version outage_newerThan = new System.Version(1, 44, 22201);  //1.44.22201

                                        // Versions System.Version can't parse, such as "1.2-beta",
                                        // fall through to false without throwing.
                                        if (oldVersion.CompareTo(outage_newerThan) < 0 && newVersion.CompareTo(outage_newerThan) > 0 )
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
						}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Gets or sets check_component_for_downgrade element within origins file
		/// </summary>
		[XmlElement("check_component_for_downgrade", IsNullable = true)]
		public string TempCheckComponent { get; set; }

		/// <summary>
		/// Gets or sets a bool value whether to check component version for downgrade or not
		/// </summary>
		[XmlIgnore]
		public bool CheckComponentForDowngrade
		{
			get
			{
				// This display name always gets the downgrade check even when the element is
				// absent; a null Display throws here.
				return TempCheckComponent != null || Display.CompareTo("Brimeto Access") == 0;
			}
		}

        /// <summary>
        /// Gets or sets enable subscription part that will be fitted in the license file
        /// </summary>
        [XmlElement("enable_subscription_part")]
        public EnableSubscriptionPart EnableSubscriptionPart { get; set; }
        
        /// <summary>
        /// Gets or sets a bool value whether to file is part of an enable subscription part
        /// </summary>
        [XmlIgnore]
        public bool IsEnableSubscriptionPart
        {
            get
            {
                // An element with empty text counts as not being a subscription part.
                return EnableSubscriptionPart != null && !string.IsNullOrEmpty(EnableSubscriptionPart.Value);
            }
        }

		/// <summary>
		/// Gets or sets section element within origins file
		/// </summary>
		[XmlElement("section")]
		public string Section { get; set; }

		/// <summary>
		/// Gets or sets language element within origins file
		/// </summary>
		[XmlElement("language")]
		public Language Language { get; set; }

		/// <summary>
		/// Gets or sets target version location element within origins file
		/// </summary>
		[XmlElement("target_version_location")]
		public TargetVersionLocation TargetVersionLocation { get; set; }

		/// <summary>
		/// Gets a string of the name of ConfigUI Setting if the target_version_location type is tim_config_ui_setting and the value of TargetVersionLocation.Value
		/// or Null if the setting is not used
		/// </summary>
		[XmlIgnore]
		public string ConfigUISettingName
		{
			get
			{
				if (
					TargetVersionLocation != null &&
					TargetVersionLocation.type == "tim_config_ui_setting" &&
					TargetVersionLocation.Value != null) 
				{
					return TargetVersionLocation.Value;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets a unique id for this install item
		/// </summary>
		[XmlIgnore]
		public string UID => "install:" + Id;

		/// <summary>
		/// Gets entry type of origins element
		/// </summary>
		[XmlIgnore]
		public InstallEntryType EntryType => InstallEntryType.Install;

		/// <summary>
		/// Gets a enumerable list of IInstallEntry elements
		/// </summary>
		[XmlIgnore]
		public IEnumerable<IInstallEntry> Children
		{
			get
			{
				return InstallItems.AsEnumerable();
			}
			set
			{
				// Every child must be an InstallEntry, or the cast throws when the list is built;
				// a null value throws.
				InstallItems = value.Cast<InstallEntry>().ToList();
			}
		}

		/// <summary>
		/// Gets instance of parent class of origins element
		/// </summary>
		[XmlIgnore]
		public IInstallEntry Parent { get; set; }

		/// <summary>
		/// Gets or sets install element within origins file
		/// </summary>
		[XmlElement("install")]
		public List<InstallEntry> InstallItems;

		private bool selected;
		/// <summary>
		/// Gets or sets a bool value indicating whether origins element is selected or not
		/// </summary>
		public bool Selected
		{
			get 
			{ 
				return selected;
			}
			set
			{
				// Setting the same value twice neither raises the event nor changes the static
				// count.
				if(selected != value)
				{
					selected = value;
					OnPropertyChanged("Selected");

					// Entries that are up to date, out of date or a downgrade are left out of
					// TotalSelected; the state must already be set before the first change, or the
					// count goes out of balance when the state changes between select and
					// deselect.
					if ((CurrentInstallEntryState == InstallationState.UPTO_DATE ||
						CurrentInstallEntryState == InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED || CurrentInstallEntryState == InstallationState.OUTOF_DATE))
						return;

					// TotalSelected is static and shared across all entries, so it has to be reset
					// before another manifest is loaded.
					if (value)
						TotalSelected += 1;
					else
						TotalSelected -= 1;
				}
			}
		}

		/// <summary>
		/// Gets or sets current installed version of origins element
		/// </summary>
		[XmlIgnore]
		public string CurrentVersion
		{
			get { return currentVersion; }
			set 
			{ 
				currentVersion = value;
				OnPropertyChanged(nameof(CurrentVersion));
			}
		}

		/// <summary>
		/// Gets or sets the InstallationState of this install element.
		/// </summary>
		public InstallationState CurrentInstallEntryState
		{
			get { return installationState; }
			set { installationState = value; }
		}

		/// <summary>
		/// Gets or sets DefaultOff element within origins file
		/// </summary>
		[XmlElement("default_off", IsNullable = true)]
		public string TempDefaultOff
		{
			get
			{
				return tempDefaultOff;
			}
			set
			{
				tempDefaultOff = value;
			}
		}

		/// <summary>
		/// Gets a bool value indicating whether install item is off by default or not
		/// </summary>
		[XmlIgnore]
		public bool DefaultOff
		{
			get
			{
				// The saved ConfigUI choice is read only once per entry; after that the cached
				// value stands even if the setting changes.
				if (TargetVersionLocation != null && TargetVersionLocation.type == "tim_config_ui_setting" && !setDefaultFirstTime)
				{
					IPlatformSupport platformSupport = Mvx.IoCProvider.Resolve<IPlatformSupport>();
                    // A setting that was last selected clears default_off; otherwise it is set to
                    // "true". This overrides any value read from XML.
                    tempDefaultOff = platformSupport.LastConfigUISettingSelected(TargetVersionLocation.Value) ? null : "true";
					setDefaultFirstTime = true;
                }
				// Any language node makes the entry off by default, whatever default_off holds.
				return (TempDefaultOff != null || Language != null);
			}
		}

		/// <summary>
		/// Gets or sets allow_component_reinstall element within origins file
		/// </summary>
		[XmlElement("allow_component_reinstall", IsNullable = true)]
		public string TempAllowComponentReinstall {get;set;}

		/// <summary>
		/// Gets or sets a bool value indicating whether re-installation of component is permitted or not
		/// </summary>
		[XmlIgnore]
		public bool AllowComponentReinstall
		{
			get
			{
				return TempAllowComponentReinstall != null;
			}
		}

		/// <summary>
		/// Called from any property changed to send a message that will be handled by the view
		/// </summary>
		/// <param name="name"></param>
		protected void OnPropertyChanged([CallerMemberName] string name = null)
		{
			// Returns early when nobody listens, so a null event is never invoked.
			if (PropertyChanged == null) return;
			PropertyChanged(this, new PropertyChangedEventArgs(name));
		}
	}
}
