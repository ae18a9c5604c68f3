/*
 * Extends the tree view with its own node double-click event, which subscribers reach through a
 * MyTreeView reference and which fires after the base handling each time a node is double-clicked.
 */
using System.Windows.Forms;

namespace Minimalist_Final
{
    class MyTreeView : TreeView
    {
        public virtual event TreeNodeMouseClickEventHandler NodeMouseDoubleClick;
        protected virtual void raise_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            NodeMouseDoubleClick?.Invoke(sender, e);
        }
        //a double-click raises both the base event and this one
        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseDoubleClick(e);
            raise_NodeMouseDoubleClick(this, e);
        }
    }
}
