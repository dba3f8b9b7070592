// Stands in for MvvmCross's source-to-target binding: follows a dotted source path through PropertyChanged, converts, sets the target.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using MvvmCross.Converters;

namespace MvvmCross.Binding
{
    public class MvxFullBinding : IDisposable
    {
        private readonly IMvxTargetBinding target;
        private readonly MvxBindingDescription description;
        private readonly IMvxValueConverter converter;
        private readonly string[] path;
        // Targets are views: they are set on the thread the binding was made on.
        private readonly SynchronizationContext context = SynchronizationContext.Current;
        private readonly List<INotifyPropertyChanged> observed = new List<INotifyPropertyChanged>();
        private object dataContext;
        private bool updatingSource;

        public MvxFullBinding(object target, MvxBindingDescription description)
        {
            this.description = description;
            this.target = Mvx.IoCProvider.Resolve<IMvxTargetBindingFactoryRegistry>().CreateBinding(target, description.TargetName);
            if (description.Converter != null)
                converter = Mvx.IoCProvider.Resolve<IMvxValueConverterRegistry>().Find(description.Converter)
                    ?? throw new InvalidOperationException($"No value converter '{description.Converter}'");
            var source = description.SourcePath.Trim();
            // The path is split only at dots, so an indexer segment such as Items[0], which
            // MvvmCross accepts, finds no property here and the target gets null.
            path = source == "" || source == "." ? new string[0] : source.Split('.');
            var mode = description.Mode == MvxBindingMode.Default ? this.target.DefaultMode : description.Mode;
            // Values typed into the view go back to the source only where no converter stands between them.
            if (mode == MvxBindingMode.TwoWay && converter == null && path.Length > 0)
                this.target.ValueChanged += OnTargetChanged;
        }

        public object DataContext
        {
            get { return dataContext; }
            set
            {
                dataContext = value;
                Refresh();
            }
        }

        // Re-reads the whole path, watching every object on it, and pushes the value to the target.
        private void Refresh()
        {
            object value;
            var resolved = dataContext != null;
            lock (observed)
            {
                Unhook();
                value = dataContext;
                foreach (var name in path)
                {
                    if (value == null)
                    {
                        resolved = false;
                        break;
                    }
                    if (value is INotifyPropertyChanged notifying)
                    {
                        notifying.PropertyChanged += OnSourceChanged;
                        observed.Add(notifying);
                    }
                    var property = MvxBindingPath.FindProperty(value.GetType(), name);
                    resolved = property != null;
                    value = property?.GetValue(value);
                }
            }
            // A path that does not reach its property clears the target without asking the converter.
            if (converter != null && resolved)
                value = converter.Convert(value, target.TargetValueType, description.ConverterParameter, CultureInfo.CurrentUICulture);
            OnTargetThread(() => target.SetValue(value));
        }

        private void OnSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!updatingSource && (string.IsNullOrEmpty(e.PropertyName) || Array.IndexOf(path, e.PropertyName) >= 0))
                Refresh();
        }

        private void OnTargetChanged(object value)
        {
            var owner = dataContext;
            for (var i = 0; i < path.Length - 1 && owner != null; i++)
                owner = MvxBindingPath.FindProperty(owner.GetType(), path[i])?.GetValue(owner);
            var property = owner == null ? null : MvxBindingPath.FindProperty(owner.GetType(), path[path.Length - 1]);
            if (property == null || !property.CanWrite)
                return;
            updatingSource = true;
            try
            {
                property.SetValue(owner, MvxBindingPath.CoerceTo(value, property.PropertyType));
            }
            finally
            {
                updatingSource = false;
            }
        }

        private void OnTargetThread(Action action)
        {
            if (context == null || SynchronizationContext.Current == context)
                action();
            else
                context.Post(_ => action(), null);
        }

        private void Unhook()
        {
            foreach (var notifying in observed)
                notifying.PropertyChanged -= OnSourceChanged;
            observed.Clear();
        }

        public void Dispose()
        {
            lock (observed)
                Unhook();
            target.ValueChanged -= OnTargetChanged;
            target.Dispose();
        }
    }
}
