/*
 * Static lookup tables for a family of receiver products. Each method maps a ProductTypesEnum
 * value, a name string or an integer series ID to something else: a display name, part numbers, a
 * tar file pattern or prefix, a key path segment, a Bluetooth name, or a yes/no group test. No
 * state is held, and every method is a plain switch or if-chain. Unknown input falls back to a
 * default such as NONE, an empty string, an empty list, false, "\UNK" or "*.tar". Two keys run
 * side by side: the fine-grained ProductTypesEnum and the coarser integer series IDs, which
 * GetProductEnum(int) and GetProductList connect. Several mappings come in pairs, such as name to
 * enum and back, so adding a product means editing both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonLoader
{
    /// <summary>
    /// Every member is static and nothing is stored between calls, so results depend only on the
    /// arguments.
    /// </summary>
    public class Receiver
    {
        #region serieId
        /// <summary>
        /// Series IDs form the dense range 0 to 10. Any other integer is unknown to every int-based
        /// method below: they return false, an empty string, NONE or an empty list.
        /// </summary>
        public const int ModelSP80Serie = 0;
        public const int ModelSP60Serie = 1;
        public const int ModelBP4Serie = 2;
        public const int ModelR4sSerie = 3;
        public const int ModelMPS865Serie = 4;
        public const int ModelSPS785Serie = 5;
        public const int ModelSP20Serie = 6;
        public const int ModelTDC150Serie = 7;
        public const int ModelSP85Serie = 8;
        public const int ModelSP30Serie = 9;
        public const int ModelTDC650Serie = 10;
        #endregion

        #region Enums
        /// <summary>
        /// Values are fixed explicitly, so reordering these members would not change their numbers.
        /// </summary>
        public enum BrandTypesEnum
        {
            Spectra = 0,
            Brimeto = 1,
            RNG = 2
        };

        /// <summary>
        /// NONE is 0 and is what the lookup methods return for unrecognised input. Every later
        /// member is numbered implicitly in declaration order, so inserting or reordering members
        /// shifts the integer value of all members after that point.
        /// </summary>
        public enum ProductTypesEnum
        {
            NONE = 0,
            MBOne,
            MBTwo,
	        SP20,
            SP30,
            TDC150,
            TDC650,
            SP60,
	        SMAXGEO,
	        R4s,
            SPS785,
            SP80,
            SP85,
            BP4,
            MPS865,
            FAZA2,
            R4sLE,
            PM700,
            MM300,
            SPS855T,
            R780,
            R781,
            R980,
            SNB900,
            R10,
            SPS855
        };

        /// <summary>
        /// Only NONE has an explicit value. The rest count up from 1 in declaration order, so
        /// inserting a member renumbers the ones after it.
        /// </summary>
        public enum RadioTypesEnum
        {
            NONE = 0,
            AUTO,
            WAMPA,
            XDL,
            ADLVantage,
            MIKIMOTO,
            SPS855_900,
            MDS_400
        };

        /// <summary>
        /// Unknown is 0, which is also the default value of an uninitialised field of this enum
        /// type.
        /// </summary>
        public enum SerialPortTypesEnum
        {
            Unknown = 0,
            Serial,
            Bluetooth,
            USB
        };
        #endregion
        #region External interface

        /// <summary>
        /// Builds a fresh list on each call, so callers may modify it. A type can map to zero, one
        /// or two box part numbers.
        /// </summary>
        public static List<string> GetBoxPartNumberList(ProductTypesEnum productType)
        {
            List<string> list = new List<string>();

            switch (productType)
            {
            // NONE has an explicit empty case. Types with no case at all, such as SPS855T through
            // SPS855, fall out of the switch and also get an empty list.
            case ProductTypesEnum.NONE:
                break;

            case ProductTypesEnum.MBOne:
                list.Add("97768");
                break;

            case ProductTypesEnum.MBTwo:
                list.Add("106960");
                break;
            case ProductTypesEnum.SP20:
                list.Add("114816-00");
                break;
            case ProductTypesEnum.TDC150:
                list.Add("115930-00");
                break;
            case ProductTypesEnum.SP30:
                list.Add("123029-00");
                break;
            case ProductTypesEnum.TDC650:
                list.Add("123432-00");
                break;
            case ProductTypesEnum.SP60:
                list.Add("104234");
                break;
            case ProductTypesEnum.SMAXGEO:
                list.Add("101861");
                break;
            case ProductTypesEnum.R4s:
                list.Add("114083");
                break;

            case ProductTypesEnum.SPS785:
                list.Add("116377");
                break;
            case ProductTypesEnum.SP80:
                list.Add("94334");
                break;
            case ProductTypesEnum.SP85:
                list.Add("119786");
                break;
            case ProductTypesEnum.BP4:
                // BP4 is one of two types with two accepted box numbers; FAZA2 is the other.
                list.Add("112436");
                list.Add("121095");
                break;
            case ProductTypesEnum.MPS865:
                list.Add("201865");
                break;
            case ProductTypesEnum.FAZA2:
                list.Add("108701");
                list.Add("120241");
                break;
            case ProductTypesEnum.R4sLE:
                // R4sLE shares its only entry with R4s, so a box number alone cannot tell these
                // two types apart.
                list.Add("114083");
                break;
            // PM700 and MM300 have cases but add nothing, giving the same empty list as unlisted
            // types.
            case ProductTypesEnum.PM700:
                break;

            case ProductTypesEnum.MM300:
                break;

            }
            return list;
        }

        /// <summary>
        /// Display names. GetProductEnum(string) is the reverse mapping, and the strings in the two
        /// methods must stay identical for a name to round-trip.
        /// </summary>
        public static string GetProductName(ProductTypesEnum productType)
        {
            switch (productType)
            {

                case ProductTypesEnum.MBOne:
                    return "MB-One";

                case ProductTypesEnum.MBTwo:
                    return "MB-Two";

                case ProductTypesEnum.SP20:
                    return "SP20";

                case ProductTypesEnum.SP30:
                    return "SP30";

                case ProductTypesEnum.TDC150:
                    return "TDC150";

                case ProductTypesEnum.TDC650:
                    return "TDC650";

                case ProductTypesEnum.SP60:
                    return "SP60";

                case ProductTypesEnum.SMAXGEO:
                    return "S-Max GEO";

                case ProductTypesEnum.R4s:
                    return "R4s";

                case ProductTypesEnum.R4sLE:
                    return "R4s LE";

                case ProductTypesEnum.SPS785:
                    return "SPS785";

                case ProductTypesEnum.SP80:
                    return "SP80";

                case ProductTypesEnum.SP85:
                    return "SP85";

                // BP4 is shown under a different name from its enum member. GetProductEnum(string)
                // maps this name back to BP4.
                case ProductTypesEnum.BP4:
                    return "SP90m";

                case ProductTypesEnum.MPS865:
                    return "MPS865";

                case ProductTypesEnum.FAZA2:
                    return "FAZA2";

                case ProductTypesEnum.PM700:
                    return "ProMark700";

                case ProductTypesEnum.MM300:
                    return "MM300";
                case ProductTypesEnum.SPS855T:
                    return "SPS855T";

                case ProductTypesEnum.R780:
                    return "R780";

                case ProductTypesEnum.R781:
                    return "R781";

                case ProductTypesEnum.R980:
                    return "R980";

                case ProductTypesEnum.SNB900:
                    return "SNB900";

                case ProductTypesEnum.R10:
                    return "R10";

                case ProductTypesEnum.SPS855:
                    return "SPS855";

            }
            // NONE and any value without a case give an empty string.
            return "";
        }

        /// <summary>
        /// Tries an exact, case-sensitive match first and then substring fallbacks. Unmatched
        /// names, including the empty string, give NONE. A null name passes the switch to the
        /// default branch, where Contains throws NullReferenceException.
        /// </summary>
        public static ProductTypesEnum GetProductEnum(string productName)
        {
            switch (productName)
            {

            case "MB-One":
                return ProductTypesEnum.MBOne;
            case "MB-Two":
                return ProductTypesEnum.MBTwo;
            case "SP20":
                return ProductTypesEnum.SP20;
            case "SP30":
                return ProductTypesEnum.SP30;
            case "TDC150":
                return ProductTypesEnum.TDC150;
            case "TDC650":
                return ProductTypesEnum.TDC650;
            case "SP60":
                return ProductTypesEnum.SP60;
            case "S-Max GEO":
                return ProductTypesEnum.SMAXGEO;
            case "R4s":
                return ProductTypesEnum.R4s;
            case "R4s LE":
                return ProductTypesEnum.R4sLE;
            case "SPS785":
                return ProductTypesEnum.SPS785;
            case "SP80":
                return ProductTypesEnum.SP80;
            case "SP85":
                return ProductTypesEnum.SP85;
            case "SP90m":
                return ProductTypesEnum.BP4;
            case "MPS865":
                return ProductTypesEnum.MPS865;
            case "FAZA2":
                return ProductTypesEnum.FAZA2;
            case "ProMark700":
                return ProductTypesEnum.PM700;
            case "MM300":
                return ProductTypesEnum.MM300;
            case "SPS855T":
                return ProductTypesEnum.SPS855T;
            case "R780":
                return ProductTypesEnum.R780;
            case "R781":
                return ProductTypesEnum.R781;
            case "R980":
                return ProductTypesEnum.R980;
            case "SNB900":
                return ProductTypesEnum.SNB900;
            default:
                // The fallbacks run in order. A name containing "SNB900", for example with a
                // suffix, gives SNB900. Any name containing "R10" anywhere, for example "XR100",
                // gives R10. SPS855 has no switch case and is only accepted here, by exact
                // comparison.
                if (productName.Contains("SNB900")) return ProductTypesEnum.SNB900;
                if (productName.Contains("R10")) return ProductTypesEnum.R10;
                if (productName == "SPS855") return ProductTypesEnum.SPS855;
                break;
            }
            return ProductTypesEnum.NONE;
        }

        /// <summary>
        /// RID names are the short uppercase identifiers that GetProductEnumWithRIDName reads back.
        /// The mapping is not one-to-one, and types without a case give an empty string.
        /// </summary>
        public static string GetRIDName(ProductTypesEnum productType)
        {
            switch (productType)
            {
                case ProductTypesEnum.MBOne:
                    return "MB1";

                case ProductTypesEnum.MBTwo:
                    return "MB2";

                // These four types share MB2 with MBTwo. Going back from "MB2" to the right type
                // therefore needs a part number, such as the one GetPartNumber produces.
                case ProductTypesEnum.SP20:
                case ProductTypesEnum.SP30:
                case ProductTypesEnum.TDC150:
                case ProductTypesEnum.TDC650:
                    return "MB2";

                case ProductTypesEnum.SP60:
                    return "SP60";

                case ProductTypesEnum.SMAXGEO:
                    return "SMAX";

                case ProductTypesEnum.R4s:
                    return "R4S";

                case ProductTypesEnum.R4sLE:
                    return "R4SLE";

                case ProductTypesEnum.SPS785:
                    return "SPS785";

                case ProductTypesEnum.SP80:
                    return "SP80";

                case ProductTypesEnum.SP85:
                    return "SP85";

                case ProductTypesEnum.BP4:
                    return "SP90M";

                case ProductTypesEnum.MPS865:
                    return "MPS865";

                case ProductTypesEnum.FAZA2:
                    return "FAZA2";
            }
            return "";
        }

        /// <summary>
        /// Reverse of GetRIDName. The match is exact and case-sensitive, so "r4s" gives NONE. The
        /// optional partNumber is only consulted for "MB2".
        /// </summary>
        public static ProductTypesEnum GetProductEnumWithRIDName(string ridName, string partNumber = null)
        {
            switch (ridName)
            {

                case "MB1":
                    return ProductTypesEnum.MBOne;

                case "MB2":
                    // Without a part number, "MB2" cannot be narrowed down and resolves to MBTwo.
                    if (partNumber == null)
                        return ProductTypesEnum.MBTwo;
                    else
                    {
                        // The suffixes are tested in this order and the first substring found
                        // wins. For example, "106960-21" contains neither "-20" nor "-30", reaches
                        // the "-21" test and gives TDC150. A part number with none of the four
                        // suffixes gives MBTwo.
                        if (partNumber.Contains("-20"))
                            return ProductTypesEnum.SP20;
                        if (partNumber.Contains("-30"))
                            return ProductTypesEnum.SP30;

                        if (partNumber.Contains("-21"))
                            return ProductTypesEnum.TDC150;
                        if (partNumber.Contains("-31"))
                            return ProductTypesEnum.TDC650;

                        return ProductTypesEnum.MBTwo;
                    }

                case "SP60":
                    return ProductTypesEnum.SP60;

                case "SMAX":
                    return ProductTypesEnum.SMAXGEO;

                case "R4S":
                    return ProductTypesEnum.R4s;

                case "R4SLE":
                    return ProductTypesEnum.R4sLE;

                case "SPS785":
                    return ProductTypesEnum.SPS785;

                case "SP80":
                    return ProductTypesEnum.SP80;

                case "SP85":
                    return ProductTypesEnum.SP85;

                case "SP90M":
                    return ProductTypesEnum.BP4;

                case "MPS865":
                    return ProductTypesEnum.MPS865;

                case "FAZA2":
                    return ProductTypesEnum.FAZA2;
            }
            return ProductTypesEnum.NONE;
        }

        /// <summary>
        /// Accepts strings spelled exactly like these 16 enum member identifiers, which is the same
        /// text the enum's ToString produces for them. The match is case-sensitive. Other members,
        /// such as PM700, MM300 or SPS855, give NONE.
        /// </summary>
        public static ProductTypesEnum GetProductEnumWithProductTypeString(string productTypeString)
        {
            switch (productTypeString)
            {
                case "MBOne":
                    return ProductTypesEnum.MBOne;

                case "MBTwo":
                    return ProductTypesEnum.MBTwo;

                case "SP20":
                    return ProductTypesEnum.SP20;

                case "SP30":
                    return ProductTypesEnum.SP30;

                case "TDC150":
                    return ProductTypesEnum.TDC150;

                case "TDC650":
                    return ProductTypesEnum.TDC650;

                case "SP80":
                    return ProductTypesEnum.SP80;

                case "SP85":
                    return ProductTypesEnum.SP85;

                case "SP60":
                    return ProductTypesEnum.SP60;

                case "SMAXGEO":
                    return ProductTypesEnum.SMAXGEO;

                case "R4s":
                    return ProductTypesEnum.R4s;

                case "R4sLE":
                    return ProductTypesEnum.R4sLE;

                case "SPS785":
                    return ProductTypesEnum.SPS785;

                case "BP4":
                    return ProductTypesEnum.BP4;

                case "MPS865":
                    return ProductTypesEnum.MPS865;

                case "FAZA2":
                    return ProductTypesEnum.FAZA2;

            }
            return ProductTypesEnum.NONE;
        }

        /// <summary>
        /// Returns one path segment with a leading backslash, ready to append to a parent path.
        /// </summary>
        public static string GetSubRegisteryPath(ProductTypesEnum productType)
        {
            switch (productType)
            {
                case ProductTypesEnum.MBOne:
                    return @"\MB1";

                case ProductTypesEnum.MBTwo:
                    return @"\MB2";

                case ProductTypesEnum.SP20:
                    return @"\SP20";

                case ProductTypesEnum.SP30:
                    return @"\SP30";

                case ProductTypesEnum.TDC150:
                    return @"\TDC150";

                case ProductTypesEnum.TDC650:
                    return @"\TDC650";

                case ProductTypesEnum.SP60:
                    return @"\SP60";

                case ProductTypesEnum.SMAXGEO:
                    return @"\SMAXGEO";

                case ProductTypesEnum.R4s:
                    return @"\R4s";

                case ProductTypesEnum.R4sLE:
                    return @"\R4sLE";

                case ProductTypesEnum.SPS785:
                    return @"\SPS785";

                case ProductTypesEnum.SP80:
                    return @"\SP80";

                case ProductTypesEnum.SP85:
                    return @"\SP85";

                // BP4 uses the same "SP90M" spelling as its RID name rather than its enum
                // identifier.
                case ProductTypesEnum.BP4:
                    return @"\SP90M";

                case ProductTypesEnum.MPS865:
                    return @"\MPS865";

                case ProductTypesEnum.FAZA2:
                    return @"\FAZA2";

                case ProductTypesEnum.PM700:
                    return @"\PM700";

                case ProductTypesEnum.MM300:
                    return @"\MM300";

            }
            // NONE and every unmapped type share this single fallback segment, so their data would
            // land in the same place.
            return @"\UNK";
        }

        //Return the filter to filter the tar files
        public static string GetTarFilterName(ProductTypesEnum productType)
        {
            // Patterns are lowercase, with a single '*' between the product prefix and the ".tar"
            // extension.
            switch (productType)
            {
                case ProductTypesEnum.MBOne:
                    return "mb1*.tar";

                case ProductTypesEnum.MBTwo:
                    return "mb2*.tar";

                case ProductTypesEnum.SP20:
                    return "sp20*.tar";

                case ProductTypesEnum.SP30:
                    return "sp30*.tar";

                case ProductTypesEnum.TDC150:
                    return "tdc150*.tar";

                case ProductTypesEnum.TDC650:
                    return "tdc650*.tar";

                case ProductTypesEnum.SP60:
                    return "sp60*.tar";

                case ProductTypesEnum.SMAXGEO:
                    return "smaxgeo*.tar";

                case ProductTypesEnum.R4s:
                    return "r4s*.tar";

                // R4sLE reuses the R4s pattern, so a search for either type returns the tar files
                // of both.
                case ProductTypesEnum.R4sLE:
                    return "r4s*.tar";

                case ProductTypesEnum.SPS785:
                    return "sps785*.tar";

                case ProductTypesEnum.SP80:
                    return "sp80*.tar";

                case ProductTypesEnum.SP85:
                    return "sp85*.tar";

                case ProductTypesEnum.BP4:
                    return "sp90m*.tar";

                case ProductTypesEnum.MPS865:
                    return "mps865*.tar";

                case ProductTypesEnum.FAZA2:
                    return "faza2*.tar";

            }
            // The fallback matches every tar file, so unknown types get no filtering at all.
            return "*.tar";
        }

        /// <summary>
        /// Returns only a file name prefix ending in "_v", not a complete file name. The prefixes
        /// match the start of the patterns in GetTarFilterName.
        /// </summary>
        public static string GetTarFileName(ProductTypesEnum productType)
        {
            switch (productType)
            {
                case ProductTypesEnum.MBOne:
                    return "mb1_upgrade_v";

                case ProductTypesEnum.MBTwo:
                    return "mb2_upgrade_v";

                case ProductTypesEnum.SP20:
                    return "sp20_upgrade_v";

                case ProductTypesEnum.SP30:
                    return "sp30_upgrade_v";

                case ProductTypesEnum.TDC150:
                    return "tdc150_upgrade_v";

                case ProductTypesEnum.TDC650:
                    return "tdc650_upgrade_v";

                case ProductTypesEnum.SP60:
                    return "sp60_upgrade_v";

                case ProductTypesEnum.SMAXGEO:
                    return "smaxgeo_upgrade_v";

                case ProductTypesEnum.SPS785:
                    return "sps785_upgrade_v";

                case ProductTypesEnum.R4s:
                    return "r4s_upgrade_v";

                // As with the filter, R4sLE shares the R4s prefix.
                case ProductTypesEnum.R4sLE:
                    return "r4s_upgrade_v";

                case ProductTypesEnum.SP80:
                    return "sp80_upgrade_v";

                case ProductTypesEnum.SP85:
                    return "sp85_upgrade_v";

                case ProductTypesEnum.BP4:
                    return "sp90m_upgrade_v";

                case ProductTypesEnum.MPS865:
                    return "mps865_upgrade_v";

                case ProductTypesEnum.FAZA2:
                    return "faza2_upgrade_v";

            }
            // Types without a prefix give an empty string.
            return "";
        }

        public static bool IsReceiverTypeBP4(ProductTypesEnum productType)
        {
            // At product level this group includes FAZA2. The series-level IsReceiverModelTypeBP4
            // covers only the BP4 and MPS865 series.
            if (productType == ProductTypesEnum.BP4 || productType == ProductTypesEnum.MPS865 || productType == ProductTypesEnum.FAZA2)
            {
                return true;
            }
            else
                return false;
        }

        public static bool IsReceiverTypeSP60(ProductTypesEnum productType)
        {
            // The same five products that GetProductList returns for any series in the SP60 model
            // group.
            if (productType == ProductTypesEnum.SP60 ||
                productType == ProductTypesEnum.SMAXGEO ||
                productType == ProductTypesEnum.SPS785 ||
                productType == ProductTypesEnum.R4s ||
                productType == ProductTypesEnum.R4sLE)
            {
                return true;
            }
            else
                return false;
        }

        public static bool IsReceiverTypeSP80(ProductTypesEnum productType)
        {
            // Groups SP85 with SP80 at product level, although GetProductList treats the SP80 and
            // SP85 series as separate series.
            if (productType == ProductTypesEnum.SP80 || productType == ProductTypesEnum.SP85)
            {
                return true;
            }
            else
                return false;
        }

        public static bool IsReceiverTypeTrotter(ProductTypesEnum productType)
        {
            // The same four types that GetProductList returns for a trotter series. IsOEMBoard
            // covers these four plus MBOne and MBTwo.
            if (productType == ProductTypesEnum.SP20 ||
                productType == ProductTypesEnum.TDC150 ||
                productType == ProductTypesEnum.SP30 ||
                productType == ProductTypesEnum.TDC650)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Only these four types have a part number here; every other type gets an empty string.
        /// The suffixes -20, -21, -30 and -31 are exactly the ones GetProductEnumWithRIDName tests
        /// for, so GetRIDName plus GetPartNumber round-trip all four.
        /// </summary>
        public static string GetPartNumber(ProductTypesEnum productType)
        {
            switch (productType)
            {

            case ProductTypesEnum.SP20:
                return "106960-20";
            case ProductTypesEnum.TDC150:
                return "106960-21";
            case ProductTypesEnum.SP30:
                return "106960-30";
            case ProductTypesEnum.TDC650:
                return "106960-31";

            }

            return "";
        }

        /// <summary>
        /// The name format depends on the product group. firmwareVersion is only read for the third
        /// group, and serialNumber is only sliced for the first two. Types without a case,
        /// including NONE, get an empty string.
        /// </summary>
        public static string GetBluetoothName(ProductTypesEnum productType, string serialNumber, string firmwareVersion)
        {
            switch (productType)
            {
                case ProductTypesEnum.SP60:
                case ProductTypesEnum.SMAXGEO:
                case ProductTypesEnum.SP80:
                case ProductTypesEnum.SP85:

                    // The serial must be non-null and at least 10 characters long, because
                    // characters 2–3 and 6–9 are copied out. Anything shorter makes the string
                    // constructor throw ArgumentOutOfRangeException. For example, serial
                    // "ABCDEFGHIJ" gives "SP_CDGHIJ".
                    char[] charStr = serialNumber.ToCharArray();

                    return string.Format("SP_{0}{1}", new string(charStr, 2, 2), new string(charStr, 6, 4));

                case ProductTypesEnum.BP4:
                case ProductTypesEnum.FAZA2:

                    char[] charStr3 = serialNumber.ToCharArray();

                    // Same slices as above, but prefixed with the display name from
                    // GetProductName. Serial "ABCDEFGHIJ" gives "SP90m_CDGHIJ" for BP4 and
                    // "FAZA2_CDGHIJ" for FAZA2.
                    return string.Format("{0}_{1}{2}", GetProductName(productType), new string(charStr3, 2, 2), new string(charStr3, 6, 4));

                case ProductTypesEnum.R4s:
                case ProductTypesEnum.SPS785:
                case ProductTypesEnum.MPS865:
                case ProductTypesEnum.R4sLE:

                    try
                    {
                        // Only the major and minor parts of the dotted version are read.
                        string[] firmwareVersionSplit = firmwareVersion.Split('.');

                        // Version "2.99" or "3.79" gives the compact form without spaces, while
                        // "3.80" or "4.0" gives the spaced form. The minor part is only read when
                        // the major part is 3, so "4" alone works, but "3" alone throws and is
                        // caught.
                        if (Convert.ToInt32(firmwareVersionSplit[0]) <= 2 || (Convert.ToInt32(firmwareVersionSplit[0]) == 3 && Convert.ToInt32(firmwareVersionSplit[1]) < 80))
                        {
                            // no space between R4s and ,
                            return string.Format("{0},{1}:Brimeto", GetProductName(productType), serialNumber);
                        }
                        else
                        {
                            // R4s, 4523E73230:Brimeto
                            return string.Format("{0}, {1}: Brimeto", GetProductName(productType), serialNumber);
                        }
                    }
                    catch
                    {
                        // no space between R4s and ,
                        return string.Format("{0},{1}:Brimeto", GetProductName(productType), serialNumber);
                    }
            }
            // Reached only for types outside the three groups.
            return "";
        }

        public static bool IsReceiverModelTypeBP4(int modelID)
        {
            // Series-level counterpart of IsReceiverTypeBP4, using integer series IDs.
            if (modelID == ModelBP4Serie || modelID == ModelMPS865Serie)
            {
                return true;
            }
            else
                return false;
        }

        public static bool IsReceiverModelTypeSP60(int modelID)
        {
            // Three series belong here. GetProductList expands any of them to the same five
            // products.
            if (modelID == ModelSP60Serie ||
                modelID == ModelR4sSerie ||
                modelID == ModelSPS785Serie)
            {
                return true;
            }
            else
                return false;
        }

        public static bool IsReceiverModelTypeTrotter(int modelID)
        {
            // All four trotter series IDs. GetProductList maps each of them to all four trotter
            // products.
            if (modelID == ModelSP20Serie ||
                modelID == ModelTDC150Serie ||
                modelID == ModelSP30Serie ||
                modelID == ModelTDC650Serie)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Series display names carry a " GNSS" suffix. The BP4 series is shown as "SP90 GNSS".
        /// </summary>
        public static string GetModelName(int modelID)
        {
            switch (modelID)
            {
            case ModelSP80Serie:
                return "SP80 GNSS";
            case ModelSP60Serie:
                return "SP60 GNSS";
            case ModelBP4Serie:
                return "SP90 GNSS";
            case ModelR4sSerie:
                return "R4s GNSS";
            case ModelMPS865Serie:
                return "MPS865 GNSS";
            case ModelSPS785Serie:
                return "SPS785 GNSS";
            case ModelSP20Serie:
                return "SP20 GNSS";
            case ModelTDC150Serie:
                return "TDC150 GNSS";
            case ModelSP85Serie:
                return "SP85 GNSS";
            case ModelSP30Serie:
                return "SP30 GNSS";
            case ModelTDC650Serie:
                return "TDC650 GNSS";
            }
            return "";
        }

        /// <summary>
        /// Gives one representative product per series, one-to-one. GetProductList gives every
        /// product a series can be.
        /// </summary>
        public static ProductTypesEnum GetProductEnum(int modelID)
        {
            switch (modelID)
            {
                case ModelSP80Serie:
                    return ProductTypesEnum.SP80;
                case ModelSP60Serie:
                    return ProductTypesEnum.SP60;
                case ModelBP4Serie:
                    return ProductTypesEnum.BP4;
                case ModelR4sSerie:
                    return ProductTypesEnum.R4s;
                case ModelMPS865Serie:
                    return ProductTypesEnum.MPS865;
                case ModelSPS785Serie:
                    return ProductTypesEnum.SPS785;
                case ModelSP20Serie:
                    return ProductTypesEnum.SP20;
                case ModelTDC150Serie:
                    return ProductTypesEnum.TDC150;
                case ModelSP85Serie:
                    return ProductTypesEnum.SP85;
                case ModelSP30Serie:
                    return ProductTypesEnum.SP30;
                case ModelTDC650Serie:
                    return ProductTypesEnum.TDC650;
            }
            return ProductTypesEnum.NONE;
        }

        /// <summary>
        /// Unlike GetProductName(ProductTypesEnum), the BP4 series returns "SP90".
        /// GetProductEnum(string) has no case for "SP90" and returns NONE for it.
        /// </summary>
        public static string GetProductName(int modelID)
        {
            switch (modelID)
            {
                case ModelSP80Serie:
                    return "SP80";
                case ModelSP60Serie:
                    return "SP60";
                case ModelBP4Serie:
                    return "SP90";
                case ModelR4sSerie:
                    return "R4s";
                case ModelMPS865Serie:
                    return "MPS865";
                case ModelSPS785Serie:
                    return "SPS785";
                case ModelSP20Serie:
                    return "SP20";
                case ModelTDC150Serie:
                    return "TDC150";
                case ModelSP85Serie:
                    return "SP85";
                case ModelSP30Serie:
                    return "SP30";
                case ModelTDC650Serie:
                    return "TDC650";
            }
            return "";
        }

        /// <summary>
        /// Returns a new list each call. The branches cover disjoint sets of series, so the order
        /// of the checks does not change the result.
        /// </summary>
        public static List<ProductTypesEnum> GetProductList(int modelID)
        {
            List<ProductTypesEnum> _productList = new List<ProductTypesEnum>();
            if (modelID == ModelSP80Serie) // SP80 Serie
            {
                _productList.Add(ProductTypesEnum.SP80);
            }
            else if (IsReceiverModelTypeSP60(modelID)) // SP60 SERIE
            {
                _productList.Add(ProductTypesEnum.SP60);
                _productList.Add(ProductTypesEnum.SMAXGEO);
                _productList.Add(ProductTypesEnum.R4s);
                _productList.Add(ProductTypesEnum.R4sLE);
                _productList.Add(ProductTypesEnum.SPS785);
            }
            else if (IsReceiverModelTypeBP4(modelID)) // BP4 SERIE
            {
                _productList.Add(ProductTypesEnum.BP4);
                _productList.Add(ProductTypesEnum.FAZA2);
                _productList.Add(ProductTypesEnum.MPS865);
            }
            else if (IsReceiverModelTypeTrotter(modelID)) // Trotter SERIE
            {
                _productList.Add(ProductTypesEnum.SP20);
                _productList.Add(ProductTypesEnum.TDC150);
                _productList.Add(ProductTypesEnum.SP30);
                _productList.Add(ProductTypesEnum.TDC650);
            }
            else if (modelID == ModelSP85Serie) // SP85 SERIE
            {
                _productList.Add(ProductTypesEnum.SP85);
            }

            // IDs outside 0 to 10 return an empty list.
            return _productList;
        }

        /// <summary>
        /// Each of the first six series has its own fixed literal. The four trotter series and SP85
        /// share one literal, which is not an address, so a caller that opens the result should
        /// check it. Any other ID gives an empty string.
        /// </summary>
        public static string GetPredefinedDownloadFirmwareURL(int modelID)
        {
            if (modelID == ModelSP60Serie) // SP60 Serie
            {
                return "http://partners.receiver-vendor.example/ShowContent.asp?C=113884";
            }
            else if (modelID == ModelSP80Serie) // SP80 Serie
            {
                return "http://partners.receiver-vendor.example/ShowContent.asp?C=103056";
            }
            else if (modelID == ModelBP4Serie) // BP4 Serie
            {
                return "http://partners.receiver-vendor.example/ShowContent.asp?C=122080&frame=true&sync=true";
            }
            else if (modelID == ModelR4sSerie) // R4s Serie
            {
                return "http://survey.receiver-vendor.example/ShowContent.asp?C=124697";
            }
            else if (modelID == ModelMPS865Serie) // MPS865 Serie
            {
                return "http://civil.receiver-vendor.example/ShowContent.asp?C=127070	";
            }
            else if (modelID == ModelSPS785Serie) // SPS785 Serie
            {
                return "http://civil.receiver-vendor.example/ShowContent.asp?C=127071";
            }
            else if (modelID == ModelSP20Serie || modelID == ModelTDC150Serie || modelID == ModelSP30Serie || modelID == ModelTDC650Serie)
            {
                // Trotter Serie
                return "To be defined";
            }
            else if (modelID == ModelSP85Serie) // SP85 Serie
            {
                return "To be defined";
            }
            return "";
        }

        /// <summary>
        /// True: Screen + buttons
        /// False: Only buttons
        /// </summary>
        /// <param name="productType"></param>
        /// <returns></returns>
        public static bool IsOLEDScreen(ProductTypesEnum productType)
        {
            // Types grouped as without a screen and unlisted types, such as NONE or SPS855T
            // through SPS855, all return false. Only the five listed below return true.
            switch (productType)
            {
                case ProductTypesEnum.MBOne:		//97768
                case ProductTypesEnum.MBTwo:		//106960
                case ProductTypesEnum.SP20:			//114816-00
                case ProductTypesEnum.SP30:			//123029-00
                case ProductTypesEnum.TDC150:		//115930-00
                case ProductTypesEnum.TDC650:		//123432-00
                case ProductTypesEnum.SP60:			//104234
                case ProductTypesEnum.SMAXGEO:		//101861
                case ProductTypesEnum.R4s:			//114083
                case ProductTypesEnum.SPS785:		//116377
                case ProductTypesEnum.R4sLE:
                case ProductTypesEnum.PM700:
                case ProductTypesEnum.MM300:
                    return false;

                case ProductTypesEnum.SP80:			//94334
                case ProductTypesEnum.SP85:			//119786
                case ProductTypesEnum.BP4:			//112436
                case ProductTypesEnum.MPS865:		//201865
                case ProductTypesEnum.FAZA2:		//108701 - 120241
                    return true;

                default:
                    return false;
            }
        }


        /// <summary>
        /// True for MBOne, MBTwo and the four trotter types; every other type returns false.
        /// </summary>
        public static bool IsOEMBoard(ProductTypesEnum productType)
        {
            switch (productType)
            {
                case ProductTypesEnum.MBOne:
                case ProductTypesEnum.MBTwo:
                case ProductTypesEnum.SP20:
                case ProductTypesEnum.SP30:
                case ProductTypesEnum.TDC150:
                case ProductTypesEnum.TDC650:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True for exactly these four types; every other type returns false.
        /// </summary>
        public static bool IsReceiverIDSupported(ProductTypesEnum productType)
        {
            switch (productType)
            {
                case ProductTypesEnum.SP85:
                case ProductTypesEnum.MPS865:
                case ProductTypesEnum.FAZA2:
                case ProductTypesEnum.R4sLE:
                    return true;
            }
            return false;
        }
        #endregion
    }
}
