/*
 * Implements IPlatformSupport for Android. It reads device identity from Build, a system property
 * and a vendor serial helper, and it keeps app settings in the default shared preferences.
 * SerialNumber picks among three device-specific sources, each gated by a check that caches its
 * answer in static fields shared by every instance. When no source applies, it falls back to
 * GetValidatedSerialNumber, which stores any real platform serial for later reads. HardwareModel
 * normalizes Build.Model, and the serial gates, the receiver checks and the default update brand
 * all build on it. HardwareModel in turn reads HasBuiltInMB2Receiver, so whether
 * CheckForMB2Receiver has run changes their results.
 */
using System;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Preferences;
using Android.Support.V4.Content;
using Com.Brimeto.Device;
using MvvmCross;
using Brimeto.Logging;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Utils.Interfaces;

namespace MilaTro.Droid.Views.Utils
{
    public class DroidPlatformSupport : IPlatformSupport
    {
        /// <summary>
        /// Each lazily computed gate uses a pair of static fields: the _uses flag records that the
        /// check has run, and the matching field holds its answer for the rest of the process.
        /// </summary>
        private static bool _usesTDC600CustomSerialNumberRetriever;
        /// <summary>
        /// Answer of the first serial gate; SerialNumber clears it when the helper returns an empty
        /// serial, so that call and later ones use the fallback path instead.
        /// </summary>
        private static bool _tdc600CustomSerialNumberRetriever;
        /// <summary>
        /// Set only from outside through UsesTDC650CustomSerialNumber; unlike the other gates it is
        /// never computed here.
        /// </summary>
        private static bool _usesTDC650CustomSerialNumber;
        private static bool _usesTD540CustomSerialNumber;
        /// <summary>
        /// Answer of the system-property gate; cleared by SerialNumber when the property is empty,
        /// with the same lasting effect as the first gate.
        /// </summary>
        private static bool _TD540CustomSerialNumberPopulated;
        private static bool _hasBuiltInMB2Receiver;
        /// <summary>
        /// Undefined doubles as "not yet parsed", so a failed parse in CurrentIMFlavour is retried
        /// on the next read.
        /// </summary>
        private static Brand _currentIMFlavour = Brand.Undefined;
        /// <summary>
        /// Once set, PreferredUpdateIMBrand returns the cached field and never rereads preferences.
        /// </summary>
        private static bool _preferredUpdateIMBrandPreviouslyRead;
        private static Brand _preferredUpdateIMBrand = Brand.Undefined;
        /// <summary>
        /// Mirrors the last value read or written; the getter overwrites it from preferences on
        /// every read.
        /// </summary>
        private static DeviceType _lastSelectedProductType;
        /// <summary>
        /// The product name is appended to this prefix, giving one stored package version per
        /// product.
        /// </summary>
        private const string LastSelectedPackagePrefKey = "LastSelectedPackage.";

        /// <summary>
        /// Computes the answer once per process: true only when the manufacturer starts with the
        /// checked prefix, the SDK is at most Android 9 (P), and the normalized model starts with
        /// one of two prefixes.
        /// </summary>
        public bool UsesTDC600CustomSerialNumberRetriever()
        {
            if (_usesTDC600CustomSerialNumberRetriever == false)
            {
                var manufacturer = Build.Manufacturer.ToUpperInvariant();

                if (manufacturer.StartsWith("BRIMETO"))
                {
                    var hardwareModel = HardwareModel;

                    // On releases after P the helper is never used, whatever the model.
                    _tdc600CustomSerialNumberRetriever = Build.VERSION.SdkInt <= BuildVersionCodes.P
                        ? hardwareModel.StartsWith("TDC600") || hardwareModel.StartsWith("MOBILEMAPPER60")
                        : false;
                }
                else
                {
                    _tdc600CustomSerialNumberRetriever = false;
                }

                // Marks the check done so later calls return the cached answer. HardwareModel
                // renames some models once a built-in receiver is set, so the answer depends on
                // whether that flag was set before the first call.
                _usesTDC600CustomSerialNumberRetriever = true;
            }

            return _tdc600CustomSerialNumberRetriever;
        }

        /// <summary>
        /// Plain flag set by callers; when true, SerialNumber returns the stored preference value
        /// and skips the fallback.
        /// </summary>
        public bool UsesTDC650CustomSerialNumber
        {
            get => _usesTDC650CustomSerialNumber;
            set => _usesTDC650CustomSerialNumber = value;
        }

        /// <summary>
        /// Same once-only pattern as the first gate, keyed on the manufacturer prefix and the
        /// checked model prefix, with no SDK limit.
        /// </summary>
        public bool UsesTD540CustomSerialNumber()
        {
            if (_usesTD540CustomSerialNumber == false)
            {
                var manufacturer = Build.Manufacturer.ToUpperInvariant();

                if (manufacturer.StartsWith("BRIMETO"))
                {
                    _TD540CustomSerialNumberPopulated = HardwareModel.StartsWith("TD540");
                }
                else
                {
                    _TD540CustomSerialNumberPopulated = false;
                }

                _usesTD540CustomSerialNumber = true;
            }

            return _TD540CustomSerialNumberPopulated;
        }

        /// <summary>
        /// Tries three sources in order, and each later source that applies overwrites the earlier
        /// result: the helper, then the stored preference, then a system property. If no gate is
        /// left set, it builds a serial from the manufacturer and GetValidatedSerialNumber, capped
        /// at 30 characters.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                string serial = null;

                if (UsesTDC600CustomSerialNumberRetriever())
                {
                    serial = SerialRetriever.Serial;

                    if (string.IsNullOrEmpty(serial))
                    {
                        // Clearing the cached answer sends this call to the fallback below. Later
                        // calls skip the helper too, because the gate is not recomputed.
                        _tdc600CustomSerialNumberRetriever = false;
                    }
                }

                if (UsesTDC650CustomSerialNumber)
                {
                    serial = ReadSerialNumberFromSharedPreference();
                }

                if (UsesTD540CustomSerialNumber())
                {
                    // Reads the unit serial from the persisted system property named here.
                    serial = SystemPropertyReader.t("persist.unit.serial.number");

                    if (string.IsNullOrEmpty(serial))
                    {
                        _TD540CustomSerialNumberPopulated = false;
                    }
                }

                // Reads the backing fields directly, after the clears above, so a source that
                // returned an empty value no longer blocks the fallback.
                if (!_tdc600CustomSerialNumberRetriever && 
                    !_usesTDC650CustomSerialNumber && 
                    !_TD540CustomSerialNumberPopulated)
                {
                    var manufacturer = Build.Manufacturer.ToUpperInvariant();

                    if (manufacturer.StartsWith("BRIMETO") ||
                        manufacturer.StartsWith("SPECTRA"))
                    {
                        // Devices from these two manufacturers get the validated serial
                        // upper-cased, with no prefix.
                        serial = GetValidatedSerialNumber().ToUpperInvariant();
                    }
                    else
                    {
                        // Non-Brimeto and non-Spectra serials get a manufacturer prefix of 2 to 4
                        // letters with spaces removed. For example, "LENOVO" becomes
                        // "LENO-ABC123". A name of 0 or 1 characters becomes "UNKN-...". A 2 to 4
                        // character name is used as it stands.
                        manufacturer = manufacturer.Replace(" ", "");

                        if (manufacturer.Length > 4)
                        {
                            manufacturer = manufacturer.Substring(0, 4);
                        }
                        else if (manufacturer.Length < 2)
                        {
                            manufacturer = "UNKN";
                        }

                        serial = manufacturer + "-" + GetValidatedSerialNumber().ToUpperInvariant();
                    }

                    // Example: a four-letter prefix, a dash and a 28-character serial make 33
                    // characters, which are cut to the first 30.
                    if (serial.Length > 30)
                    {
                        serial = serial.Substring(0, 30);
                    }
                }

                return serial;
            }
        }

        /// <summary>
        /// Starts from the stored serial and replaces it only when it is one of three placeholder
        /// spellings, compared ignoring case. The preference default "UNKN" is one of them, so a
        /// first run always asks the platform.
        /// </summary>
        private string GetValidatedSerialNumber()
        {
            var serialNumber = ReadSerialNumberFromSharedPreference();

            if (string.Compare(serialNumber, "UNKN", true) == 0 ||
                string.Compare(serialNumber, "UKNW", true) == 0 ||
                string.Compare(serialNumber, "unknown", true) == 0)
            {
                // From API 26 the serial needs the phone-state permission. Without it the
                // placeholder is returned as it stands, for example "UNKN" when nothing was
                // stored.
                if ((int) Build.VERSION.SdkInt >= 26)
                {
                    if (PermissionChecker.CheckSelfPermission(Android.App.Application.Context, Android.Manifest.Permission.ReadPhoneState) ==
                        PermissionChecker.PermissionGranted)
                    {
                        serialNumber = GetOrGenerateAndroidEightOrLaterBuildDotGetSerial;
                    }
                }
                else
                {
                    // Older releases read the deprecated Build.Serial field, with no permission
                    // check here.
                    serialNumber =
#pragma warning disable CS0618 // Type or member is obsolete
                        Build.Serial;
#pragma warning restore CS0618 // Type or member is obsolete
                }
            }

            return serialNumber;
        }

        /// <summary>
        /// Asks the platform for the serial and treats any exception as "UNKNOWN". A real value is
        /// written to preferences, so the next GetValidatedSerialNumber call finds it in storage
        /// and does not ask the platform again.
        /// </summary>
        public string GetOrGenerateAndroidEightOrLaterBuildDotGetSerial
        {
            get
            {
                var serialNumber = "UNKNOWN";

                try
                {
                    serialNumber = Build.GetSerial();
                }
#pragma warning disable CS0168
                catch (Exception e) { }
#pragma warning restore CS0168

                // Both placeholder spellings are compared ignoring case, so a lower-case "unknown"
                // from the platform also counts.
                if (string.Compare(serialNumber, "UNKNOWN", true) == 0 ||
                    string.Compare(serialNumber, "UKNW", true) == 0)
                {
                    // Above API 28 a placeholder falls back to the stored serial, but only on a
                    // device with a built-in MB-2 receiver. Otherwise "UNKNOWN" is returned.
                    if ((int) Build.VERSION.SdkInt > 28 && HasBuiltInMB2Receiver)
                    {
                        serialNumber = ReadSerialNumberFromSharedPreference();
                    }
                }
                else
                {
                    WriteSerialNumberToSharedPreference(serialNumber);
                }

                return serialNumber;
            }
        }

        public bool HasBuiltInMB2Receiver
        {
            get => _hasBuiltInMB2Receiver;
            set => _hasBuiltInMB2Receiver = value;
        }

        /// <summary>
        /// Sets HasBuiltInMB2Receiver from the GNSS interface's extra-module flag and traces a
        /// detection. Once the flag is true, HardwareModel and the checks built on it report
        /// different names.
        /// </summary>
        public void CheckForMB2Receiver()
        {
            HasBuiltInMB2Receiver = Com.Galravio.GnssInterface.IsExtraModuleAttached;

            if (HasBuiltInMB2Receiver)
            {
                Log.Instance<DroidPlatformSupport>(this).Trace("Detected MB-2 receiver");
            }
        }

        /// <summary>
        /// Upper-cases Build.Model and collapses known model families to the prefix that identifies
        /// them, so "SM-A12XYZ" becomes "SM-A12". The checks run in order and the first match wins;
        /// an unmatched model is returned upper-cased and whole.
        /// </summary>
        public string HardwareModel
        {
            get
            {
                var hardwareModel = Build.Model.ToUpperInvariant();

                if (string.IsNullOrEmpty(hardwareModel))
                {
                    return "UNKNOWN";
                }

                if (hardwareModel.StartsWith("SM-A12"))
                {
                    return "SM-A12";
                }

                if (hardwareModel.StartsWith("SM-A23"))
                {
                    return "SM-A23";
                }

                if (hardwareModel.StartsWith("SM-A05"))
                {
                    return "SM-A05";
                }

                if (hardwareModel.StartsWith("SM-A22"))
                {
                    return "SM-A22";
                }

                if (hardwareModel.StartsWith("SM-T500"))
                {
                    return "SM-T500";
                }

                if (hardwareModel.StartsWith("SM-X205"))
                {
                    return "SM-X205";
                }

                if (hardwareModel.StartsWith("MOTO G73"))
                {
                    return "MOTO G73";
                }

                if (hardwareModel.StartsWith("MOTO G82"))
                {
                    return "MOTO G82";
                }

                if (hardwareModel.StartsWith("MOTO G84"))
                {
                    return "MOTO G84";
                }

                if (hardwareModel.StartsWith("SM-A53"))
                {
                    return "SM-A53";
                }

                if (hardwareModel.StartsWith("SM-A54"))
                {
                    return "SM-A54";
                }

                if (hardwareModel.StartsWith("SM-G55"))
                {
                    return "SM-G55";
                }

                if (hardwareModel.StartsWith("SM-A15"))
                {
                    return "SM-A15";
                }

                if (hardwareModel.StartsWith("SM-A16"))
                {
                    return "SM-A16";
                }
                
                if (hardwareModel.StartsWith("SM-A17"))
                {
                    return "SM-A17";
                }

                // This family is reported under a different name than its prefix.
                if (hardwareModel.StartsWith("RD695TE"))
                {
                    return "EM-T695";
                }
                // These two models are renamed only when HasBuiltInMB2Receiver is true. Otherwise
                // they fall through and are returned unchanged, suffix included.
                if (hardwareModel.StartsWith("TDC600_2"))
                {
                    if (HasBuiltInMB2Receiver)
                    {
                        return "TDC650";
                    }
                }
                    
                if (hardwareModel.StartsWith("MOBILEMAPPER60_2"))
                {
                    if (HasBuiltInMB2Receiver)
                    {
                        return "SP30";
                    }
                }

                return hardwareModel;
            }
        }

        public string PackageName => Android.App.Application.Context.PackageName;

        /// <summary>
        /// True when the flavour is not Debranded and the lower-cased UI culture name starts with
        /// zh-cn or zh-hans. For example, "zh-Hans-CN" gives true and "zh-TW" gives false.
        /// </summary>
        public bool RequiresChineseEULA
        {
            get
            {
                var result = false;

                if (CurrentIMFlavour != Brand.Debranded)
                {
                    result = CultureInfo.CurrentUICulture.Name.ToLower().StartsWith("zh-cn")
                             || CultureInfo.CurrentUICulture.Name.ToLower().StartsWith("zh-hans");
                }

                return result;
            }
        }

        /// <summary>
        /// Returns "chinese." or an empty string; the trailing dot lets it sit directly before the
        /// link text in the key that WasEulaShown builds.
        /// </summary>
        public string CultureEULAOverrideKey
        {
            get
            {
                var eulaShownKey = "";

                if (RequiresChineseEULA)
                {
                    eulaShownKey = "chinese.";
                }

                return eulaShownKey;
            }
        }

        public bool WasEulaShown
        {
            get
            {
                var wasShown = false;
             
                var prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
                // The key joins the flavour, the EULA version, the culture override and the
                // eula_link resource string, and the flag defaults to false. Flavour X, version 3
                // and a Chinese culture give "X.3.chinese." followed by the link. A change to any
                // part reads as not shown, so the EULA appears again.
                return prefs.GetBoolean(
                    CurrentIMFlavour.ToString()
                    + "." + Mvx.IoCProvider.Resolve<ILanguageLocaliser>().EulaVersion 
                    + "." + CultureEULAOverrideKey 
                    + Android.App.Application.Context.Resources.GetString(Resource.String.eula_link), wasShown);
            }
            // Must build exactly the same key as the getter, or a stored acceptance is never
            // found.
            set
            {
                var perfs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
                ISharedPreferencesEditor editor = perfs.Edit();
                //set the value
                editor.PutBoolean(
                    CurrentIMFlavour.ToString() 
                    + "." + Mvx.IoCProvider.Resolve<ILanguageLocaliser>().EulaVersion 
                    + "." + CultureEULAOverrideKey 
                    + Android.App.Application.Context.Resources.GetString(Resource.String.eula_link), value);
                //now persist it
                editor.Apply();
            }
        }

        /// <summary>
        /// Stores one version per product name. Apply writes to disk asynchronously, but the
        /// in-memory preferences see the value at once.
        /// </summary>
        public void WriteFirmwareVersionToSharedPreference(string productName, string version)
        {
            var perfs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
            ISharedPreferencesEditor editor = perfs.Edit();
            editor.PutString("FirmwareVersion." + productName, version);
            //now persist it
            editor.Apply();
        }

        /// <summary>
        /// Returns null when no version was stored for this product.
        /// </summary>
        public string ReadFirmwareVersionFromSharedPreference(string productName)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
            return prefs.GetString("FirmwareVersion." + productName, null);
        }

        public void WriteLastSelectedProductVersionToSharedPreference(string productName, string packageVersion)
        {
            var perfs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
            ISharedPreferencesEditor editor = perfs.Edit();
            editor.PutString(LastSelectedPackagePrefKey + productName, packageVersion);
            //now persist it
            editor.Apply();
        }

        /// <summary>
        /// Returns null when nothing was stored for this product.
        /// </summary>
        public string ReadLastSelectedProductVersionFromSharedPreference(string productName)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
            return prefs.GetString(LastSelectedPackagePrefKey + productName, null);
        }

        /// <summary>
        /// This returns a drawable based on a substring to match.
        /// </summary>
        /// <param name="productName"></param>
        /// <returns></returns>
        public Drawable GetDisplayImage(string productName)
        {
            // An empty name is rejected as well as null, and both raise ArgumentNullException.
            if (String.IsNullOrEmpty(productName))
            {
                throw new ArgumentNullException("The value of productName is NULL");
            }

            string imageName = null;

            // The order of these checks matters because Contains matches substrings. "Siteworks
            // Setup" must be tested before "Siteworks", and any name containing "Brimeto Access"
            // wins over later terms.
            if (productName.Contains("Brimeto Access"))
            {
                imageName = "BrimetoAccess";
            }
            else if (productName.Contains("Siteworks Setup"))
            {
                imageName = "SiteworksSetup";
            }
            else if (productName.Contains("Siteworks"))
            {
                imageName = "SiteWorks";
            }
            else if (productName.Contains("Groundworks"))
            {
                imageName = "groundworks";
            }
            else if (productName.Contains("Epiroc HNS"))
            {
                imageName = "epiroc";
            }
            else if (productName.Contains("Receiver"))
            {
                imageName = "BrimetoReceiver";
            }
            else if (productName.Contains("Quickmark") || productName.Contains("QuickMark"))
            {
                imageName = "QuickMark";
            }
            else if (productName.Contains("Capture"))
            {
                imageName = "capture_15g";
            }
            else if (productName.Contains("GuidEx") || productName.Contains("Vibe Array"))
            {
                imageName = "guidex";
            }
            else if (productName.Contains("Perspective Mobile"))
            {
                imageName = "PerspectiveMobile";
            }
            else if (productName.Contains("Penmap"))
            {
                imageName = "penmap";
            }
            else if (productName.Contains("SiteVision"))
            {
                imageName = "sitevision";
            }
            else if (productName.Contains("SiteGuard"))
            {
                imageName = "siteguardpro";
            }
            else if (productName.Contains("MapTrack"))
            {
                imageName = "MapTrack";
            }
            else if (productName.Contains("Origin"))
            {
                imageName = "spectra_origin";
            }
            else
            {
                imageName = "GenericAndroidApp";
            }

            if (!string.IsNullOrEmpty(imageName))
            {
                // Finds drawable resource IDs by reflection: it takes each constant field of
                // Resource.Drawable whose name contains imageName. The match is case-sensitive and
                // also matches substrings, so "GenericAndroidApp" matches any field name that
                // includes it.
                var prefix = typeof(Resource.Drawable).GetFields()
                    .Where(field => field.IsLiteral && field.Name.Contains(imageName)).ToList();
                var displayIcon = prefix.Select(field => Tuple.Create((int) field.GetRawConstantValue(), field.Name)).ToList();

                // Loads the drawable for the first matching field's ID through ContextCompat.
                var brandImage = ContextCompat.GetDrawable(Android.App.Application.Context, displayIcon[0].Item1);
                return brandImage;
            }

            return null;
        }

        /// <summary>
        /// Accepts both the raw model prefixes and the names that HardwareModel substitutes when a
        /// built-in receiver is set. The answer is therefore the same whether or not
        /// CheckForMB2Receiver has run.
        /// </summary>
        public bool DeviceCouldHaveReceiverAttached
        {
            get
            {
                var hardwareModel = HardwareModel.ToUpperInvariant();

                if (hardwareModel.StartsWith("TDC600_2") || 
                    hardwareModel.StartsWith("MOBILEMAPPER60_2") || 
                    hardwareModel.StartsWith("TDC650") || 
                    hardwareModel.StartsWith("SP30")) 
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Only the substituted names pass here, so for the two renamed models this is true only
        /// after HasBuiltInMB2Receiver is set.
        /// </summary>
        public bool DeviceSupportsConnectionsToReceiver
        {
            get
            {
                var deviceModel = HardwareModel.ToUpperInvariant();

                return deviceModel.StartsWith("TDC650") || deviceModel.StartsWith("SP30");
            }
        }

        public DateTime LastLicenseTime
        {
            get
            {
                // Returns the current UTC time when the stored timestamp is missing or does not
                // parse in the pattern the setter writes.
                var lastTime = DateTime.UtcNow;

                var prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
                string timeStamp = prefs.GetString("lrt", null);

                if (!string.IsNullOrEmpty(timeStamp))
                {
                    DateTime parsedTime;
                 
                    // AssumeUniversal, followed by ToUniversalTime, keeps the parsed result in
                    // UTC.
                    if (DateTime.TryParseExact(timeStamp, "yyyy-MM-dd HH:mm:ssZ", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out parsedTime))
                    {
                        lastTime = parsedTime.ToUniversalTime();
                    }
                }

                return lastTime;
            }
            set
            {
                var prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
                var editor = prefs.Edit();
                // A formatting failure is ignored and Apply still runs, which leaves any earlier
                // stored value in place.
                try
                {
                    string timeStamp = value.ToString("yyyy-MM-dd HH:mm:ssZ", CultureInfo.InvariantCulture);
                    editor.PutString("lrt", timeStamp);
                }
                catch(Exception){ }

                //now persist it
                editor.Apply();
            }
        }

        /// <summary>
        /// When set to true, a UI refresh instruction should be triggered as if at
        /// start-up, since enhanced options can become available after a license has been loaded.
        /// </summary>
        public bool RefreshRequiredAfterLicenseChanges
        {
            // Reads as false when the flag was never stored.
            get
            {
                var haveChanged = false;

                var prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
                return prefs.GetBoolean("RefreshRequiredAfterLicenseChanges", haveChanged);
            }
            set
            {
                var prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
                var editor = prefs.Edit();
                editor.PutBoolean("RefreshRequiredAfterLicenseChanges", value);
                //now persist it
                editor.Apply();
            }
        }

        public bool isApplicationInTheForeground
        {
            get
            {
                // GetMyMemoryState fills the supplied info for the calling process. Only the
                // Foreground importance level counts, so a process that is merely visible returns
                // false.
                var runningAppProcessInfo = new Android.App.ActivityManager.RunningAppProcessInfo();
                Android.App.ActivityManager.GetMyMemoryState(runningAppProcessInfo);
                return runningAppProcessInfo.Importance == Android.App.Importance.Foreground;
            }
        }

        public string CurrentPackageVersionString
        {
            // Null until a value has been stored.
            get
            {
                var prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
                return prefs.GetString("CurrentPackageVersionString", null);
            }
            set
            {
                var prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
                var editor = prefs.Edit();
                editor.PutString("CurrentPackageVersionString", value);
                //now persist it
                editor.Apply();
            }
        }

        /// <summary>
        /// GetOrGenerateAndroidEightOrLaterBuildDotGetSerial calls this to keep a real platform
        /// serial, which ReadSerialNumberFromSharedPreference reads back.
        /// </summary>
        public void WriteSerialNumberToSharedPreference(string serialNumber)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
            var editor = prefs.Edit();
            editor.PutString("SerialNumber", serialNumber);
            //now persist it
            editor.Apply();
        }

        /// <summary>
        /// Returns "UNKN" when nothing is stored, a value that GetValidatedSerialNumber treats as a
        /// placeholder.
        /// </summary>
        public string ReadSerialNumberFromSharedPreference()
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
            return prefs.GetString("SerialNumber", "UNKN");
        }

        /// <summary>
        /// A null or empty array counts as granted; otherwise the method returns false at the first
        /// permission that is not granted.
        /// </summary>
        public bool HasPermissions(string[] permissions)
        {
            if (permissions != null && permissions.Length > 0)
            {
                foreach (string permission in permissions)
                {
                    if (PermissionChecker.CheckSelfPermission(Android.App.Application.Context, permission) != PermissionChecker.PermissionGranted)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Compares HardwareModel's output exactly, so it sees the names after any renaming. One
        /// renamed model appears in both its raw and its renamed form, so its result does not
        /// depend on HasBuiltInMB2Receiver.
        /// </summary>
        private bool CheckIsSP3XOr100()
        {
            string hardwareModel = HardwareModel;

            if (hardwareModel != null)
            {
                switch (hardwareModel)
                {
                    case "SP30":
                    case "MOBILEMAPPER6":
                    case "MOBILEMAPPER60":
                    case "MOBILEMAPPER60_2":
                        return true;

                    // These three names count only when the manufacturer or the brand starts with
                    // the listed prefix.
                    case "RGR5":
                    case "RANGER 5":
                    case "RANGER710":
                        var manufacturer = Build.Manufacturer.ToUpperInvariant();
                        var brand = Build.Brand.ToUpperInvariant();

                        return manufacturer.StartsWith("SPECTRA") || brand.StartsWith("SPECTRA");

                    default:
                        return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Needs an exact match on the normalized model; a longer model string with the same start
        /// does not qualify, because HardwareModel does not shorten it.
        /// </summary>
        public bool IMSelfUpdateDisabledForDevice
        {
            get
            {
                var hardwareModel = HardwareModel;

                if (hardwareModel == "TD520")
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Parses the localiser's AppFlavour into Brand, ignoring case, and caches it. A parse
        /// failure, or a value that parses to Undefined, leaves the cache unset, so the next read
        /// tries again.
        /// </summary>
        public Brand CurrentIMFlavour
        {
            get
            {
                if (_currentIMFlavour == Brand.Undefined)
                {
                    try
                    {
                        _currentIMFlavour = (Brand)Enum.Parse(typeof(Brand), 
                                                               Mvx.IoCProvider.Resolve<ILanguageLocaliser>().AppFlavour, true);
                    }
                    catch
                    {
                        _currentIMFlavour = Brand.Undefined;
                    }
                }

                return _currentIMFlavour;
            }
        }

        /// <summary>
        /// Returns the cached value after the first read or any write. Otherwise it parses the
        /// stored name, ignoring case. When that name is absent or does not parse, it picks a
        /// default from CheckIsSP3XOr100 or CurrentIMFlavour; the default is cached but not stored.
        /// </summary>
        public Brand PreferredUpdateIMBrand
        {
            get
            {
                if (_preferredUpdateIMBrandPreviouslyRead)
                {
                    return _preferredUpdateIMBrand;
                }

                var prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
                string brandValueAsString = prefs.GetString("PreferredIMBrand", null);

                // TryParse writes into the cached field even when it fails, which is why both
                // fallback paths assign the field afterwards.
                if (string.IsNullOrEmpty(brandValueAsString) || Enum.TryParse(brandValueAsString, true, out _preferredUpdateIMBrand) == false)
                {
                    if (CheckIsSP3XOr100())
                    {
                        _preferredUpdateIMBrand = Brand.Spectra;
                    }
                    else
                    {
                        _preferredUpdateIMBrand = CurrentIMFlavour;
                    }
                }

                _preferredUpdateIMBrandPreviouslyRead = true;
                return _preferredUpdateIMBrand;

            }
            // Updates the cache first, so reads in this process skip preferences, then stores the
            // enum name that the getter parses back.
            set
            {
                _preferredUpdateIMBrandPreviouslyRead = true;
                _preferredUpdateIMBrand = value;

                var prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
                var editor = prefs.Edit();
                editor.PutString("PreferredIMBrand", _preferredUpdateIMBrand.ToString());

                //now persist it
                editor.Apply();
            }
        }

        public bool ShouldSwitchIMBrand
        {
            get
            {
                var flavour = CurrentIMFlavour;

                // The uint cast lets only flavours whose underlying value is 0 or 1 pass, because
                // a negative value would become a large number. The preferred brand must then
                // equal the one PreferredUpdateIMBrand defaults to for CheckIsSP3XOr100 devices.
                if ((uint) flavour <= 1)
                {
                    if (PreferredUpdateIMBrand == Brand.Spectra)
                        return true;
                }

                return false;
            }
        }

        public DeviceType LastSelectedProductType
        {
            get
            {
                // Rereads preferences and converts through DeviceTypeEnumUtils on every call; the
                // static field only keeps the last result.
                var prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
                _lastSelectedProductType = DeviceTypeEnumUtils.DeviceTypeStringToEnum(prefs.GetString("LastSelectedProductType", null));

                return _lastSelectedProductType;
            }
            set
            {
                _lastSelectedProductType = value;

                var prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
                var editor = prefs.Edit();
                // Stores the converted string, which the getter converts back to the enum.
                editor.PutString("LastSelectedProductType", DeviceTypeEnumUtils.DeviceTypeAsString(_lastSelectedProductType));
                //now persist it
                editor.Apply();
            }
        }

        public bool LastConfigUISettingSelected(string configSetting)
        {
            // Each setting name gets its own key, and a setting never recorded reads as false.
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
            return prefs.GetBoolean($"LastConfigUISetting.{configSetting}", false);
        }

        /// <summary>
        /// Stores both enabled or disabled selections.
        /// </summary>
        /// <param name="configSetting"></param>
        /// <param name="selectedState"></param>
        public void RecordConfigUISettingSelected(string configSetting, bool selectedState)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
            var editor = prefs.Edit();
            editor.PutBoolean($"LastConfigUISetting.{configSetting}", selectedState);
            //now persist it
            editor.Apply();
        }

        // This build is the licensed one: startup reads the integrated receiver or looks for a
        // newer licensed build.
        public bool IsLicensedBuild => true;

        /// <summary>
        /// A null ActiveNetworkInfo makes the ?. expression null, and comparing it with true then
        /// gives false.
        /// </summary>
        public bool IsNetworkAvailable =>
            ((Android.Net.ConnectivityManager)Android.App.Application.Context.GetSystemService(Context.ConnectivityService)).ActiveNetworkInfo?.IsConnected == true;

        /// <summary>
        /// Tests the prefix against the normalized, upper-cased model from HardwareModel.
        /// </summary>
        public bool IsPrisma() => HardwareModel.StartsWith("PRISMA");
    }

}
