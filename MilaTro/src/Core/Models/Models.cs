/*
 * XML-serializable models for hardware targeting, languages, subscription parts, receiver licenses
 * and a DRP server record, plus one MvvmCross messenger message. Attribute and element text is
 * kept as raw strings, and read-only [XmlIgnore] properties turn that text into typed values when
 * asked. The License root nests WarrantyExpiration, Receiver (which holds OptionKeys and
 * RadioConfig) and a list of ProductLicense entries. Receiver and OptionKey also carry runtime
 * flags that are never read from or written to XML.
 */
using System;
using MvvmCross.Plugin.Messenger;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace MilaTro.Core.Models
{
    public class TargetHardware
    {
        [XmlAttribute("maximum_os_version")]
        public string maximum_os_version;

        [XmlAttribute("minimum_os_version")]
        public string minimum_os_version;

        /// <summary>
        /// The API version attributes stay strings so any text deserializes. The int? properties
        /// below parse them on each read.
        /// </summary>
        [XmlAttribute("maximum_api_version")]
        public string Temp_maximum_api_version;

        [XmlAttribute("minimum_api_version")]
        public string Temp_minimum_api_version;

        [XmlAttribute("x86")]
        public string Temp_processor_x86;

        [XmlAttribute("x64")]
        public string Temp_processor_x64;

        /// <summary>
        /// Receives the element's inner text, not an attribute.
        /// </summary>
        [XmlText]
        public string value;

        [XmlIgnore]
        public int? MaximumAPIVersion
        {
            get
            {
                // A missing or empty attribute yields null. For example, "21" gives 21, "abc"
                // throws FormatException and "99999999999" throws OverflowException, and both
                // exceptions become null in the catch.
                if (string.IsNullOrEmpty(Temp_maximum_api_version)) { return null; }
                try
                {
                    return Convert.ToInt32(Temp_maximum_api_version);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        [XmlIgnore]
        public int? MinimumAPIVersion
        {
            get
            {
                // Same parsing as MaximumAPIVersion: null, empty, non-numeric or out-of-range text
                // all give null.
                if (string.IsNullOrEmpty(Temp_minimum_api_version)) { return null; }
                try
                {
                    return Convert.ToInt32(Temp_minimum_api_version);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        [XmlIgnore]
        public bool APIVersionRestrictionSpecified
        {
            get
            {
                // This checks presence only, not value. An attribute written as
                // minimum_api_version="" counts as specified here, while MinimumAPIVersion still
                // returns null.
                return Temp_minimum_api_version != null ||
                       Temp_maximum_api_version != null;
            }
        }

        [XmlIgnore]
        public bool TargetProcessor_x32
        {
            get
            {
                // Reads the x86 attribute. The comparison ignores case, so "True" gives true,
                // while "yes", "1" or a missing attribute give false.
                return Temp_processor_x86 != null &&
                       Temp_processor_x86.ToLower() == "true";
            }
        }

        [XmlIgnore]
        public bool TargetProcessor_x64
        {
            get
            {
                return Temp_processor_x64 != null &&
                       Temp_processor_x64.ToLower() == "true";
            }
        }

        [XmlIgnore]
        public bool TargetProcessorTypeSpecified
        {
            get
            {
                // True when either processor attribute is present, whatever its value. So
                // x86="false" alone still counts as specified.
                return Temp_processor_x86 != null ||
                       Temp_processor_x64 != null;
            }
        }
    }

    public class TaskNode
    {
        [XmlAttribute("name")]
        public string name;

        [XmlAttribute("parameters")]
        public string parameters;
    }

    public class Language
    {
        [XmlAttribute("default_culture_registry")]
        public string default_culture_registry;

        [XmlAttribute("culture")]
        public string culture;

        [XmlAttribute("default_language_registry")]
        public string default_language_registry;

        [XmlText]
        public string Value;
    }

    public class TargetVersionLocation
    {
        [XmlAttribute("type")]
        public string type;

        [XmlAttribute("registry")]
        public string registry;

        [XmlText]
        public string Value;
    }

    public class EnableSubscriptionPart
    {
        [XmlAttribute("compulsory")]
        public string compulsory;

        [XmlAttribute("force_restart_after_subscription_part_added")]
        public string force_restart_after_subscription_part_added;

        [XmlText]
        public string Value;

        [XmlIgnore]
        public bool ForceRestartAfterSubscriptionPartsAdded
        {
            get
            {
                // Only "true" in any letter case enables the forced restart. A null, empty or
                // other value gives false.
                return !string.IsNullOrEmpty(force_restart_after_subscription_part_added)
                   && force_restart_after_subscription_part_added.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
        }
    }

    /// <summary>
    /// Message for responses from alert dialogs
    /// </summary>
    public class AlertDialogResponseMessage : MvxMessage
    {
        /// <summary>
        /// Carries only the sender, which is handed to MvxMessage, and has no payload of its own.
        /// </summary>
        public AlertDialogResponseMessage(object sender)
            : base(sender)
        {
        }
    }

    /// <summary>
    /// Maps the &lt;license&gt; root element. Its children are mapped by the XmlElement names on
    /// the fields below.
    /// </summary>
    [XmlRootAttribute(ElementName = "license")] // Receiver License
    public class License
    {
        [XmlElement("serialnumber")]
        public string serialNumber;

        [XmlElement("issued")]
        public string issued;

        [XmlElement("warrantyexpiration")]
        public WarrantyExpiration warrantyExpiration;

        [XmlElement("receiver")]
        public Receiver receiver;

        /// <summary>
        /// Because XmlElement sits on a List, each &lt;product&gt; element directly under
        /// &lt;license&gt; becomes one entry, with no wrapper element.
        /// </summary>
        [XmlElement("product")]
        public List<ProductLicense> products;

        [XmlElement("signature")]
        public string signature;
    }

    public class WarrantyExpiration
    {
        [XmlElement("receiverfirmware")]
        public string receiverFirmware;
    }

    public class Receiver
    {
        [XmlElement("compositeoptionkey")]
        public string compositeOptionKey;
        /// <summary>
        /// These flags are runtime state excluded from XML. The constructor starts both at false.
        /// </summary>
        [XmlIgnore]
        public bool OptionKeysHaveBeenChecked;
        [XmlIgnore]
        public bool CompositeOptionKeyIsInstalled;

        [XmlElement("optionkeys")]
        public OptionKeys optionKeys;

        [XmlElement("radioconfig")]
        public RadioConfig radioConfig;

        public Receiver()
        {
            OptionKeysHaveBeenChecked = false;
            CompositeOptionKeyIsInstalled = false;
        }
    }

    public class OptionKeys
    {
        /// <summary>
        /// Each &lt;optionkey&gt; element directly inside &lt;optionkeys&gt; becomes one list
        /// entry.
        /// </summary>
        [XmlElement("optionkey")]
        public List<OptionKey> optionKey;
    }

    public class OptionKey
    {
        [XmlElement("name")]
        public string name;

        [XmlElement("key")]
        public string key;

        /// <summary>
        /// Runtime flag excluded from XML. It is set false at construction and is never filled from
        /// the document.
        /// </summary>
        [XmlIgnore]
        public bool IsInstalled;

        public OptionKey()
        {
            IsInstalled = false;
        }
    }

    public class RadioConfig
    {
        /// <summary>
        /// Radio values are kept as the raw element text, with no numeric parsing.
        /// </summary>
        [XmlElement("radioclass")]
        public string radioClass;

        [XmlElement("countrycode")]
        public CountryCode countryCode;

        [XmlElement("rfpowerlevel")]
        public string rfPowerLevel;

        [XmlElement("channelspacing")]
        public string channelSpacing;

        [XmlElement("frequencymin")]
        public string frequencyMin;

        [XmlElement("frequencymax")]
        public string frequencyMax;

        [XmlElement("frequencytable")]
        public FrequencyTable FrequencyTable;
    }
    public class FrequencyTable
    {
        /// <summary>
        /// Holds one entry per &lt;receive&gt; element inside &lt;frequencytable&gt;.
        /// </summary>
        [XmlElement("receive")]
        List<Receive> receives;
    }
    public class Receive
    {
        [XmlElement("frequency")]
        public string frequency;
    }

    public class CountryCode
    {
        [XmlAttribute("id")]
        public string id;

        [XmlText]
        public string value;
    }

    public class LicenseType
    {
        /// <summary>
        /// Raw text of the demonstration attribute. The Demonstration property interprets it.
        /// </summary>
        [XmlAttribute("demonstration")]
        public string Temp_demonstrtion;

        [XmlText]
        public string Value;

        [XmlIgnore]
        public bool Demonstration
        {
            get
            {
                // True only when the attribute equals "true" ignoring case. A missing attribute
                // gives false.
                return Temp_demonstrtion != null &&
                     Temp_demonstrtion.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
        }
    }

    public class ProductLicense
    {
        [XmlElement("name")]
        public string name;

        [XmlElement("guid")]
        public string guid;

        [XmlElement("displayname")]
        public string displayName;

        /// <summary>
        /// A public auto-property, so the serializer reads and writes it as the &lt;type&gt;
        /// element.
        /// </summary>
        [XmlElement("type")]
        public LicenseType LicenseType { get; set; }

        [XmlElement("activation")]
        public string activation;

        /// <summary>
        /// IsNullable = true makes a null value serialize as an empty element marked xsi:nil="true"
        /// instead of being left out.
        /// </summary>
        [XmlElement("applicationdata", IsNullable = true)]
        public string applicationdata { get; set; }
    }

    /// <summary>
    /// Maps the &lt;drp&gt; root element.
    /// </summary>
    [XmlRoot("drp")]
    public class DRP
    {
        /// <summary>
        /// These properties have no XML attributes, so each maps to a child element named after the
        /// property, such as &lt;Organisation&gt;.
        /// </summary>
        public string Organisation { get; set; }
        public string JproxyServer { get; set; }
        public string JproxyServerInternal { get; set; }
        public string TccServer { get; set; }
    }
}
