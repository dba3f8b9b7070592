namespace MilaTro.Core.Processors.Interfaces
{
    using MilaTro.Core.Models.Interfaces;

    /// <summary>
    /// Maps an install entry to the action that installs it.
    /// </summary>
    public interface IInstallActionFactory
    {
        /// <summary>
        /// Used to choose an action for the provided entry
        /// </summary>
        /// <param name="installEntry">An install entry</param>
        /// <returns>An IInstallActionable which can be performed for the entry</returns>
        IInstallActionable ChooseActionForEntry(IInstallEntry installEntry);
    }
}
