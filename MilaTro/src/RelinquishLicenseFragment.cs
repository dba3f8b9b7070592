/*
 * Shows the parts licensed under a serial as a selectable tree and hands the part numbers of the
 * selected nodes to the view model to relinquish. The view model raises LoadRelinquishParts with a
 * part list, and the fragment builds the tree and puts a new tree view in the container. When
 * RelinquishSelectedParts is raised, the fragment gathers the selection or shows an alert. Across
 * a rotation, node selection is copied into the view model's PartList on save, and the tree is
 * rebuilt from that list. Both event handlers are attached in OnCreateView and detached in
 * OnDestroyView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AutoMapper;
using Com.Unnamed.B.Atv.Model;
using Com.Unnamed.B.Atv.View;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using MilaTro.Core.Models;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.ViewModels;
using MilaTro.Droid;
using MilaTro.Droid.Views.Fragments;
using MilaTro.Droid.Views.TreeView;

internal class RelinquishLicenseFragment : BaseFragment<RelinquishLicenseFragmentViewModel>
{
    /// <summary>
    /// Null until the first part list arrives; RelinquishSelectedLicenses treats null as not signed
    /// in.
    /// </summary>
    private AndroidTreeView? _treeView;
    private LinearLayout? _container;
    private TextView? _alertMessage;
    private bool _isScreenRotated;
    /// <summary>
    /// Root of the last built tree, kept so its selection can be copied back on save.
    /// </summary>
    private TreeNode? _nodes;

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        if (savedInstanceState != null)
        {
            if (savedInstanceState.ContainsKey("_isScreenRotated"))
            {
                _isScreenRotated = savedInstanceState.GetBoolean("_isScreenRotated");
            }
        }

        // The base view is discarded; the bound layout inflated below is returned.
        var ignored = base.OnCreateView(inflater, container, savedInstanceState);

        if (ViewModel == null)
        {
            var loader = MvvmCross.Mvx.IoCProvider.Resolve<IMvxViewModelLoader>();
            ViewModel = loader.LoadViewModel(new MvxViewModelRequest(typeof(RelinquishLicenseFragmentViewModel), null, null), null) as RelinquishLicenseFragmentViewModel;
        }

        RetainInstance = true;

        var viewModel = ViewModel;
        // Arguments reach the view model before the load handler is attached.
        if (Arguments != null)
        {
            viewModel.LoadArgumentsFromParentFragment(Arguments);
        }

        // OnRelinquishPartsLoaded writes into _container, which is only assigned a few lines
        // below.
        viewModel.LoadRelinquishParts += OnRelinquishPartsLoaded;

        var view = this.BindingInflate(Resource.Layout.RelinquishLicense_View, null);
        viewModel.RelinquishSelectedParts += RelinquishSelectedLicenses;

        _container = view.FindViewById<LinearLayout>(Resource.Id.layout_container);

        _alertMessage = view.FindViewById<TextView>(Resource.Id.text_alert_message);


        return view;
    }

    public override void OnViewCreated(View view, Bundle savedInstanceState)
    {
        base.OnViewCreated(view, savedInstanceState);
        var viewModel = ViewModel;
        // Each OnCreateView inflates a new layout, so after a rotation the tree is rebuilt into
        // the new container from the retained part list.
        if (_isScreenRotated)
        {
            if (viewModel.PartList != null)
            {
                OnRelinquishPartsLoaded(viewModel.PartList);
            }
        }

        if (_treeView != null)
        {
            // Restores the saved tree view state onto the tree just rebuilt.
            if (savedInstanceState != null && savedInstanceState.ContainsKey("TreeViewState"))
            {
                _treeView.RestoreState(savedInstanceState.GetString("TreeViewState"));
            }
        }
    }

    public void OnRelinquishPartsLoaded(List<Part> parts)
    {
        // Any earlier tree view is disposed and its views removed, so the container holds one
        // tree.
        _nodes = GetRelinquishPartsTree(parts);
        if (_treeView != null)
        {
            _treeView.Dispose();
            _container.RemoveAllViewsInLayout();
        }

        _treeView = new AndroidTreeView(Android.App.Application.Context, _nodes);
        _treeView.SelectionModeEnabled = true;
        _container.AddView(_treeView.View);
        _treeView.SetDefaultAnimation(true);
        _container.Invalidate();
    }

    public override void OnSaveInstanceState(Bundle outState)
    {
        base.OnSaveInstanceState(outState);
        if (_treeView != null)
        {
            // Saves the tree view state that OnViewCreated restores after a rotation.
            outState.PutString("TreeViewState", _treeView.SaveState);
        }

        var viewModel = ViewModel;
        if (viewModel.PartList != null && _nodes != null)
        {
            // Copies each node's selection into PartList so that GetNode reselects it when the
            // tree is rebuilt.
            IterateTree(_nodes.Children);
        }

    }

    /// <summary>
    /// Walks the tree depth first, starting below the root. A part number can appear in more than
    /// one node, and the last node visited sets the Selected value.
    /// </summary>
    private void IterateTree(IList<Com.Unnamed.B.Atv.Model.TreeNode> children)
    {
        foreach (var child in children)
        {
            if (child != null)
            {
                RelinquishPartsItem parentPart = child.Value as RelinquishPartsItem;
                SelectNode(parentPart, child.Selected);

                if (child.Children.Count > 0)
                {
                    IterateTree(child.Children);
                }
            }
        }
    }

    private void SelectNode(RelinquishPartsItem parentPart, bool selected)
    {
        RelinquishLicenseFragmentViewModel viewModel = ViewModel;
        // Only the first part with a matching part number is updated.
        Part relinquishPart = viewModel.PartList.Where(partPartitem => partPartitem.OraclePartNumber.Equals(parentPart.OraclePartNumber)).FirstOrDefault();
        relinquishPart.Selected = selected;
    }

    public void RelinquishSelectedLicenses()
    {
        var viewModel = ViewModel;
        if (_treeView != null)
        {
            // Any selected nodes count, and each one adds its part number to the list.
            var selectedParts = _treeView.Selected;
            if (selectedParts.Count > 0)
            {
                List<string> licenses = new List<string>();
                foreach (var selectedPart in selectedParts)
                {
                    RelinquishPartsItem part = selectedPart.Value as RelinquishPartsItem;
                    licenses.Add(part.OraclePartNumber);
                }
                viewModel.RelinquishProductLicenses(licenses);
            }
            else
            {
                viewModel.ShowAlertDialog(Resources.GetString(Resource.String.error_message), Resources.GetString(Resource.String.no_selected_parts));
            }
        }
        else
        {
            viewModel.ShowAlertDialog(Resources.GetString(Resource.String.error_message), Resources.GetString(Resource.String.not_signed_in_notification));
        }
    }

    /// <summary>
    /// Builds the tree in two passes. The first pass adds every part with a part number under the
    /// root. The second pass adds another node for each such part. A part with IsDependentOn set
    /// goes under the root's first child. Any other part is placed by GetParent, falling back to
    /// the root. Example: with parts A and B, where B depends on "A", the first pass gives root→A,
    /// B, and the second pass adds a B node under A.
    /// </summary>
    private TreeNode GetRelinquishPartsTree(List<Part> parts)
    {

        var viewModel = ViewModel;
        RelinquishPartsItem productPart = new RelinquishPartsItem()
        {
            DisplayName = viewModel._serial,
            OraclePartNumber = ""
        };

        //setting the top node
        TreeNode relinquishPartsNode = new TreeNode(productPart).SetViewHolder(new RelinquishPartsViewHolder(Android.App.Application.Context));


        foreach (var part in parts)
        {
            // Parts without a part number are left out of the tree in both passes.
            if (!string.IsNullOrEmpty(part.OraclePartNumber.Trim()))
            {
                relinquishPartsNode.AddChild(GetNode(part));
            }
        }


        // Set only once, so dependent parts always attach to the root's first child.
        TreeNode? lastChildNode = null;
        if (relinquishPartsNode.Children.Count > 0)
        {
            lastChildNode = relinquishPartsNode.Children[0];
        }

        foreach (var part in parts)
        {
            if (!string.IsNullOrEmpty(part.OraclePartNumber.Trim()))
            {
                if (!string.IsNullOrEmpty(part.IsDependentOn))
                {
                    if (lastChildNode != null)
                    {
                        lastChildNode.AddChild(GetNode(part));
                    }
                    else
                    {
                        relinquishPartsNode.AddChild(GetNode(part));
                    }

                }
                else
                {
                    var parent = GetParent(part, relinquishPartsNode);
                    if (parent != null)
                    {
                        parent.AddChild(GetNode(part));
                    }
                    else
                    {
                        relinquishPartsNode.AddChild(GetNode(part));
                    }
                }
            }
        }
        return relinquishPartsNode;
    }

    /// <summary>
    /// Tries each '|'-separated entry of IsDependentOn in order and returns the first node found.
    /// Example: for "P1|P2", P2 is searched only if P1 is not in the tree. Returns null when none
    /// of the entries match.
    /// </summary>
    private TreeNode? GetParent(Part part, TreeNode nodeArray)
    {
        string[] productParts = part.IsDependentOn.Split('|');
        TreeNode? node = null;
        string lastProductPart;
        int productIndex = 0;
        do
        {
            lastProductPart = productParts[productIndex];
            node = GetPNode(lastProductPart, nodeArray);
            if (node != null)
            {
                break;
            }
            else
            {
                productIndex++;
            }
        }
        while (productIndex < productParts.Length);

        return node;
    }

    /// <summary>
    /// Searches depth first, checking this node before its children, and returns the first node
    /// whose part number equals the target. A node whose value is not a RelinquishPartsItem fails
    /// the pattern match, so neither it nor its children are searched.
    /// </summary>
    private TreeNode GetPNode(string lastParentProductPart, TreeNode node)
    {
        switch (node.Value as RelinquishPartsItem)
        {
            case RelinquishPartsItem nodeValue:
                if (nodeValue.OraclePartNumber.Equals(lastParentProductPart))
                {
                    return node;
                }
                else
                {
                    foreach (var child in node.Children)
                    {
                        var found = GetPNode(lastParentProductPart, child);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
                break;
        }
        return null;
    }

    private TreeNode GetNode(Part part)
    {
        // AutoMapper copies the part into the item shown by the view holder.
        RelinquishPartsItem partItem = Mapper.Map<RelinquishPartsItem>(part);
        TreeNode node = new TreeNode(partItem).SetViewHolder(new RelinquishPartsViewHolder(Application.Context));
        // A part selected before (kept through a rotation) is selected again.
        if (part.Selected)
        {
            node.Selected = true;
        }
        return node;
    }

    public override void OnDestroyView()
    {
        var viewModel = ViewModel;
        // Because the retained fragment attaches both handlers again in every OnCreateView,
        // detaching them here keeps one subscription per view.
        viewModel.LoadRelinquishParts -= OnRelinquishPartsLoaded;
        viewModel.RelinquishSelectedParts -= RelinquishSelectedLicenses;
        base.OnDestroyView();
    }

    public override void OnDestroy()
    {
        // With RetainInstance set, this runs only on final teardown, not on rotation, so the
        // message and button state are reset to the sign-in state only then.
        var viewModel = ViewModel;
        viewModel.Message = Resources.GetString(Resource.String.label_relinquish_license);
        viewModel.RelinquishLicenseButtonState = RelinquishLicenseButtonState.SIGNIN;
        base.OnDestroy();
    }
}
