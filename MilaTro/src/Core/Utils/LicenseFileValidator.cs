using System.IO;
using System.Security.Cryptography;
using MilaTro.Core.Utils.Interfaces;

namespace MilaTro.Core.Utils
{
    /// <summary>
    /// Checks an installed licence file: it must name this serial and carry a valid signature.
    /// </summary>
    public class LicenseFileValidator
    {
        private readonly string licensePath;
        private readonly string serialNumber;

        public LicenseFileValidator(IPlatformSupport platformSupport, string licensePath, string serialNumber)
        {
            this.licensePath = licensePath;
            this.serialNumber = serialNumber;
        }

        public bool IsValid()
        {
            try
            {
                return File.Exists(licensePath) && new SignedLicenseVerifier("SHA256").VerifyLicenseSignature(File.ReadAllText(licensePath), serialNumber);
            }
            catch (CryptographicException)
            {
                // A signature the verifier's key cannot check is not valid.
                return false;
            }
        }
    }
}
