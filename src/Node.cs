using System;

using Foundation;

namespace TiffSplitter
{
    /// <summary>
    /// One item of the tree: the Desktop root, a folder (itemFlag 1) or a .tiff file (itemFlag 2).
    /// State 2 is checked and 1 is not.
    /// </summary>
    public class Node : NSObject
    {
        public string Name;
        public string FullName;
        public string root;
        public int itemFlag;
        public int fileCount;
        public int State;
        public Node Parent;
        public System.Collections.Generic.List<Node> NodeList = new System.Collections.Generic.List<Node>();

        public Node(string name, string fullName, string root, int itemFlag, int fileCount)
        {
            this.Name = name;
            this.FullName = fullName;
            this.root = root;
            this.itemFlag = itemFlag;
            this.fileCount = fileCount;
        }

        public bool HasChildren
        {
            get { return NodeList.Count > 0; }
        }
    }
}
