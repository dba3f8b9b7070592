namespace Java.Interop
{
    internal class __TypeRegistrations
    {
        /// <summary>
        /// Filled lazily on the first lookup, so the string table is only built when a com/galravio type
        /// is first resolved.
        /// </summary>
        static string [] package_com_galravio_mappings;
        public static void RegisterPackages ()
        {
            TypeManager.RegisterPackages (new [] {"com/galravio"}, new System.Converter <string, System.Type> [] {lookup_com_galravio_package});
        }

        static System.Type Lookup (string [] mappings, string javaType)
        {
            // Returns null for a Java class not in the table; that null is passed back so the
            // runtime sees no managed binding.
            var map = TypeManager.LookupTypeMapping (mappings, javaType);
            if (map == null) {
                return null;
            }
            // Nested types use '/' in the mapped name, as in GalravioDeviceStub/Proxy.
            return System.Type.GetType (map);
        }

        static System.Type lookup_com_galravio_package (string klass)
        {
            if (package_com_galravio_mappings == null) {
                package_com_galravio_mappings = new string [] {
                    "com/galravio/IGalravioDevice$Default:Com.Galravio.GalravioDeviceDefault",
                    "com/galravio/IGalravioDevice$Stub:Com.Galravio.GalravioDeviceStub",
                    "com/galravio/IGalravioDevice$Stub$Proxy:Com.Galravio.GalravioDeviceStub/Proxy",
                };
            }
            return Lookup (package_com_galravio_mappings, klass);
        }
    }
}
