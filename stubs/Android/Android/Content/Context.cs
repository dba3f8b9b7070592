// Stand-in of Android.Content.Context (placeholder until the Android views/activities stand-in brings the full one).
namespace Android.Content
{
    public abstract partial class Context : Java.Lang.Object { }
}
