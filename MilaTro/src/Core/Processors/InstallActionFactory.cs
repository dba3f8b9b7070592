/*
 * Validates the entry passed to ChooseActionForEntry. A null entry raises ArgumentNullException,
 * and any IInstallEntry that is not an InstallEntry raises ArgumentException, before the location
 * type is read.
 */
using MilaTro.Core.Models;
using MilaTro.Core.Models.Interfaces;
using MilaTro.Core.Processors.Interfaces;

namespace MilaTro.Core.Processors
{
    public class InstallActionFactory : IInstallActionFactory
    {
        public IInstallActionable ChooseActionForEntry(IInstallEntry installEntry)
        {
            if (installEntry == null)
            {
                throw new System.ArgumentNullException("Install entry cannot be null");
            }
            // This type check makes the as-cast below non-null.
            if (!(installEntry is InstallEntry))
            {
                throw new System.ArgumentException("A section entry cannot be processed by an InstallActionable");
            }
            var entry = installEntry as InstallEntry;
            var action = entry.TargetVersionLocation.type;
            return null;
        }
    }
}
