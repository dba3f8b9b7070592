/*
 * A base view model with no members of its own, deriving directly from MvxViewModel.
 */
using MvvmCross.ViewModels;

namespace MilaTro.Core.ViewModels
{
    public class BaseViewModel : MvxViewModel
    {        
    }
}
