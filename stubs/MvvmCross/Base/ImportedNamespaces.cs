// Stands in for MvvmCross namespaces the app's files import without using anything from them (MvvmCross 5 names, logging, binding attributes).
namespace MvvmCross.Plugins.Messenger { internal static class NamespaceMarker { } }
namespace MvvmCross.Core.ViewModels { internal static class NamespaceMarker { } }
namespace MvvmCross.Logging { internal static class NamespaceMarker { } }
namespace MvvmCross.Binding.Attributes { internal static class NamespaceMarker { } }
