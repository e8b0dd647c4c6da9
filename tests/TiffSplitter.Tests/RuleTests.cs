
/*
 * Calls a ViewController's page and tree helpers directly, with a zero handle and no window. Each
 * test feeds them data through the static lists in Constants or a small hand-built tree of Node
 * objects.
 */
namespace TiffSplitter.Tests
{
    /// <summary>
    /// The rules the split and the tree rest on, through ViewController's own methods.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void PageRangesKeepTheListedPagesAndTheRangesBothEndsIncluded()
        {
            var controller = new ViewController(IntPtr.Zero);
            // These lists are static, so they are cleared first to drop whatever an earlier test
            // left in them.
            Constants.listRange.Clear();
            Constants.iListRange1.Clear();
            Constants.listRange.AddRange(new[] { "5/10", "x/3" });
            Constants.iListRange1.AddRange(new[] { 1, 3 });

            // The range "5/10" holds pages 5 to 10 with both ends included, so 4 and 11 fall
            // outside it.
            Assert.True(controller.FindPageInRangeList(5));
            Assert.True(controller.FindPageInRangeList(10));
            Assert.False(controller.FindPageInRangeList(4));
            Assert.False(controller.FindPageInRangeList(11));
            Assert.True(controller.FindPageInSinglePageList(3));
            Assert.False(controller.FindPageInSinglePageList(2));
        }

        [Fact]
        public void FindNodeReturnsTheDeepestFolderAlreadyInTheTree()
        {
            var controller = new ViewController(IntPtr.Zero);
            var desktop = new Node("Desktop", "DesktopRoot", "", 0, 0);
            var folder = new Node("in", "/u/in", "in", 1, 0);
            var sub = new Node("a", "/u/in/a", " ", 1, 0);
            desktop.NodeList.Add(folder);
            folder.NodeList.Add(sub);

            Node found = desktop;
            int level = 0;
            // From the Desktop root the search walks through in and a, stops where b is missing,
            // and reports level 1.
            Assert.Equal(1, controller.FindNode(ref found, "/u/in", "/u/in/a/b/x.tiff", ref level));
            Assert.Same(sub, found);
            Assert.Equal(1, level);

            found = desktop;
            // No folder c exists under in, so the search returns 0 and resets level from the 1
            // left by the search before.
            Assert.Equal(0, controller.FindNode(ref found, "/u/in", "/u/in/c/x.tiff", ref level));
            Assert.Equal(0, level);
        }
    }
}
