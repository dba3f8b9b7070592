// Stand-in of Android.Views.View (placeholder until the Android views/activities stand-in brings the full one).
namespace Android.Views
{
    public partial class View : Java.Lang.Object { }
}
