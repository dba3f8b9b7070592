using MilaTro.Core.ViewModels;

namespace MilaTro.Droid.SetProductSetup.Views
{
    // A new product type selector opens the product list of the type chosen last.
    public static class ProductTypeSelectorHelper
    {
        public static void SetupProductTypeSelector(ProductTypeSelectorFragmentViewModel viewModel) => viewModel.GetAvailableProductsForLastSelectedDeviceType();
    }
}
