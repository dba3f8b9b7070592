/*
 * Draws one row of a checkbox tree of install components and keeps the checkbox in step with the
 * TreeNode's Selected flag. Styling depends on whether the node sits directly under the root, is a
 * leaf, is hidden, and on its installation state. A user press copies the new check state to the
 * node and its children and reports the related setting through IPlatformSupport. Entries that are
 * up to date and allow reinstall need two presses: the first shows a toast and the second marks
 * them out of date and selected. ToggleSelectionMode arms a one-shot flag so that a programmatic
 * resync is handled like a press.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.Content;
using Com.Unnamed.B.Atv.Model;
using Com.Unnamed.B.Atv.View;
using Android.Util;
using Android.Graphics;
using MilaTro.Core.Models.Enums;
using MvvmCross;
using MilaTro.Core.Utils.Interfaces;

namespace MilaTro.Droid.Views.TreeView
{
    public class InstallEntryViewHolder : TreeNode.BaseNodeViewHolder
    {
        private Context mcontext;
        private ImageView mimageView;
        private CheckBox mcheckBox;
        private TextView mcomponentName;
        /// <summary>
        /// The node's value, which the CheckedChange handler reads and updates after CreateNodeView
        /// returns.
        /// </summary>
        private InstallEntryItem mdetails;
        /// <summary>
        /// Set by ToggleSelectionMode when the box and the node disagree, so the next non-press
        /// CheckedChange is applied to the node; the handler clears it.
        /// </summary>
        private bool misPreview;
        public InstallEntryViewHolder(Context context) : base(context)
        {
            mcontext = context;
            ContainerStyle = Resource.Style.AddNodeHolderNodeStyle;
        }

        public override View CreateNodeView(TreeNode treeNode, Java.Lang.Object nodeValue)
        {
            LayoutInflater layoutInflater = LayoutInflater.FromContext(mcontext);
            View view = layoutInflater.Inflate(Resource.Layout.tree_node_base_single, null, false);
            RelativeLayout relativeLayout = view.FindViewById<RelativeLayout>(Resource.Id.tree_node_base_single_root);
            mimageView = view.FindViewById<ImageView>(Resource.Id.iv_arrow);
            mcheckBox = view.FindViewById<CheckBox>(Resource.Id.checkbox);
            mcomponentName = view.FindViewById<TextView>(Resource.Id.title);
            // The node value must be an InstallEntryItem: otherwise the cast gives null and
            // reading HiddenComponent below throws.
            mdetails = nodeValue as InstallEntryItem;
            // Default size for nested rows; rows directly under the root are raised to 17 dip just
            // below.
            mcomponentName.SetTextSize(ComplexUnitType.Sp, 14);

            // Parent is dereferenced, so this view holder is only used for nodes that have a
            // parent.
            if (treeNode.Parent.IsRoot)
            {
                relativeLayout.SetBackgroundResource(Resource.Drawable.quantum_panel_popup_bg_holo_dark);
                mcomponentName.SetTextSize(ComplexUnitType.Dip, 17);
            }

            // Invisible rather than Gone keeps the arrow's space, so leaf titles stay aligned with
            // their siblings.
            if (treeNode.IsLeaf)
            {
                mimageView.Visibility = ViewStates.Invisible;
            }

            // The switch below can still override this: a hidden UPTO_DATE entry that allows
            // reinstall ends up enabled again with the reinstall drawable.
            if (mdetails.HiddenComponent && mdetails.CurrentInstallEntryState != InstallationState.JUST_INSTALLED)
            {
                if (!(treeNode.Parent.IsRoot))
                {
                    mcomponentName.SetTextColor(new Color(ContextCompat.GetColor(Application.Context, Resource.Color.tim_font_secondary_light)));
                }
                mcheckBox.Enabled = false;
                view.Clickable = false;
                mcheckBox.SetButtonDrawable(Resource.Drawable.node_component_blank_action);
            }

            // States not listed keep the checkbox as configured above.
            switch (mdetails.CurrentInstallEntryState)
            {
                case InstallationState.NONE:
                    if (mdetails.EntryType == InstallEntryType.LanguageSectionHeader)
                        mcheckBox.Enabled = false;
                    break;
                case InstallationState.OUTOF_DATE:
                    mcheckBox.Enabled = false;
                    mcheckBox.SetButtonDrawable(Resource.Drawable.node_component_blank_action);
                    break;
                case InstallationState.JUST_INSTALLED:
                    mcheckBox.Enabled = false;
                    mcheckBox.SetButtonDrawable(Resource.Drawable.node_component_check);
                    break;
                case InstallationState.UPTO_DATE:
                case InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED:
                    // Up-to-date or newer-installed entries can be ticked only when reinstall is
                    // allowed.
                    mcheckBox.Enabled = mdetails.AllowComponentReinstall;
                    mcheckBox.SetButtonDrawable(Resource.Drawable.node_component_reinstall);
                    break;
                case InstallationState.INSTALLATION_INTERRUPTED:
                    mcheckBox.Visibility = ViewStates.Invisible;
                    relativeLayout.SetBackgroundColor(Android.Graphics.Color.Red);
                    // SetMargins takes pixels, giving 34 on each side and 4 above and below the
                    // red row.
                    RelativeLayout.LayoutParams layoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.WrapContent);
                    layoutParameters.SetMargins(34, 4, 34, 4);
                    relativeLayout.LayoutParameters = layoutParameters;
                    break;
            }
            // Set before the handler is attached, so this initial value does not run the logic
            // below.
            mcheckBox.Checked = treeNode.Selected;

            mcomponentName.Text = mdetails.Display;

            mcheckBox.CheckedChange += delegate (object a, CompoundButton.CheckedChangeEventArgs b)
            {
                // Pressed tells a user touch apart from Checked being set in code.
                if (mcheckBox.Pressed)
                {
                    if (mdetails.AllowComponentReinstall)
                    {
                        if (mdetails.CurrentInstallEntryState == InstallationState.UPTO_DATE || mdetails.CurrentInstallEntryState == InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED)
                        {
                            // The count lives on the item, so it persists across rebinds of the
                            // same entry.
                            mdetails.ComponentReinstallClickCount = mdetails.ComponentReinstallClickCount + 1;

                            // Example: the first press takes the count from 0 to 1 and only shows
                            // the toast, leaving the node's selection and its children unchanged.
                            if (mdetails.ComponentReinstallClickCount == 1)//first click
                            {
                                Toast.MakeText(Context, string.Format(Application.Context.Resources.GetString(Resource.String.string_reinstall), mdetails.Display), ToastLength.Long).Show();
                            }
                            else if (mdetails.ComponentReinstallClickCount >= 2)
                            {
                                // On the second press the node is selected directly; its children
                                // are not visited, because the method returns before the general
                                // path.
                                treeNode.Selected = true;
                                mdetails.CurrentInstallEntryState = InstallationState.OUTOF_DATE;
                                // After this the state is OUTOF_DATE, so the check above fails on
                                // a third press and that press takes the general path, where the
                                // node follows the checkbox.
                                MilaTro.Core.Models.InstallEntry.TotalOutOfDate++;
                                mcheckBox.SetButtonDrawable(Resource.Drawable.node_component_blank_action);
                            }
                            return;
                        }
                    }
                }

                // A press or one armed preview resync copies the checkbox value to the node and
                // pushes it to every direct child through TreeView.SelectNode.
                if (mcheckBox.Pressed || misPreview)
                {
                    treeNode.Selected = b.IsChecked;
                    foreach (TreeNode childnode in treeNode.Children)
                    {
                        TreeView.SelectNode(childnode, b.IsChecked);
                    }
                    // The flag is one-shot, so a later programmatic change goes to the revert
                    // branch again.
                    if (misPreview)
                    {
                        misPreview = false;
                    }

                    InstallEntryItem details = treeNode.Value as InstallEntryItem;
                    // A setting is reported only when the item names one; a null or empty name
                    // skips the report.
                    if (details != null && !string.IsNullOrEmpty(details.ConfigUISettingName))
                    {
                        var iPlatform = Mvx.IoCProvider.Resolve<IPlatformSupport>();
                        iPlatform.RecordConfigUISettingSelected(details.ConfigUISettingName, b.IsChecked);
                    }
                }
                else
                {
                    // Reverts a change that came neither from a press nor from a preview sync; the
                    // reverting change comes back through here and finds the box matching the node.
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

        /// <summary>
        /// When the box already matches the node, assigning the same value raises no CheckedChange,
        /// so the flag is armed only when an event will actually follow.
        /// </summary>
        public override void ToggleSelectionMode(bool selected)
        {
            if (MNode != null && (mcheckBox.Checked != MNode.Selected))
                misPreview = true;
            mcheckBox.Checked = (MNode.Selected);
        }
        private int mcontainerStyle;
        public override int ContainerStyle { get => mcontainerStyle; set => mcontainerStyle = value; }
    }

    /// <summary>
    /// Derives from Java.Lang.Object so it can be stored as a TreeNode value and cast back in
    /// CreateNodeView.
    /// </summary>
    public class InstallEntryItem : Java.Lang.Object
    {
        public string UID { get; set; }
        private string mdisplay;
        public string Display { get => mdisplay; set => mdisplay = value; }
        private bool mcompulsory;
        public bool Compulsory { get => mcompulsory; set => mcompulsory = value; }
        private bool mHiddenComponent;
        public bool HiddenComponent { get => mHiddenComponent; set => mHiddenComponent = value; }

        private InstallEntryType mentryType;
        public InstallEntryType EntryType { get => mentryType; set => mentryType = value; }
        private InstallationState mcurrentInstallEntryState;
        public InstallationState CurrentInstallEntryState { get => mcurrentInstallEntryState; set => mcurrentInstallEntryState = value; }
        private bool misEnableSubscriptionPart;
        public bool IsEnableSubscriptionPart { get => misEnableSubscriptionPart; set => misEnableSubscriptionPart = value; }
        private bool mallowComponentReinstall;
        public bool AllowComponentReinstall { get => mallowComponentReinstall; set => mallowComponentReinstall = value; }
        /// <summary>
        /// Starts at 0 and is only incremented here; the second and later reinstall presses count
        /// as confirmation.
        /// </summary>
        private int mcomponentReinstallClickCount = 0;
        public int ComponentReinstallClickCount { get => mcomponentReinstallClickCount; set => mcomponentReinstallClickCount = value; }

        private string mconfigUISettingName;
        /// <summary>
        /// A null or empty name means no setting is recorded when the entry is toggled.
        /// </summary>
        public string ConfigUISettingName { get => mconfigUISettingName; set => mconfigUISettingName = value; }
    }
}
