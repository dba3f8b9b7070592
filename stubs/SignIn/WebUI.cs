// Stand-in of the sign-in service's web UI library (Brimeto.WebUI): its log switch, and the hand-back of the
// results of the sign-in pages it starts (request codes below 1000). The stand-in shows no sign-in page, so no
// result is ever waited for.
using System.Diagnostics;
using Android.App;
using Android.Content;

namespace Brimeto.WebUI
{
    public static class Logging
    {
        public static SourceSwitch Switch { get; } = new SourceSwitch("Brimeto.WebUI");
    }

    public static class WebUIHelper
    {
        public static void SetResult(int requestCode, Result resultCode, Intent data)
        {
        }
    }
}
