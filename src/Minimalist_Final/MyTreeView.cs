using System.Windows.Forms;

namespace Minimalist_Final
{
    class MyTreeView : TreeView
    {
        public virtual event TreeNodeMouseClickEventHandler NodeMouseDoubleClick;
        protected virtual void raise_NodeMouseDoubleClick(object value0, TreeNodeMouseClickEventArgs value1)
        {
            TreeNodeMouseClickEventHandler nodeMouseDoubleClickEvent = NodeMouseDoubleClick;
            nodeMouseDoubleClickEvent?.Invoke(value0, value1);
        }
        //a double-click raises both the base event and this one
        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseDoubleClick(e);
            raise_NodeMouseDoubleClick(this, e);
        }
    }
}
