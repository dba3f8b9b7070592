// Stands in for MvvmCross's binding context: owns a data context and the bindings made against it.
using System.Collections.Generic;

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext
    {
        object DataContext { get; set; }
        // Binds the target (a view) by MvxBind text.
        void Bind(object target, string bindingText);
        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<MvxFullBinding> bindings = new List<MvxFullBinding>();
        private object dataContext;

        public MvxBindingContext(object dataContext = null)
        {
            this.dataContext = dataContext;
        }

        public object DataContext
        {
            get { return dataContext; }
            // Setting the data context raises no DataContextChanged event here, unlike MvvmCross,
            // whose binding context raises one.
            set
            {
                dataContext = value;
                foreach (var binding in bindings.ToArray())
                    binding.DataContext = value;
            }
        }

        public void Bind(object target, string bindingText)
        {
            foreach (var description in MvxBindingParser.Parse(bindingText))
            {
                var binding = new MvxFullBinding(target, description);
                bindings.Add(binding);
                binding.DataContext = dataContext;
            }
        }

        public void ClearAllBindings()
        {
            foreach (var binding in bindings)
                binding.Dispose();
            bindings.Clear();
        }
    }
}
