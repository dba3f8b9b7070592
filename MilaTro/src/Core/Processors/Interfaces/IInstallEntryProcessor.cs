/*
 * Executes a tree of entries, reporting status, integer progress and a text-plus-flag result
 * through callbacks.
 */
namespace MilaTro.Core.Processors.Interfaces
{
    using System;

    public interface IInstallEntryProcessor
    {
        void ExecuteTree();

        Action<string> UpdateStatus { get; set; }

        Action<int> UpdateProgress { get; set; }

        Action<string, bool> UpdateResult { get; set; }
    }
}
