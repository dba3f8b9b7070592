/*
 * Two independent claim-once flags act as in-process gates. A Claim method returns true only for
 * the first caller, and then false until the matching flag is cleared by a release or reset.
 */
namespace MilaTro.Core.Utils
{
    public static class EntitlementsMutexClass
    {
        static bool entitlementsMutexClaimed = false;
        static bool activationLockClaimed = false;
        /// <summary>
        /// The caller that gets true owns the entitlements flag and must release it; every later
        /// call gets false.
        /// </summary>
        public static bool ClaimEntitlementsMutex ()
        {
            if (entitlementsMutexClaimed)
                return false;
            entitlementsMutexClaimed = true;
            return true;
        }

        public static bool ClaimActivationLock()
        {
            if (activationLockClaimed)
                return false;
            activationLockClaimed = true;
            return true;
        }

        public static void ResetEntitlementsMutex()
        {
            activationLockClaimed = false;
            entitlementsMutexClaimed = false;
        }

        /// <summary>
        /// This goes through ResetEntitlementsMutex, so releasing the entitlements flag also clears
        /// the activation lock.
        /// </summary>
        public static void ReleaseEntitlementsMutex()
        {
            ResetEntitlementsMutex();
        }
        public static void ReleaseActivationLock()
        {
            activationLockClaimed = false;
        }

    }
}
