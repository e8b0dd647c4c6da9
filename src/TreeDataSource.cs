using System;

using AppKit;
using Foundation;

namespace TiffSplitter
{
    /// <summary>
    /// The tree's data source: its one top item is the Desktop root, and each node's children come
    /// from its NodeList.
    /// </summary>
    public class TreeDataSource : NSOutlineViewDataSource
    {
        Node rootNode;

        public TreeDataSource(Node node)
        {
            rootNode = node;
        }

        public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
        {
            if (item == null)
            {
                return 1;
            }
            return ((Node)item).NodeList.Count;
        }

        public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
        {
            if (item == null)
            {
                return rootNode;
            }
            return ((Node)item).NodeList[(int)childIndex];
        }

        public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
        {
            // The root and the folders expand; a file does not.
            return ((Node)item).itemFlag != 2;
        }
    }

    /// <summary>
    /// Each row of the tree is a check box titled with the node's name, on when the node is checked.
    /// Pressing it checks or unchecks the node and every node under it.
    /// </summary>
    public class TreeDelegate : NSOutlineViewDelegate
    {
        // Each row's node comes as the item, so the data source that ViewController hands in is not kept.
        public TreeDelegate(TreeDataSource dataSource)
        {
        }

        public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            Node node = (Node)item;
            NSButton checkBox = new NSButton();
            checkBox.SetButtonType(NSButtonType.Switch);
            checkBox.Title = node.Name;
            checkBox.State = (node.State == 2) ? NSCellStateValue.On : NSCellStateValue.Off;
            checkBox.Activated += (sender, e) =>
            {
                try
                {
                    SetState(node, (checkBox.State == NSCellStateValue.On) ? 2 : 1);
                    outlineView.ReloadData();
                }
                catch (System.Exception ex)
                {
                    string error = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + error + " in TD.GV01");
                }
            };
            return checkBox;
        }

        void SetState(Node node, int state)
        {
            node.State = state;
            foreach (Node childNode in node.NodeList)
            {
                SetState(childNode, state);
            }
        }
    }
}
