/*
 * Performs the install actions for one entry, optionally forced, and reports status text, integer
 * progress, a result message with a flag and network errors through assignable callbacks. It also
 * says whether receiver info must be queried again after installing.
 */
namespace MilaTro.Core.Processors.Interfaces
{
    using System;
    using System.Threading.Tasks;

    using MilaTro.Core.Models;
    using MilaTro.Core.Models.Interfaces;

    public interface IInstallActionable
    {
        Task<bool> PerformActions(IInstallEntry installEntry, bool forceInstallAction);

        Action<string> UpdateActionStatus { get; set; }

        Action<int> UpdateActionProgress { get; set; }

        Action<string, bool> UpdateActionResult { get; set; }

        Action<Error> ShowNetworkErrorDialog { get; set; }

        Action CancelInstalltion { get; }

        bool RequiresRequeryOfReceiverInfoAfterInstall { get; }
    }
}
