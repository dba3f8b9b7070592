// Stand-in of the Java side of the AndroidTreeView library's model: com.unnamed.b.atv.model.TreeNode and its BaseNodeViewHolder.
using System.Collections.Generic;
using Android.Content;
using Java.Interop;

namespace JavaLibraries.Atv
{
    [JavaClass("com/unnamed/b/atv/model/TreeNode")]
    internal class TreeNode
    {
        internal readonly List<TreeNode> children = new List<TreeNode>();
        internal TreeNode mParent;
        internal BaseNodeViewHolder mViewHolder;
        internal object mValue;
        internal int mId, mLastId;
        internal bool mSelected, mExpanded;

        public TreeNode(object value) { mValue = value; }

        public TreeNode addChild(TreeNode child)
        {
            child.mParent = this;
            child.mId = ++mLastId;
            children.Add(child);
            return this;
        }

        /// <summary>
        /// The library's deleteChild is public and returns the removed child's index, or -1 when
        /// the child is absent; this one returns nothing.
        /// </summary>
        internal void deleteChild(TreeNode child)
        {
            if (children.Remove(child))
                child.mParent = null;
        }

        public List<TreeNode> getChildren() => children;
        public TreeNode getParent() => mParent;
        public object getValue() => mValue;
        public bool isRoot() => mParent == null;
        public bool isLeaf() => children.Count == 0;
        public bool isSelected() => mSelected;
        public void setSelected(bool selected) => mSelected = selected;

        public TreeNode setViewHolder(BaseNodeViewHolder viewHolder)
        {
            mViewHolder = viewHolder;
            if (viewHolder != null)
                viewHolder.mNode = this;
            return this;
        }

        internal int getLevel() => mParent == null ? 0 : mParent.getLevel() + 1;

        // The ids from the top level down, e.g. "2:1": a node's place in the tree, kept in the saved state.
        internal string getPath() => mParent == null ? "" : mParent.mParent == null ? mId.ToString() : mParent.getPath() + ":" + mId;

        // This node and all below it, depth first.
        internal IEnumerable<TreeNode> all()
        {
            yield return this;
            foreach (var child in children)
                foreach (var node in child.all())
                    yield return node;
        }
    }

    // The abstract holder of a node's view: createNodeView, toggle and toggleSelectionMode are the app's to override.
    [JavaClass("com/unnamed/b/atv/model/TreeNode$BaseNodeViewHolder")]
    internal class BaseNodeViewHolder
    {
        internal Context context;
        internal TreeNode mNode;
        internal AndroidTreeView tView;
        internal Android.Views.View mView;
        internal int containerStyle;

        public BaseNodeViewHolder(Context context) { this.context = context; }

        public AndroidTreeView getTreeView() => tView;
        public object createNodeView(TreeNode node, object value) => throw new Java.Lang.Throwable("abstract method TreeNode$BaseNodeViewHolder.createNodeView is not implemented");
        public void toggle(bool active) { }
        public void toggleSelectionMode(bool editModeEnabled) { }
        public int getContainerStyle() => containerStyle;
        public void setContainerStyle(int style) => containerStyle = style;
    }
}
