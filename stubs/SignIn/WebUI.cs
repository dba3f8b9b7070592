// Stand-in of the sign-in service's web UI library (Brimeto.WebUI): its log switch.
using System.Diagnostics;

namespace Brimeto.WebUI
{
    public static class Logging
    {
        public static SourceSwitch Switch { get; } = new SourceSwitch("Brimeto.WebUI");
    }
}
