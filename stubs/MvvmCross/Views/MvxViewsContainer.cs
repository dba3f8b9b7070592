// Stands in for MvvmCross's views container: finds the view type that shows a view model.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.ViewModels;

namespace MvvmCross.Views
{
    // Implemented by the platform's activities and fragments.
    public interface IMvxView
    {
        IMvxViewModel ViewModel { get; set; }
    }

    public interface IMvxViewsContainer
    {
        Type GetViewType(Type viewModelType);
    }

    public class MvxViewsContainer : IMvxViewsContainer
    {
        private readonly Lazy<List<Type>> views;

        public MvxViewsContainer(IEnumerable<Assembly> assemblies)
        {
            views = new Lazy<List<Type>>(() => assemblies.SelectMany(a => a.GetTypes())
                .Where(t => t.IsClass && !t.IsAbstract && typeof(IMvxView).IsAssignableFrom(t)).ToList());
        }

        // [MvxViewFor] first, then a view whose typed ViewModel property is that view model,
        // then the name: XViewModel shown by XView, X, XFragment or XActivity.
        public Type GetViewType(Type viewModelType)
        {
            var name = viewModelType.Name.EndsWith("ViewModel") ? viewModelType.Name.Substring(0, viewModelType.Name.Length - "ViewModel".Length) : viewModelType.Name;
            var names = new[] { name + "View", name, name + "Fragment", name + "Activity" };
            return views.Value.FirstOrDefault(t => t.GetCustomAttribute<MvxViewForAttribute>()?.ViewModel == viewModelType)
                ?? views.Value.FirstOrDefault(t => t.GetProperties().Any(p => p.Name == "ViewModel" && p.PropertyType == viewModelType))
                ?? views.Value.FirstOrDefault(t => names.Contains(t.Name))
                ?? throw new InvalidOperationException($"No view found for {viewModelType.FullName}");
        }
    }
}
