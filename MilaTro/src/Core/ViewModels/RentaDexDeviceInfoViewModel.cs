/*
 * Shows device details for a product. Prepare takes the device's system info and the product out
 * of an MvxBundle whose values were stored as JSON. The getters then expose those two objects to
 * the view for binding.
 */
using MvvmCross.ViewModels;
using MilaTro.Core.Models;
using MilaTro.Core.Models.DeviceOperation;
using MilaTro.Core.Utils;
namespace MilaTro.Core.ViewModels
{
    public class RentaDexDeviceInfoViewModel : MvxViewModel<MvxBundle>
    {

        private Product _product;
        private RentaDexSystemInfo rentaDexSystemInfo;
        public override void Start()
        {
            base.Start();
        }

        public override void Prepare(MvxBundle parameters)
        {
            // Without a "systemInfo" entry, rentaDexSystemInfo stays null, and every getter below
            // except ProductImage depends on it. Checking the key first keeps a null string away
            // from the deserializer.
            if (parameters.Data.ContainsKey("systemInfo"))
            {
                rentaDexSystemInfo = parameters.Read<RentaDexSystemInfo>("systemInfo");
            }
            // The product was written as JSON under "product".
            _product = parameters.Read<Product>("product");
        }

        public Android.Graphics.Drawables.Drawable ProductImage
        {
            get
            {
                // ProductImage needs a "product" entry in the bundle, because Prepare reads it
                // without checking the key.
                return _product.ImageSrc;
            }
        }
        public string ProductName
        {
            get
            {
                return rentaDexSystemInfo.ProductName;
            }
        }

        public string ProductNumber
        {
            get
            {
                return rentaDexSystemInfo.ProductNumber;
            }
        }

        public string SerialNumber
        {
            get
            {
                return rentaDexSystemInfo.SerialNumber;
            }
        }

        public string FirmwareVersion
        {
            get
            {
                // The firmware fields come from the nested System object, so that object must also
                // be present after deserialization.
                return rentaDexSystemInfo.System.FirmwareVersion;
            }
        }

        public string FirmwareDate
        {
            get
            {
                return rentaDexSystemInfo.System.FirmwareDate;
            }
        }
        public string FirmwareWarranty
        {
            get
            {
                return rentaDexSystemInfo.System.FirmwareWarranty;
            }
        }
    }
}
