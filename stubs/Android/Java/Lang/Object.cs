// Stand-in of Mono.Android's Java.Lang.Object: the base of every Java peer.
namespace Java.Lang
{
    public partial class Object
    {
        public Object() { }
    }
}
