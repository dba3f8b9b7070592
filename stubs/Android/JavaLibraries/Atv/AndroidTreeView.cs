// Stand-in of the Java side of the AndroidTreeView library's view: com.unnamed.b.atv.view.AndroidTreeView (expand state,
// selection, saved state; node views come from each node's view holder).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Java.Interop;

namespace JavaLibraries.Atv
{
    [JavaClass("com/unnamed/b/atv/view/AndroidTreeView")]
    internal class AndroidTreeView
    {
        internal TreeNode mRoot;
        Context mContext;
        JavaClass defaultViewHolderClass;
        object nodeClickListener, nodeLongClickListener;
        int containerStyle;
        bool customContainerStyle, animation, use2dScroll, autoToggle = true, selectionMode;

        public AndroidTreeView(Context context) { mContext = context; }

        public AndroidTreeView(Context context, TreeNode root)
        {
            mContext = context;
            mRoot = root;
        }

        public void setRoot(TreeNode root) => mRoot = root;
        public void setDefaultAnimation(bool enabled) => animation = enabled;
        public void setDefaultContainerStyle(int style) => setDefaultContainerStyle(style, false);

        public void setDefaultContainerStyle(int style, bool customStyle)
        {
            containerStyle = style;
            customContainerStyle = customStyle;
        }

        public void setDefaultViewHolder(JavaClass viewHolder) => defaultViewHolderClass = viewHolder;
        public void setDefaultNodeClickListener(object listener) => nodeClickListener = listener;
        public void setDefaultNodeLongClickListener(object listener) => nodeLongClickListener = listener;
        public void setUse2dScroll(bool use) => use2dScroll = use;
        public bool is2dScrollEnabled() => use2dScroll;
        public void setUseAutoToggle(bool use) => autoToggle = use;
        public bool isAutoToggleEnabled() => autoToggle;

        // TODO(views): builds a container holding each node's view (from its holder: tView set, createNodeView through Jvm.Call,
        // getContainerStyle) with child containers shown when expanded, clicks calling the listeners and toggling (auto toggle).
        // It needs the Android views stand-in (LinearLayout, View.Visibility, ViewGroup.AddView), which is not there yet.
        public object getView(int style) => throw new NotImplementedException("needs Android views");
        public object getView() => getView(-1);

        // Expand state.
        public void expandNode(TreeNode node) => setExpanded(node, true, false);
        public void collapseNode(TreeNode node) => setExpanded(node, false, false);
        public void toggleNode(TreeNode node) => setExpanded(node, !node.mExpanded, false);
        public void expandAll() => mRoot.children.ForEach(node => setExpanded(node, true, true));
        public void collapseAll() => mRoot.children.ForEach(node => setExpanded(node, false, true));

        public void expandLevel(int level)
        {
            foreach (var node in mRoot.all().Where(n => n != mRoot && n.getLevel() <= level))
                setExpanded(node, true, false);
        }

        void setExpanded(TreeNode node, bool expanded, bool includeSubnodes)
        {
            node.mExpanded = expanded;
            if (node.mViewHolder?.mView != null)
                Jvm.Call(node.mViewHolder, "toggle", "(Z)V", expanded);
            if (includeSubnodes)
                node.children.ForEach(child => setExpanded(child, expanded, true));
        }

        // The expanded nodes' paths, e.g. "1;1:2;3"; restoring expands exactly those.
        public string getSaveState() => string.Join(";", mRoot.all().Where(n => n != mRoot && n.mExpanded).Select(n => n.getPath()));

        public void restoreState(string saveState)
        {
            var expanded = new HashSet<string>((saveState ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries));
            foreach (var node in mRoot.all().Where(n => n != mRoot))
                setExpanded(node, expanded.Contains(node.getPath()), false);
        }

        public void addNode(TreeNode parent, TreeNode node) => parent.addChild(node);
        public void removeNode(TreeNode node) => node.mParent?.deleteChild(node);

        // Selection: only in selection mode; selecting a node selects the nodes below it.
        public bool isSelectionModeEnabled() => selectionMode;

        public void setSelectionModeEnabled(bool enabled)
        {
            selectionMode = enabled;
            foreach (var node in mRoot.all())
                updateSelection(node);
        }

        public void selectNode(TreeNode node, bool selected)
        {
            if (selectionMode)
                select(node, selected, false);
        }

        public void selectAll(bool skipCollapsed)
        {
            if (selectionMode)
                mRoot.children.ForEach(node => select(node, true, skipCollapsed));
        }

        public void deselectAll()
        {
            if (selectionMode)
                mRoot.children.ForEach(node => select(node, false, false));
        }

        void select(TreeNode node, bool selected, bool skipCollapsed)
        {
            node.mSelected = selected;
            updateSelection(node);
            if (!skipCollapsed || node.mExpanded)
                node.children.ForEach(child => select(child, selected, skipCollapsed));
        }

        void updateSelection(TreeNode node)
        {
            if (node.mViewHolder?.mView != null)
                Jvm.Call(node.mViewHolder, "toggleSelectionMode", "(Z)V", selectionMode);
        }

        public List<TreeNode> getSelected() => selectionMode ? mRoot.all().Where(n => n != mRoot && n.mSelected).ToList() : new List<TreeNode>();

        public List<object> getSelectedValues(JavaClass valueClass) =>
            getSelected().Select(n => n.mValue).Where(v => valueClass == null || Jvm.IsInstanceOf(v, valueClass)).ToList();
    }
}
