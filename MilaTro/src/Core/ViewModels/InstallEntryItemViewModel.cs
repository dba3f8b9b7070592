/*
 * Wraps one install entry for MvvmCross binding and records whether it has any children,
 * recomputed each time the entry is assigned.
 */
using System.Linq;
using MvvmCross.ViewModels;
using MilaTro.Core.Models.Interfaces;

namespace MilaTro.Core.ViewModels
{
	public class InstallEntryItemViewModel : MvxViewModel
	{
		public IInstallEntry _installEntry;
		private bool hasSubEntries;

		public IInstallEntry InstallEntry
		{
			get { return _installEntry; }
			set
			{
				SetProperty(ref _installEntry, value, "InstallEntry");
				// This writes the backing field directly, so no HasSubEntries change notification
				// is raised here.
				hasSubEntries = value.Children.Any();
			}
		}

		public InstallEntryItemViewModel(IInstallEntry installEntry)
		{
			InstallEntry = installEntry;
		}

		public bool HasSubEntries
		{
			get => hasSubEntries;
			set
			{
				SetProperty(ref hasSubEntries, value, "HasSubEntries");
			}
		}
	}
}
