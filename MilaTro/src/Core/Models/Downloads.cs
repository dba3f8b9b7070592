/*
 * Maps a downloads XML document onto objects through XmlSerializer attributes, and picks the
 * newest Android self-update entry for the running brand. BestBrandedSelfUpdate resolves
 * IPlatformSupport from the MvvmCross IoC container and chooses one of three self-update lists by
 * CurrentIMFlavour. It keeps the winner in a public field. Package holds raw string fields and can
 * strip bracketed parts from systemversion.
 */
using MilaTro.Core.Utils;
using MilaTro.Core.Utils.Interfaces;

using Android.Content;
using MvvmCross;
namespace MilaTro.Core.Models
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlRoot(ElementName = "downloads")]
    public class Downloads
    {
        [XmlElement("package")]
        public Package Package;

        [XmlElement("install")]
        public List<InstallEntry> Installs
        {
            get {return this.installs;}
            set {this.installs = value;}
        }
        [XmlElement("self_update", IsNullable=true)]
        public List<InstallEntry> SelfUpdates;
        [XmlElement("self_update_spectra", IsNullable = true)]
        public List<InstallEntry> SelfUpdatesSpectra;
        [XmlElement("self_update_debranded", IsNullable = true)]
        public List<InstallEntry> SelfUpdatesDebranded;
        private List<InstallEntry> installs;

        /// <summary>
        /// Filled by the first BestBrandedSelfUpdate call that finds an entry. Later calls return
        /// it even if the lists have changed since.
        /// </summary>
        public InstallEntry cachedBestSelfUpdate = null;
        public InstallEntry BestBrandedSelfUpdate()
        {

            // A null result leaves this field empty, so the search runs again on the next call.
            if (cachedBestSelfUpdate == null)
            {
                InstallEntry best = null;
                System.Version bestVersion = null;
                IPlatformSupport platformSupport = Mvx.IoCProvider.Resolve<IPlatformSupport>();
                if (platformSupport != null)
                {
                    // Get the list of installs based on brand
                    List<InstallEntry> list = null;
                    switch (platformSupport.CurrentIMFlavour)
                    {
                        case Brand.Spectra:
                            list = this.SelfUpdatesSpectra;
                            break;
                        case Brand.Debranded:
                            list = this.SelfUpdatesDebranded;
                            break;
                        default:
                            list = this.SelfUpdates;
                            break;
                    }
                    foreach (InstallEntry entry in list)
                    {
                        if (entry.HardwareMatchAny("Android"))
                        {
                            // check version
                            System.Version version = null;
                            // On text that doesn't parse, such as "beta", version stays null.
                            System.Version.TryParse(entry.Version, out version);
                            // The first Android entry is always taken, even with an unparsed
                            // version. A later entry replaces it only if it parses higher.
                            // Version.CompareTo(null) is positive, so "1.0" beats a first entry
                            // whose version failed to parse.
                            if (best == null || (version != null && version.CompareTo(bestVersion) > 0))
                            {
                                best = entry;
                                bestVersion = version;
                            }
                        }
                    }
                }
                cachedBestSelfUpdate = best;
            }
            return cachedBestSelfUpdate;
        }
    }

    public class Package
    {
        public string number;
        public string sequence;
        public string systemversion;
        public string description;
        public string closed;
        public string entitledate;
        public string emulatorversion;
        public string product;
        public string productdescription;
        public string warrantytag;        
        public string licensingmethod;

        public String PackageVerstionString()
        {
            String version = "";
            if (systemversion != null)
            {
                version = systemversion;
                // Removes bracketed groups from the end inward. For example, "5.2 (build 7) (rc)"
                // becomes "5.2 (build 7)" and then "5.2".
                int start = version.LastIndexOf('(');
                while (start != -1)
                {
                    int end = version.LastIndexOf(')');
                    // "(" and ")" are searched independently. In "5.2 (a" no ")" follows the "(",
                    // so the loop stops and the text is returned unchanged.
                    if (end == -1 || end <= start) { break; }
                    version = version.Remove(start, end - start + 1).Trim();
                    start = version.LastIndexOf('(');
                }
            }
            return version;
        }
    }
}
