/*
 * Deserializes a JSON string parameter into a typed TInit value and passes it to the subclass's
 * RealInit.
 */
using MvvmCross;
using MvvmCross.ViewModels;


namespace MilaTro.Core.ViewModels
{
    public abstract class BaseViewModel<TInit> : MvxViewModel
    {
        protected abstract void RealInit(TInit parameter);

        public void Init(string parameter)
        {
            // The JSON converter is resolved from the MvvmCross IoC container on every call, so it
            // must be registered before Init runs.
            var deserialized = Mvx.IoCProvider.Resolve<MvvmCross.Base.IMvxJsonConverter>().DeserializeObject<TInit>(parameter);
            RealInit(deserialized);
        }
    }
}
