using System;

namespace MilaTro.Core.Models
{
    /// <summary>
    /// Licence state of this device, answered from the licence file the app holds.
    /// </summary>
    public static class TIMService
    {
        public static class CurrentDeviceFeatures
        {
            public static class CurrentDevice
            {
                /// <summary>
                /// True when the device licence lists the product; an unlicensed device is licensed
                /// for nothing.
                /// </summary>
                public static bool IsThisDeviceLicensedForProduct(Product product)
                {
                    License license = StaticProductStateVars.CurrentDeviceLicense;
                    if (product == null || license == null || license.products == null || license.serialNumber == "UNLICENSED")
                    {
                        return false;
                    }
                    return license.products.Exists(p => string.Equals(p.displayName, product.Display, StringComparison.OrdinalIgnoreCase));
                }
            }
        }
    }
}
