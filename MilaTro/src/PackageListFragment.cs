using System;
using Android.OS;
using Android.Views;
using System.Collections.Generic;
using System.Linq;
using MilaTro.Core.Models.Interfaces;
using Com.Unnamed.B.Atv.View;
using Com.Unnamed.B.Atv.Model;
using MilaTro.Core.ViewModels;
using MilaTro.Droid;
using MilaTro.Droid.Views.Fragments;
using MilaTro.Droid.Views.TreeView;
using AutoMapper;
using Android.Widget;
using MvvmCross;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using MilaTro.Core.Models.Enums;

/// <summary>
/// Registers the fragment under a fixed Java name, so layouts or code that refer to
/// "milaTro.droid.views.PackageListView" resolve to this class.
/// </summary>
[Android.Runtime.Register("milaTro.droid.views.PackageListView")]
class PackageListFragment : BaseFragment<PackageListViewModel>
{
    AndroidTreeView treeView;
    LinearLayout treeViewContainer;
    bool isScreenRotated;
    bool isTreeViewFullyConstructed;
    TreeNode modelnode;

    public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        var view = base.OnCreateView(inflater, container, savedInstanceState);

        //If screen is rotated then tree view is constructed after orientation change is completed
        if (savedInstanceState != null && savedInstanceState.ContainsKey("_isScreenRotated"))
        {
            isScreenRotated = savedInstanceState.GetBoolean("_isScreenRotated");
        }

        if (ViewModel == null)
        {
            var viewModelLoader = Mvx.IoCProvider.Resolve<IMvxViewModelLoader>();
            ViewModel = viewModelLoader.LoadViewModel(new MvxViewModelRequest(typeof(PackageListViewModel), null, null), null) as PackageListViewModel;
        }

        // The bound layout replaces the view from the base class, and it is the one that gets
        // returned.
        var boundView = this.BindingInflate(Resource.Layout.fragment_package_list, null);

        treeViewContainer = boundView.FindViewById<LinearLayout>(Resource.Id.linearlayout_tree_container);

        if (this.Arguments != null)
        {
            ViewModel.LoadDataFromParentFragment(this.Arguments);
        }

        // These subscriptions are removed in OnDestroyView; because RetainInstance keeps the
        // fragment alive across rotation, that prevents duplicate handlers when the view is
        // recreated.
        ViewModel.PackageListReloaded += CreateAndUpdateTreeView;
        ViewModel.HandleResponseFromAlertDialog += DoActionOnSelection;
        ViewModel.GetSelectedItems += SetSelectedItemsStateInTreeView;
        ViewModel.UpdateTreeViewConsructionSate += OnTreeConstructionStateChanged;

        // Retaining the instance keeps treeView, modelnode and the flags across rotation, which
        // the rotation path in OnViewCreated depends on.
        RetainInstance = true;

        return boundView;
    }

    private void DoActionOnSelection(AlertBoxReturnMessageState selectedAlertBoxState)
    {
        var vm = ViewModel;

        switch (selectedAlertBoxState)
        {
            case AlertBoxReturnMessageState.ACTIVATE_ENTITLEMENTS:
                vm.ApplyEntitlementsThenInstall();
                break;

            case AlertBoxReturnMessageState.DOWNLOAD_PACKAGE_VERSION_OF_TIM:
                vm.UpdateApp(selectedAlertBoxState);
                break;
            case AlertBoxReturnMessageState.CANCEL_ACTIVATION:
                vm.ReturnToTIMScanView();
                break;
            case AlertBoxReturnMessageState.CONTINUE_WITH_PREINSTALL_WARNINGS_AND_INSTALLS:
                vm.DisplayPreInstallMessages(false);
                break;
            case AlertBoxReturnMessageState.DELETE_DEMO_AND_INSTALL_LICENSE:
                // Same flow as ACTIVATE_ENTITLEMENTS, but with false passed in.
                vm.ApplyEntitlementsThenInstall(false);
                break;
            // Both of these answers are acknowledged without any action.
            case AlertBoxReturnMessageState.ACTIVATE_ENTITLEMENTS_FROM_DOWNLOAD_LICENSE:
                break;
            case AlertBoxReturnMessageState.DO_NOTHING:
                break;
        }
    }

    public override void OnSaveInstanceState(Bundle outState)
    {
        base.OnSaveInstanceState(outState);
        if (treeView != null)
        {
            // The model is synced too, so selections survive after the views are destroyed.
            outState.PutString("TreeViewState", treeView.SaveState);
            // modelnode is assigned together with treeView, so it is set whenever treeView is
            // non-null.
            UpdateSelectionStates(modelnode.Children);
        }
    }

    private void SetSelectedItemsStateInTreeView()
    {
        // Invoked through GetSelectedItems; it needs a tree to have been built, because modelnode
        // is null before the first build.
        UpdateSelectionStates(modelnode.Children);
    }

    /// <summary>
    /// This method copies the selection state of the tree view nodes to the install entries
    /// </summary>
    private void UpdateSelectionStates(IList<TreeNode> nodes)
    {
        var vm = ViewModel;
        foreach (var node in nodes)
        {
            // A node whose value is not an InstallEntryItem passes null to SetEntrySelected.
            var nodeEntry = node.Value as InstallEntryItem;

            SetEntrySelected(nodeEntry, vm.RootSection, node.Selected);

            if (node.Children != null)
            {
                if (node.Children.Count > 0)
                {
                    UpdateSelectionStates(node.Children);
                }
            }
        }
    }


    public override void OnViewCreated(Android.Views.View view, Bundle savedInstanceState)
    {
        var vm = ViewModel;

        // On a fresh creation the data source is cleared. After a rotation the tree is rebuilt
        // here, unless the view model is still constructing it, in which case PackageListReloaded
        // builds it later.
        if (!isScreenRotated)
        {
            vm.PackagesTreeViewDataSource.Clear();
        }
        else if (!vm.isTreeConstructionInprogress)
        {
            if (vm.RootSection != null)
            {
                CreateAndUpdateTreeView(vm.shouldTreeBeExpanded);
            }
        }

        if (savedInstanceState != null)
        {
            if (savedInstanceState.ContainsKey("TreeViewState") && treeView != null)
            {
                // This relies on treeView having been created above; a saved state without a
                // rotation rebuild finds treeView null and is skipped.
                treeView.RestoreState(savedInstanceState.GetString("TreeViewState"));
            }
        }

        base.OnViewCreated(view, savedInstanceState);
    }

    public void OnTreeConstructionStateChanged()
    {
        isTreeViewFullyConstructed = false;
    }

    void ExpandRecursively(AndroidTreeView tView, TreeNode model)
    {
        bool shouldCollapse = false;
        if (model.Children != null)
        {
            if (model.Children.Count > 0)
            {
                shouldCollapse = true;
                foreach (TreeNode child in model.Children)
                {
                    var eachPackage = child.Value as InstallEntryItem;

                    // A parent collapses only if every child still needs work; a single child that
                    // is UPTO_DATE or DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED keeps the parent
                    // as it was left. A child whose value is not an InstallEntryItem throws here.
                    shouldCollapse = shouldCollapse && eachPackage.CurrentInstallEntryState != InstallationState.UPTO_DATE && eachPackage.CurrentInstallEntryState != InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED;

                    // Recursion comes after the check, so deeper groups are collapsed on their own
                    // terms whatever this level decides.
                    ExpandRecursively(tView, child);
                }
            }
        }

        if (shouldCollapse)
        {
            tView.CollapseNode(model);
        }
    }

    void CreateAndUpdateTreeView(bool ShouldTreeExpand)
    {
        var vm = ViewModel;
        // The model tree is rebuilt from the view model each time, so selections not yet copied
        // back through UpdateSelectionStates are lost.
        modelnode = GetRootItem(vm.RootSection);

        if (treeView != null)
        {
            // The old tree view is disposed and its views removed before the new one is added, so
            // the container never holds two trees.
            treeView.Dispose();

            treeViewContainer.RemoveAllViewsInLayout();
        }

        treeView = new AndroidTreeView(Android.App.Application.Context, modelnode);

        if (treeView != null)
        {
            treeView.SetDefaultAnimation(true);

            treeView.SelectionModeEnabled = true;

            treeViewContainer.AddView(treeView.View);
            treeViewContainer.Invalidate();

            if (ShouldTreeExpand)
            {
                // ExpandAll runs before ExpandRecursively, which then collapses the groups whose
                // children all need work.
                treeView.ExpandAll();
            }

            if (modelnode.Children != null)
            {
                foreach (TreeNode child in modelnode.Children)
                {
                    ExpandRecursively(treeView, child);
                }
            }
            // From here on, CreateAndReturnTreeNode uses the DefaultOff rules for rebuilds
            // until OnTreeConstructionStateChanged clears the flag.
            isTreeViewFullyConstructed = true;
        }
    }

    public void CommitSelectedNodes()
    {
        // Only selected nodes are written back as true; deselected nodes keep their earlier model
        // state.
        IList<TreeNode> selectedItems = treeView.Selected;
        var vm = ViewModel;

        foreach (TreeNode item in selectedItems)
        {
            InstallEntryItem id = item.Value as InstallEntryItem;
            SetEntrySelected(id, vm.RootSection, true);
        }
    }

    /// <summary>
    /// Sets the current selection state of the entries 
    /// </summary>
    /// <returns><c>true</c>, if selection state was set, <c>false</c> otherwise.</returns>
    /// <param name="entryToSelect">Entry to check/uncheck in tree view.</param>
    /// <param name="rootEntry">Root entry maintaining internal data collection.</param>
    /// <param name="currentSelectedState">If set to <c>true</c> current selected state of the entry.</param>
    public bool SetEntrySelected(InstallEntryItem entryToSelect, IInstallEntry rootEntry, bool currentSelectedState)
    {
        if (entryToSelect.CurrentInstallEntryState is InstallationState.UPTO_DATE or InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED)
        {
            if (!entryToSelect.AllowComponentReinstall)
            {
                return false;
            }

            // For an installed entry, the selection is copied only
            // when all three checks pass; otherwise the model is left unchanged and false comes
            // back.
            if (entryToSelect.ComponentReinstallClickCount < 2)
            {
                return false;
            }

            if (entryToSelect.CurrentInstallEntryState != InstallationState.OUTOF_DATE)
            {
                return false;
            }
        }

        // Entries are matched by UID, not by reference, because tree nodes hold mapped
        // InstallEntryItem copies rather than the model entries.
        if (rootEntry.UID.Equals(entryToSelect.UID))
        {
            rootEntry.CurrentInstallEntryState = entryToSelect.CurrentInstallEntryState;
            rootEntry.Selected = currentSelectedState;
            return true;
        }
        else {
            foreach (var item in rootEntry.Children)
            {
                bool isFound = SetEntrySelected(entryToSelect, item, currentSelectedState);

                if (isFound)
                {
                    break;
                }
            }
            // Returns false even when a sub entry matched, so only a direct match at this level
            // reports true; the break still ends the search at the first match among siblings.
            return false;
        }
    }

    /// <summary>
    /// Recursively constructs the tree for the entry and its sub entries
    /// </summary>
    /// <returns>The tree node representing the entry in view</returns>
    /// <param name="entry">Entry.</param>
    TreeNode GetRootItem(IInstallEntry entry)
    {
        TreeNode treeNode = CreateAndReturnTreeNode(entry);

        if (entry.Children.Count() > 0)
        {
            foreach (var item in entry.Children)
            {
                treeNode.AddChild(GetRootItem(item));
            }
        }

        return treeNode;
    }

    /// <summary>
    /// Creates and return TreeNode item.
    /// </summary>
    /// <returns>The tree node.</returns>
    /// <param name="entry">Entry.</param>
    TreeNode CreateAndReturnTreeNode(IInstallEntry entry)
    {
        var eachPackageState = Mapper.Map<IInstallEntry, InstallEntryItem>(entry);
        var node = new TreeNode(eachPackageState).SetViewHolder(new InstallEntryViewHolder(Android.App.Application.Context));

        //Here Setting Default Selection State Of TreeView(ON OR OFF)
        if (entry.DefaultOff == false)
        {
            // Entries not off by default are pre-selected only on the first build, while
            // isTreeViewFullyConstructed is false, and only if they are neither up to date nor
            // newer on the device.
            if (!isTreeViewFullyConstructed && (eachPackageState.CurrentInstallEntryState != InstallationState.UPTO_DATE) && (eachPackageState.CurrentInstallEntryState != InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED))
            {
                node.Selected = true;
            }
        }
        else if (entry.DefaultOff == true)
        {
            // Entries off by default are selected only on rebuilds after a full
            // construction, with the same two install states excluded.
            if (isTreeViewFullyConstructed && ((eachPackageState.CurrentInstallEntryState != InstallationState.UPTO_DATE) && (eachPackageState.CurrentInstallEntryState != InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED)))
            {
                node.Selected = true;
            }
        }

        return node;
    }

    public override bool OnOptionsItemSelected(IMenuItem item)
    {
        var vm = ViewModel;
        // Every menu item, whichever it is, moves on to the next site.
        vm.GoToNextSite();
        return base.OnOptionsItemSelected(item);
    }

    public override void OnDestroyView()
    {
        var vm = ViewModel;

        vm.PackageListReloaded -= CreateAndUpdateTreeView;
        vm.GetSelectedItems -= SetSelectedItemsStateInTreeView;
        vm.UpdateTreeViewConsructionSate -= OnTreeConstructionStateChanged;
        vm.HandleResponseFromAlertDialog -= DoActionOnSelection;

        base.OnDestroyView();
    }
}
