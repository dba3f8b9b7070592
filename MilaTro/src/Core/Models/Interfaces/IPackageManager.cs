/*
 * Queries a package by name for its existence, integer version code and version name.
 */
namespace MilaTro.Core.Models.Interfaces
{
    public interface IPackageManager
    {
        bool DoesPackageExist(string packageName);

        int GetPackageVersionCode(string packageName);

        string GetPackageVersionName(string packageName);
    }
}
