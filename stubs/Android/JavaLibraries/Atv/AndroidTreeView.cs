// Stand-in of the Java side of the AndroidTreeView library's view: com.unnamed.b.atv.view.AndroidTreeView (the tree's views,
// expand state, selection, saved state; node views come from each node's view holder).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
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
        // The container of each built node's children (the root's: the top-level list).
        readonly Dictionary<TreeNode, ViewGroup> containers = new Dictionary<TreeNode, ViewGroup>();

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

        // A scrolling list of the top-level nodes; each node's view (made once by its holder) is followed by a container of its
        // children, shown only while the node is expanded. A tap on a node's view raises the click listener and toggles the node.
        public View getView(int style)
        {
            // The style argument, use2dScroll and the stored container style are all ignored here,
            // and a plain ScrollView is returned; the library themes its views with a positive
            // style and builds a two-direction scroll view when use2dScroll is on.
            var items = new LinearLayout(mContext);
            containers.Clear();
            containers[mRoot] = items;
            mRoot.children.ForEach(node => items.AddView(nodeView(node)));
            var scroll = new ScrollView(mContext);
            scroll.AddView(items);
            return scroll;
        }

        public View getView() => getView(-1);

        View nodeView(TreeNode node)
        {
            // A node without a view holder throws here, whereas the library builds one from the
            // default view holder class, or from its simple built-in holder when none is set.
            var holder = node.mViewHolder ?? throw new Java.Lang.Throwable($"tree node {node.getPath()} has no view holder");
            holder.tView = this;
            holder.mNode = node;
            if (holder.mView == null)
            {
                holder.mView = (View)Jvm.Call(holder, "createNodeView", "(Lcom/unnamed/b/atv/model/TreeNode;Ljava/lang/Object;)Landroid/view/View;", node, node.mValue);
                // Only a click handler is attached: the stored long-click listener is never called
                // here, while the library raises it on a long press.
                holder.mView.Click += (sender, e) =>
                {
                    if (nodeClickListener != null)
                        Jvm.Call(nodeClickListener, "onClick", "(Lcom/unnamed/b/atv/model/TreeNode;Ljava/lang/Object;)V", node, node.mValue);
                    if (autoToggle)
                        toggleNode(node);
                };
            }
            holder.mView.Parent?.RemoveView(holder.mView);
            var wrapper = new LinearLayout(mContext);
            wrapper.AddView(holder.mView);
            if (selectionMode)
                updateSelection(node);
            var children = containers[node] = new LinearLayout(mContext) { Visibility = node.mExpanded ? ViewStates.Visible : ViewStates.Gone };
            node.children.ForEach(child => children.AddView(nodeView(child)));
            wrapper.AddView(children);
            return wrapper;
        }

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
            // Expanding and collapsing are never animated here, even after
            // setDefaultAnimation(true), while the library animates them when that is on.
            node.mExpanded = expanded;
            if (containers.TryGetValue(node, out var children))
                children.Visibility = expanded ? ViewStates.Visible : ViewStates.Gone;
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

        public void addNode(TreeNode parent, TreeNode node)
        {
            parent.addChild(node);
            if (containers.TryGetValue(parent, out var children))
                children.AddView(nodeView(node));
        }

        public void removeNode(TreeNode node)
        {
            node.mParent?.deleteChild(node);
            if (node.mViewHolder?.mView?.Parent is ViewGroup wrapper)
                wrapper.Parent?.RemoveView(wrapper);
        }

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
