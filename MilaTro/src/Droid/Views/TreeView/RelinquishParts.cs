/*
 * Draws one row of a checkbox tree of parts, titled with the part's display name and part number.
 * It keeps the checkbox and the node's selection in step, using the same press, preview and revert
 * handling as the install entry holder but without reinstall or setting logic. ToggleSelectionMode
 * arms the preview flag when the node changed outside the view, so the following programmatic
 * CheckedChange is applied to the node and its children.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Com.Unnamed.B.Atv.Model;
using Com.Unnamed.B.Atv.View;
using Android.Util;
using MvvmCross;

namespace MilaTro.Droid.Views.TreeView
{
    public class RelinquishPartsViewHolder : TreeNode.BaseNodeViewHolder
    {
        private Context mcontext;
        private ImageView mimageView;
        private CheckBox mcheckBox;
        private TextView mpartDetail;
        /// <summary>
        /// Armed by ToggleSelectionMode so that one non-press CheckedChange is treated like a
        /// press; the handler clears it.
        /// </summary>
        private bool misPreview;
        public RelinquishPartsViewHolder(Context context) : base(context)
        {
            mcontext = context;
            ContainerStyle = Resource.Style.AddNodeHolderNodeStyle;
        }

        public override View CreateNodeView(TreeNode treeNode, Java.Lang.Object nodeValue)
        {
            LayoutInflater layoutInflater = LayoutInflater.FromContext(mcontext);
            View view = layoutInflater.Inflate(Resource.Layout.tree_node_base_single, null, false);
            mimageView = view.FindViewById<ImageView>(Resource.Id.iv_arrow);
            mcheckBox = view.FindViewById<CheckBox>(Resource.Id.checkbox);
            mpartDetail = view.FindViewById<TextView>(Resource.Id.title);
            // The node value must be a RelinquishPartsItem; otherwise the cast gives null and the
            // next line throws.
            RelinquishPartsItem details = nodeValue as RelinquishPartsItem;
            // Example: DisplayName "Filter" with OraclePartNumber "A1" shows as "Filter (A1)".
            mpartDetail.Text = string.Format("{0} ({1})", details.DisplayName, details.OraclePartNumber);
            if (treeNode.IsLeaf)
            {
                mimageView.Visibility = ViewStates.Invisible;
            }
            // Assigned before the handler is attached, so the initial value does not run it.
            mcheckBox.Checked = treeNode.Selected;
            mpartDetail.SetTextSize(ComplexUnitType.Sp, 14);
            mcheckBox.CheckedChange += delegate (object a, CompoundButton.CheckedChangeEventArgs b)
            {
                // A user press or an armed preview makes the node follow the checkbox and pushes
                // the value to each direct child through TreeView.SelectNode.
                if (mcheckBox.Pressed || misPreview)
                {
                    treeNode.Selected = b.IsChecked;
                    foreach (TreeNode childnode in treeNode.Children)
                    {
                        TreeView.SelectNode(childnode, b.IsChecked);
                    }
                    if (misPreview)
                    {
                        misPreview = false;
                        return;
                    }
                }
                else
                {
                    // Setting Checked here raises CheckedChange again; that second call finds the
                    // box already matching the node and leaves it alone.
                    if (mcheckBox.Checked != treeNode.Selected)
                        mcheckBox.Checked = treeNode.Selected;
                }
            };
            return view;
        }

        public override void Toggle(bool active)
        {
            if (active)
            {
                mimageView.SetImageResource(Resource.Drawable.expand);
            }
            else
            {
                mimageView.SetImageResource(Resource.Drawable.collapse);
            }
        }

        public override void ToggleSelectionMode(bool selected)
        {
            // If the box already matches, assigning the same value raises no CheckedChange, so the
            // flag is armed only when an event will follow.
            if (MNode != null && (mcheckBox.Checked != MNode.Selected))
                misPreview = true;
            mcheckBox.Checked = (MNode.Selected);
        }
        private int mcontainerStyle;
        public override int ContainerStyle { get => mcontainerStyle; set => mcontainerStyle = value; }
    }

    /// <summary>
    /// Derives from Java.Lang.Object so it can travel as a TreeNode value and be cast back when the
    /// row is drawn.
    /// </summary>
    public class RelinquishPartsItem : Java.Lang.Object
    {
        private string mdisplayName;
        public string DisplayName { get => mdisplayName; set => mdisplayName = value; }
        private string moraclePartNumber;
        public string OraclePartNumber { get => moraclePartNumber; set => moraclePartNumber = value; }
    }
}
