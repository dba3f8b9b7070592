/*
 * Describes one product with plain serialized properties, and derives a family key, a family
 * display name, a cached ProductConfig and an image from Key and Display. Derived members carry
 * JsonIgnore and XmlIgnore, so only the plain properties round-trip through serialization.
 * ImageSrc resolves IPlatformSupport from the MvvmCross container on each read, so that service
 * must be registered first.
 */
using System;
using System.Xml.Serialization;
using Android.Graphics.Drawables;
using MvvmCross;
using Newtonsoft.Json;
using MilaTro.Core.Utils.Interfaces;

namespace MilaTro.Core.Models;

public class Product
{
    public string Display { get; set; }

    public string Key { get; set; }

    public string WarrantyTag { get; set; }

    public string LicensingMethod { get; set; }

    public string Division { get; set; }

    public string DivisionRootUrl { get; set; }

    private bool _isDemoProduct;

    public bool IsDemoProduct
    {
        get
        {
            return _isDemoProduct;
        }

        set
        {
            _isDemoProduct = value;
        }
    }

    /// <summary>
    /// Not serialized; derived on each read from Key, so a null Key throws here. Keys starting with
    /// "brimetoaccess" or "SPReceiver" (any case) collapse into one family key.
    /// </summary>
    [JsonIgnore]
    [XmlIgnore]
    public string ProductFamilyKey
    {
        get
        {
            if (Key.StartsWith("brimetoaccess", StringComparison.CurrentCultureIgnoreCase))
                return "brimetoaccess";

            if (Key.StartsWith("SPReceiver", StringComparison.CurrentCultureIgnoreCase))
                return "Receiver";

            return Key;
        }
    }

    /// <summary>
    /// Uses the same prefix checks as ProductFamilyKey but returns display text, falling back to
    /// Display for other keys; a null Key throws here as well.
    /// </summary>
    [JsonIgnore]
    [XmlIgnore]
    public string ProductFamilyDisplayName
    {
        get
        {
            if (Key.StartsWith("brimetoaccess", StringComparison.CurrentCultureIgnoreCase))
                return "Brimeto Access";

            if (Key.StartsWith("SPReceiver", StringComparison.CurrentCultureIgnoreCase))
                return "Receiver";

            return Display;
        }
    }

    private bool _licensedForProduct;

    public bool LicensedForProduct
    {
        get
        {
            return _licensedForProduct;
        }

        set
        {
            _licensedForProduct = value;
        }
    }

    [JsonIgnore]
    [XmlIgnore]
    private ProductConfig _productConfig;

    [JsonIgnore]
    [XmlIgnore]
    public ProductConfig Config
    {
        get
        {
            // Built once on first read and then cached; later changes to this product's properties
            // do not rebuild it.
            if (_productConfig == null)
            {
                _productConfig = new ProductConfig();
                _productConfig.InitialiseProductConfig(this);
            }

            return _productConfig;
        }
    }

    [JsonIgnore]
    [XmlIgnore]
    public Drawable ImageSrc
    {
        get
        {
            // Not cached: each read asks the platform service again for the image matching
            // Display.
            return Mvx.IoCProvider.Resolve<IPlatformSupport>().GetDisplayImage(Display);
        }
    }
}
