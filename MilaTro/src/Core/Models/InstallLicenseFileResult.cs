/*
 * Carries the outcome of installing a license file as two flags: whether the file was installed,
 * and whether it is an unlicensed license. Both start false until a caller sets them.
 */
namespace MilaTro.Core.Models
{
    public class InstallLicenseFileResult
    {
        private bool _licenseFileInstalled;
        private bool _isUnlicensedLicense;

        public InstallLicenseFileResult()
        {
            LicenseFileInstalled = false;
            IsUnlicensedLicense = false;
        }

        public bool LicenseFileInstalled
        {
            get { return _licenseFileInstalled; }
            set { _licenseFileInstalled = value; }
        }

        public bool IsUnlicensedLicense
        {
            get { return _isUnlicensedLicense; }
            set { _isUnlicensedLicense = value; }
        }
    }
}
