/*
 * Runs a macOS window that gathers TIFF files and folders into a checkable tree, shows page counts
 * for the clicked item in a table, and splits the chosen files into single pages or groups of
 * pages. Add Files and Add Folder hang Node objects under the one root, nodeTree; folder contents
 * are built on a BackgroundWorker that hands every node-list change to the main thread, and
 * inputList remembers added paths so repeats are refused. Clicking a tree row starts a worker that
 * counts pages with ImageMagick and fills the right-hand table; only the newest worker, held in
 * bkTableThreadObj, may write to it. Export runs in two steps driven by named notifications. The
 * Prep step collects nodes in State 2 into the parallel lists inputListFin and inputListFinRoot.
 * The second step makes a date-time destination folder and starts bkThreadSavingTiffReport, which
 * reports progress through shared counters and the Tab22 status lists until a completion handler
 * runs on the main thread.
 */
using System;

using Foundation;
using AppKit;

namespace TiffSplitter
{
    /// <summary>
    /// Register exposes the class to the Objective-C runtime under the name ViewController, which
    /// is the name the interface file uses to create this controller.
    /// </summary>
    [Register ("ViewController")]
    public class ViewController : NSViewController
    {
        /// <summary>
        /// Root of the tree shown in the outline view, named Desktop with FullName DesktopRoot.
        /// Every added file and folder hangs beneath it, and removal, selection gathering and
        /// export all walk the tree from here.
        /// </summary>
        protected Node nodeTree;
        /// <summary>
        /// Outline view data source built over nodeTree in AwakeFromNib; the TreeDelegate is given
        /// this same object.
        /// </summary>
        TreeDataSource treeDataSourceObj;
        /// <summary>
        /// Rows of the right-hand table. Workers add to and clear TableList from inside main-thread
        /// calls, and RefreshTable binds this object to the table again before each reload.
        /// </summary>
        TableDataSource tableDataSourceObj;
        /// <summary>
        /// Set to 1 while an Add Folder dialog is open or its load has not yet added the folder's
        /// root node; AddFolder returns at once while it is 1, and the dialog and load paths set it
        /// back to 0.
        /// </summary>
        int AddFolderFlag = 0;
        /// <summary>
        /// Set by ViewWillDisappear. The next ViewWillAppear sees it, clears it and returns before
        /// any of its setup, so a view that reappears is not reset.
        /// </summary>
        bool downFlag;
        NSWindow window;

        /// <summary>
        /// Full paths of every file and folder added through the dialogs, compared exactly against
        /// new choices to refuse repeats. RemoveItemFromInputList drops a path when its node is
        /// removed, so that path can be added again.
        /// </summary>
        public System.Collections.Generic.List<string> inputList = new System.Collections.Generic.List<string>();
        /// <summary>
        /// URLs from the most recent Add Folder dialog. AddFolder stores them here because
        /// FillDataForTree runs on a BackgroundWorker and is started without an argument.
        /// </summary>
        NSUrl[] nSArrays;
        public System.Collections.Generic.List<int> removeList = new System.Collections.Generic.List<int>();
        /// <summary>
        /// Count of nodes in State 2 that DeleteNodes met during one RemoveItem call; RemoveItem
        /// shows the No Selection alert when it is still 0.
        /// </summary>
        int removeFlag;
        /// <summary>
        /// Set to 0 in ViewDidLoad and to the clicked row by TreeOutlineViewClick.
        /// </summary>
        int curSelectedRow;
        /// <summary>
        /// FullName of the node last clicked in the tree. DeleteNodes compares a removed node's
        /// Name with it and, on a match, empties the table so the table does not keep showing the
        /// removed item.
        /// </summary>
        string curSelectedRowName;
        /// <summary>
        /// The BackgroundWorker started by the latest tree click. Table workers compare their
        /// sender with it inside main-thread calls and touch the table only on a match, so results
        /// from an older click are dropped. A click on row 0 or on empty space sets it to null,
        /// which drops the results of every worker still running.
        /// </summary>
        System.ComponentModel.BackgroundWorker bkTableThreadObj;
        /// <summary>
        /// Set to 1 by DeleteNodes whenever it takes a node out of the tree; RemoveItem keeps
        /// starting new passes from the root until a pass leaves it at 0.
        /// </summary>
        int deleteFlag;
        /// <summary>
        /// Full paths of the files chosen for export, filled by GetSelectedItems in tree order. The
        /// export worker walks this list with an index i that also reads inputListFinRoot and the
        /// four status lists.
        /// </summary>
        public System.Collections.Generic.List<string> inputListFin = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Relative folder path (the node's root) of each entry in inputListFin, at the same index.
        /// It becomes the middle part of the output path, so the exported page folders mirror the
        /// source folder structure under the destination.
        /// </summary>
        public System.Collections.Generic.List<string> inputListFinRoot = new System.Collections.Generic.List<string>();
        /// <summary>
        /// The fileCount of each node collected by GetSelectedItems, appended alongside
        /// inputListFin.
        /// </summary>
        public System.Collections.Generic.List<int> TotFilesPerFolderCountList = new System.Collections.Generic.List<int>();
        /// <summary>
        /// Set by Tab22StopClick when the user confirms Abort, and reset at the start of each
        /// export. The export worker checks it before each file and at each page step; the file
        /// being processed when the worker sees it is marked Aborted.
        /// </summary>
        bool bStopFlag = false;
        /// <summary>
        /// ExportedItemName, ExportedStatusList, TotCountList and TotExportedCountList hold one
        /// entry for each file the export has started, all at the same index. UpdateExportStatus
        /// builds the status table rows from them.
        /// </summary>
        public System.Collections.Generic.List<string> ExportedItemName = new System.Collections.Generic.List<string>();
        public System.Collections.Generic.List<string> ExportedStatusList = new System.Collections.Generic.List<string>();
        public System.Collections.Generic.List<int> TotCountList = new System.Collections.Generic.List<int>();
        public System.Collections.Generic.List<int> TotExportedCountList = new System.Collections.Generic.List<int>();
        /// <summary>
        /// Value shown by UpdateExportText; the export worker sets it to 0 just before the final
        /// footer update.
        /// </summary>
        int iTotExportedCount;
        /// <summary>
        /// Date-time destination folder that FromSaveDlg creates under Constants.savingDestPath.
        /// The export writes every page folder below it, and the completion handlers open it.
        /// </summary>
        string strDestPath;
        /// <summary>
        /// User profile folder; ViewWillAppear fills this field and CONFIGFILEPATH from it before
        /// reading the config.
        /// </summary>
        string strConfigBasePath;
        /// <summary>
        /// Folder that holds the product config file: the profile folder plus PRODUCTNAMEDIR.
        /// ReadEntryFromConfigFile joins the file name to it, so it has to be set before any config
        /// read.
        /// </summary>
        string CONFIGFILEPATH;
        /// <summary>
        /// Value of the PType config entry. A value of 2 gives the standard title. A value of 1,
        /// which ReadEntryFromConfigFile also returns when the file is missing or unreadable, turns
        /// on the watermark in every export path and the trial notices.
        /// </summary>
        string strProductType;
        /// <summary>
        /// Status table data source for the export tab, created in ViewWillAppear;
        /// UpdateExportStatus refills it and binds it again on each call.
        /// </summary>
        Tab22TableDataSource Tab22DataSourceObj;
        /// <summary>
        /// Page steps counted for the current file, reset to 0 for each file; UpdateProgressBar
        /// multiplies it by ProgressValue.
        /// </summary>
        int iFileCount = 0;
        /// <summary>
        /// Number of files the current export has started. It also serves as the status table's row
        /// count and, minus one, as the index of the file in progress in UpdateExtractionCount.
        /// </summary>
        int iFileCountForDispaly = 0;
        /// <summary>
        /// Files counted so far by DisplayFolderFileInTable, shown by UpdateFileLoadingText.
        /// </summary>
        int iDisplayCount = 0;
        /// <summary>
        /// Page count of the file being exported, taken from identify or from the Magick.NET frame
        /// count; it bounds the progress steps and the group loop.
        /// </summary>
        int iTotCount = 0;
        /// <summary>
        /// Pages exported for the current file, copied into TotExportedCountList[i] after each
        /// step.
        /// </summary>
        int iTotSplitCount = 0;
        /// <summary>
        /// Pages exported across the whole run, reset at the start of each export.
        /// </summary>
        int iTotSplitCountG = 0;
        /// <summary>
        /// Share of the progress bar for one page of the current file: 100 divided by its page
        /// count, so a 20-page file gives 5. It holds 1 until the count is known.
        /// </summary>
        double ProgressValue = 0;

        public ViewController (IntPtr handle) : base (handle)
        {
        }

        /// <summary>
        /// Builds the empty tree before the view appears. It creates a root node in State 2 with no
        /// parent and binds it to the outline view through TreeDataSource and TreeDelegate. It also
        /// creates an empty table data source, which RefreshTable binds later.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // always reset flag
            downFlag = false;

            try
            {
                // create new root node
                nodeTree = new Node("Desktop", "DesktopRoot", "", 0, 0);
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.VDL03");
            }
            // The root has no parent. DeleteNodes relies on this by never looking up the node
            // whose FullName is DesktopRoot in a parent list.
            nodeTree.Parent = null;
            nodeTree.State = 2;

            // config file and data source for tree
            try
            {
                treeDataSourceObj = new TreeDataSource(nodeTree);

                // data source for outline view (tree)
                TreeOutlineView.DataSource = treeDataSourceObj;
                TreeOutlineView.Delegate = new TreeDelegate(treeDataSourceObj);

                // data source for table view
                this.tableDataSourceObj = new TableDataSource();

                AddFolderFlag = 0;
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.AFN01");
            }
        }

        /// <summary>
        /// Subscribes to the two export notifications and disables Stop. FromSaveDlgPrep has to
        /// handle its notification before FromSaveDlg handles the other, because the export worker
        /// reads the lists that the Prep step fills.
        /// </summary>
        public override void ViewDidLoad ()
        {
            try
            {
                // Register notification for Save Dialog
                NSNotificationCenter.DefaultCenter.AddObserver((NSString)"From SaveDlg", FromSaveDlg);
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.VDL01");
            }

            try
            {
                // Register notification for Save Dialog Prep
                NSNotificationCenter.DefaultCenter.AddObserver((NSString)"From SaveDlg Prep", FromSaveDlgPrep);
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.VDL0202");
            }

            try
            {
                // No export runs when the view loads, so Stop starts disabled; ShowStopButton
                // enables it during an export.
                Tab22StopButton.Enabled = false;
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.VDL02");
            }

            // Clearing the last clicked row and name means DeleteNodes does not empty the table
            // for a name left over from before.
            curSelectedRow = 0;
            curSelectedRowName = "";
            deleteFlag = 0;
            curSelectedRowName = "";

            base.ViewDidLoad ();
        }

        /// <summary>
        /// Ends the whole process when the window's close button reports state On, so closing the
        /// window quits the app. Otherwise it sets downFlag so the next ViewWillAppear skips its
        /// setup.
        /// </summary>
        public override void ViewWillDisappear()
        {
            try
            {
                if (View.Window.StandardWindowButton(NSWindowButton.CloseButton).State == NSCellStateValue.On)
                {
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.VWD01");
            }
            downFlag = true;
        }

        /// <summary>
        /// On a first appearance, reads the product type to set the window title, selects the first
        /// tab, points Constants.savingDestPath at the Desktop and makes sure the work folder
        /// exists. It then creates the status table's data source.
        /// </summary>
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            try
            {
                // After ViewWillDisappear the method returns here, from inside the try, so none of
                // the later steps run again, including the tab reset and the new Tab22 data
                // source.
                if (downFlag)
                {
                    downFlag = false;
                    return;
                }
                else
                {
                    strConfigBasePath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    CONFIGFILEPATH = strConfigBasePath + "/" + Constants.PRODUCTNAMEDIR;
                    // The path above must be set first, because ReadEntryFromConfigFile builds the
                    // config file path from CONFIGFILEPATH.
                    strProductType = ReadEntryFromConfigFile(Constants.CONFIGFILE, "PType:");
                    // Only 2 selects the standard title. A missing config file gives 1 and a file
                    // without a PType line gives an empty string; both fall through to the demo
                    // title.
                    if (strProductType == "2")
                    {
                        SetWindowTitle(Constants.STANDARD_PRODUCTNAME);
                    }
                    else
                    {
                        SetWindowTitle(Constants.PRODUCTNAMEDEMO);
                    }
                }
            }
            catch(System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.VWA01");
            }

            try
            {
                // default tab
                NSTabViewItem NSTabItem;
                // Item 0 is the file list tab, which tree clicks also select; FromSaveDlg switches
                // to item 1 for export status.
                NSTabItem = TabView.Item(0);
                TabView.Select(NSTabItem);
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.VWA02");
            }

            // create current work directory folder
            try
            {
                // get desktop path
                string userDesktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                // Exports go to the Desktop by default. The TalsaTix work folder, which holds
                // tmp.tiff and SavingLog.txt, is created if it is absent.
                Constants.savingDestPath = userDesktopPath;
                userDesktopPath = userDesktopPath + "/TalsaTix/" + Constants.PRODUCTNAMEDIR;
               if (!System.IO.Directory.Exists(userDesktopPath))
                {
                    System.IO.Directory.CreateDirectory(userDesktopPath);
                }                    
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.VWA03");
            }

            // data source for table view
            Tab22DataSourceObj = new Tab22TableDataSource();
        }

        public override NSObject RepresentedObject
        {
            get
            {
                return base.RepresentedObject;
            }
            set
            {
                base.RepresentedObject = value;
            }
        }

        /// <summary>
        /// Reloads the outline view and expands the root and each of its direct children. The false
        /// argument stops the expansion from reaching grandchildren. Workers call this method
        /// through BeginInvokeOnMainThread, while AddFiles and the removal code call it directly on
        /// the main thread.
        /// </summary>
        public void RefreshTree()
        {
            try
            {
                TreeOutlineView.ReloadData();
                this.TreeOutlineView.ExpandItem(nodeTree, false);
                if (nodeTree.HasChildren)
                {
                    foreach (Node node in nodeTree.NodeList)
                    {
                        this.TreeOutlineView.ExpandItem(node, false);
                    }
                }
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.RT01");
            }
        }

        /// <summary>
        /// Lets the user pick one or more .tiff files and adds each new path as a child of the
        /// root, in State 1 and with 2 as the fourth constructor argument. Paths already in
        /// inputList are skipped. The Already Exists alert shows only when a single file was
        /// chosen, so in a multi-selection the new files are added and repeats are skipped
        /// silently.
        /// </summary>
        public void AddFiles (NSObject sender) {

            try
            {
                NSOpenPanel dlg = NSOpenPanel.OpenPanel;
                nint result = 0;
                try
                {
                    dlg.CanChooseFiles = true;
                    dlg.AllowsMultipleSelection = true;
                    dlg.CanChooseDirectories = false;
                    // Only the tiff extension is offered. The export relies on this when it strips
                    // five characters from each name to get the page folder name.
                    dlg.AllowedFileTypes = new string[] { "tiff" };
                    result = dlg.RunModal();
                }
                catch (System.Exception ex)
                {
                    string error = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + error + " in VC.AF01");
                    var alert = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Error in adding file(s). Please try again.",
                        MessageText = "Error",
                    };
                    alert.RunModal();
                    return;
                }

                // RunModal returns 1 when the user confirms and 0 when the user cancels. A cancel
                // passes every branch with no alert; any other value shows the error alert.
                if (result == 1)
                {
                    NSUrl[] nSArrays = dlg.Urls;
                    if (nSArrays.Length == 0)
                    {
                        Log.WriteErrorLog("dlg.Urls size is 0 in VC.AF02");
                        var alert = new NSAlert
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            InformativeText = "Error in adding file(s). Please try again.",
                            MessageText = "Error",
                        };
                        alert.RunModal();
                        return;
                    }
                    else
                    {
                        string path;
                        foreach (NSUrl nSUrl in nSArrays)
                        {
                            path = nSUrl.Path;
                            if (FindFileInInputList(path) == true)
                            {
                                if(nSArrays.Length == 1)
                                {
                                    var alert = new NSAlert
                                    {
                                        AlertStyle = NSAlertStyle.Warning,
                                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                                        InformativeText = "Selected file(s) already exists. Please select some other file(s).",
                                        MessageText = "Already Exists",
                                    };
                                    alert.RunModal();
                                    continue;
                                }
                            }
                            else
                            {
                                inputList.Add(path);

                                // Files added here get an empty root string, so at export their
                                // page folder sits directly under the destination folder rather
                                // than in a mirrored subfolder.
                                Node obj = new Node(path, path, "", 2, 1);
                                if (obj == null)
                                {
                                    Log.WriteErrorLog("obj is Null in VC.AF03");
                                }
                                else
                                {
                                    obj.Parent = nodeTree;
                                    // State 1 leaves the new file unchosen, whereas the nodes
                                    // FillDataForTree creates start in State 2.
                                    obj.State = 1;
                                    nodeTree.NodeList.Add(obj);

                                }
                                // Refreshing after each file keeps the tree in step with inputList
                                // even if a later path throws and ends the loop.
                                RefreshTree();
                            }
                        }
                    }
                }
                else if (result != 0)
                {
                    Log.WriteErrorLog("result = 0 in VC.AF04");
                    var alert = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Error in adding file(s). Please try again.",
                        MessageText = "Error",
                    };
                    alert.RunModal();
                }
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.AF05");
            }
        }

        /// <summary>
        /// Returns true when inputList holds a string equal to fileName. String equality here is
        /// ordinal, so paths that differ only by a trailing slash or letter case count as
        /// different. An empty list, or any exception, gives false.
        /// </summary>
        public bool FindFileInInputList(string fileName)
        {
            bool ret;
            try
            {
                ret = false;
                if (inputList.Count == 0)
                {
                    ret = false;
                }
                inputList.ForEach(delegate (string item)
                {
                    if (fileName == item)
                    {
                        ret = true;
                    }
                });
                return ret;
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.FFIIL01");
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Removes the first entry equal to fileName and returns true, or returns false when there
        /// is none. DeleteNodes calls it with the removed node's FullName.
        /// </summary>
        public bool RemoveItemFromInputList(string fileName)
        {
            bool ret;
            bool findFlag;
            try
            {
                ret = false;
                findFlag = false;
                if (inputList.Count == 0)
                {
                    ret = false;
                }
                inputList.ForEach(delegate (string item)
                {
                    if (fileName == item)
                    {
                        findFlag = true;
                    }
                });
                if (findFlag)
                {
                    this.inputList.Remove(fileName);
                    ret = true;
                }
                else
                {
                    ret = false;
                }
                return ret;
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.FFIIL01");
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Opens a folder picker and hands the chosen URLs to FillDataForTree on a
        /// BackgroundWorker. It shows the spinning indicator and Loading in the footer until the
        /// worker hides them. AddFolderFlag makes a second call return at once while the dialog is
        /// open or the load has not yet added the folder's root node.
        /// </summary>
        public void AddFolder(NSObject sender)
        {
            try
            {
                if (AddFolderFlag == 1)
                {
                    return;
                }
                AddFolderFlag = 1;
                NSOpenPanel dlg = NSOpenPanel.OpenPanel;
                nint result = 0;
                try
                {
                    dlg.CanChooseFiles = false;
                    dlg.AllowsMultipleSelection = true;
                    dlg.CanChooseDirectories = true;
                    result = dlg.RunModal();
                }
                catch (System.Exception ex)
                {
                    string error = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + error + " in VC.AFOL01");
                    var alert = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Error in adding folder(s). Please try again.",
                        MessageText = "Error",
                    };
                    alert.RunModal();
                    AddFolderFlag = 0;
                    return;
                }
                // 1 means the user confirmed; 0 is a cancel, which the final else handles by only
                // clearing the flag.
                if (result == 1)
                {
                    ShowProgressBar();
                    FooterLabelText.StringValue = "Loading";
                    // Stored in the field rather than a local, because the worker reads it after
                    // this method returns.
                    nSArrays = dlg.Urls;
                    if (nSArrays.Length == 0)
                    {
                        Log.WriteErrorLog("dlg.Urls size is 0 in VC.AFOL02");
                        var alert = new NSAlert
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            InformativeText = "Error in adding folder(s). Please try again.",
                            MessageText = "Error",
                        };
                        alert.RunModal();
                        AddFolderFlag = 0;
                        HideProgressBar();
                        FooterLabelText.StringValue = " ";
                        return;
                    }
                    else
                    {
                        // The worker is not kept; FillDataForTree reports its end itself by
                        // posting HideProgressBar and ResetFooterStatus to the main thread.
                        System.ComponentModel.BackgroundWorker bkThreadObj = new System.ComponentModel.BackgroundWorker();
                        bkThreadObj.DoWork += new System.ComponentModel.DoWorkEventHandler(FillDataForTree);
                        bkThreadObj.RunWorkerAsync();

                    }
                }
                else if (result != 0)
                {
                    Log.WriteErrorLog("result = 0 in VC.AFOL04");
                    var alert = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Error in adding file(s). Please try again.",
                        MessageText = "Error",
                    };
                    alert.RunModal();
                    
                    AddFolderFlag = 0;
                    return;
                }
                else
                {
                    AddFolderFlag = 0;
                }
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.AFOL05");
                AddFolderFlag = 0;
            }
        }
        /// <summary>
        /// Shows the Already Exists alert for a folder; FillDataForTree posts it to the main thread
        /// because an alert has to run there.
        /// </summary>
        public void AddFolderAlert()
        {
            try
            {
                var alert = new NSAlert
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    InformativeText = "Selected folder(s) already exists. Please select some other folder(s).",
                    MessageText = "Already Exists",
                };
                alert.RunModal();
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.AFOLA01");
            }
        }

        /// <summary>
        /// Builds the tree for each folder chosen in AddFolder, on a worker thread. Each new folder
        /// becomes a root-level node in State 2. Every non-empty .tiff file at any depth below it
        /// becomes a file node, placed under folder nodes that mirror its relative path; folder
        /// nodes that FindNode already finds are reused. Node-list changes go to the main thread
        /// through InvokeOnMainThread, which waits for them, while refreshes and footer updates are
        /// queued with BeginInvokeOnMainThread.
        /// </summary>
        public void FillDataForTree(Object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                foreach (NSUrl nSUrl in nSArrays)
                {
                    String srcDir = nSUrl.Path;
                    String dstDir = srcDir;
                    // A folder already added is skipped. The alert only appears when it was the
                    // single selection.
                    if (FindFileInInputList(srcDir) == true)
                    {
                        if (nSArrays.Length == 1)
                        {
                            this.BeginInvokeOnMainThread(() =>
                            {
                                AddFolderAlert();
                            });
                            AddFolderFlag = 0;
                            this.BeginInvokeOnMainThread(() =>
                            {
                                HideProgressBar();
                            });
                            this.BeginInvokeOnMainThread(() =>
                            {
                                ResetFooterStatus();
                            });
                            // Returning here also skips any other URLs, but this branch runs only
                            // when exactly one URL was chosen.
                            return;
                        }
                        AddFolderFlag = 0;
                        continue;
                    }


                    // newFolder becomes the last name in the folder path and is stored as the root
                    // node's root. A trailing slash is dropped first so it is not taken as an
                    // empty name: for /u/in/ the slash is removed and newFolder is in.
                    string newFolder = "";
                    string prevFolder = "";
                    int iLen = dstDir.Length;
                    int rootIndex = dstDir.LastIndexOf("/");
                    if (rootIndex == iLen - 1)
                    {
                        dstDir = dstDir.Remove(rootIndex, 1);
                        rootIndex = dstDir.LastIndexOf("/");
                    }
                    if (rootIndex != -1)
                    {
                        newFolder = dstDir.Substring(rootIndex + 1);
                        prevFolder = dstDir.Substring(0, rootIndex);
                    }

                    // The folder path is recorded before the tree is built, so choosing the same
                    // folder again is refused even if building stops part way.
                    inputList.Add(srcDir);

                    // Folder nodes in this method are built with 1 as the fourth constructor
                    // argument, and file nodes with 2.
                    Node objRoot = new Node(new System.IO.DirectoryInfo(srcDir).Name, srcDir, newFolder, 1, 0);
                    if (objRoot == null)
                    {
                        Log.WriteErrorLog("obj is Null in VC.AFOL03");
                        AddFolderFlag = 0;
                        this.BeginInvokeOnMainThread(() =>
                        {
                            HideProgressBar();
                        });
                        FooterLabelText.StringValue = " ";
                        return;
                    }
                    else
                    {
                        objRoot.Parent = nodeTree;
                        objRoot.State = 2;
                        // The node lists change on the main thread only, where the outline view
                        // reads them.
                        this.InvokeOnMainThread(() =>
                        {
                            nodeTree.NodeList.Add(objRoot);
                        });
                    }

                    // AllDirectories makes the search reach every depth. EnumerateFiles yields its
                    // results lazily, so files are found on disk while the tree is being built.
                    System.Collections.Generic.IEnumerable<string> files = System.IO.Directory.EnumerateFiles(srcDir, "*.tiff", System.IO.SearchOption.AllDirectories);
                    this.BeginInvokeOnMainThread(() =>
                    {
                        RefreshTree();
                    });
                    // The flag is cleared once this folder's root node is in the tree, before its
                    // files are loaded, so AddFolder can run again while this loop is still going.
                    AddFolderFlag = 0;
                    // prevSubDirNode carries the last folder node touched from one file to the
                    // next.
                    Node prevSubDirNode = objRoot;
                    foreach (string file in files)
                    {
                        try
                        {
                            System.IO.FileInfo objFile = new System.IO.FileInfo(file);

                            // Zero-length files are left out of the tree.
                            if (objFile.Length <= 0)
                            {
                                continue;
                            }

                            Node nodeNew = objRoot;
                            int foundLevel = 0;
                            // FindNode reports how many leading folders of the file's relative
                            // path already exist as nodes under this folder's root, and returns
                            // the deepest one. For example, root "/u/in" and file
                            // "/u/in/a/b/x.tiff" have folders a and b.
                            int nodeFoundFlag = FindNode(ref nodeNew, srcDir, file, ref foundLevel);


                            // currentSubDirNode starts as the folder node the previous file was
                            // placed under, and each folder node created below replaces it. The
                            // file node is attached to whatever it holds at the end.
                            Node currentSubDirNode = prevSubDirNode;

                            // The relative path split into names, with the file name last: root
                            // /u/in and file /u/in/a/x.tiff give a and x.tiff.
                            string[] subDirArrayPath = getSubDirInfo(srcDir, file);
                            if (subDirArrayPath == null)
                            {
                                return;
                            }
                            int iFirst = 0;
                            int iLast = subDirArrayPath.Length;
                            if (nodeFoundFlag == 1)
                            {
                                prevSubDirNode = nodeNew;
                                // FindNode found at least one level, so the new folders go
                                // under the deepest found folder's path.
                                string subDirFP = nodeNew.FullName;
                                // Starts at foundLevel, the first folder name FindNode did not
                                // find, and stops before the last part, the file name. For parts
                                // a, b, x.tiff with a already found, only b is created, with
                                // FullName equal to the found folder's FullName plus /b.
                                for (iFirst = foundLevel; iFirst < subDirArrayPath.Length - 1; iFirst++)
                                {
                                    subDirFP = subDirFP + "/" + subDirArrayPath[iFirst];
                                    currentSubDirNode = new Node(subDirArrayPath[iFirst], subDirFP, " ", 1, 0);
                                    if (currentSubDirNode == null)
                                    {
                                        NSAlert alert1 = new NSAlert
                                        {
                                            AlertStyle = NSAlertStyle.Critical,
                                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                                            InformativeText = "",
                                            MessageText = "Memory allocation error during dir2 Tree creation.",
                                        };
                                        alert1.RunModal();
                                        Log.WriteErrorLog("FileInfo1: " + srcDir + "FileInfo2: " + file + " Memory allocation error in VC.FillDataForTab2-2 func");
                                        return;
                                    }
                                    currentSubDirNode.State = 2;
                                    currentSubDirNode.Parent = prevSubDirNode;
                                    // InvokeOnMainThread waits, so the lambda reads prevSubDirNode
                                    // and currentSubDirNode before the next line reassigns them. A
                                    // queued call could run after the reassignment and add the
                                    // wrong node.
                                    this.InvokeOnMainThread(() =>
                                    {
                                        prevSubDirNode.NodeList.Add(currentSubDirNode);
                                    });
                                    prevSubDirNode = currentSubDirNode;
                                }
                            }
                            else
                            {
                                // No folder of the path exists yet, so every folder name is
                                // created starting from the folder's root node. A file sitting
                                // directly in the folder has only its own name as a part, and the
                                // loop stops on it at once.
                                prevSubDirNode = objRoot;
                                String subDirFP = srcDir;
                                string strFileName = new System.IO.FileInfo(file).Name;
                                for (iFirst = 0; iFirst < iLast; iFirst++)
                                {
                                    // The file name is the last part; stopping on it keeps the
                                    // file from being made into a folder node.
                                    if (subDirArrayPath[iFirst] == strFileName)
                                    {
                                        break;
                                    }
                                    subDirFP = subDirFP + "/" + subDirArrayPath[iFirst];
                                    currentSubDirNode = new Node(subDirArrayPath[iFirst], subDirFP, " ", 1, 0);
                                    if (currentSubDirNode == null)
                                    {
                                        NSAlert alert1 = new NSAlert
                                        {
                                            AlertStyle = NSAlertStyle.Critical,
                                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                                            InformativeText = "",
                                            MessageText = "Memory allocation error during dir3 Tree creation.",
                                        };
                                        alert1.RunModal();
                                        Log.WriteErrorLog("FileInfo1: " + srcDir + "FileInfo2: " + file + " Memory allocation error in VC.FillDataForTab2-3 func");
                                        return;
                                    }

                                    currentSubDirNode.State = 2;
                                    currentSubDirNode.Parent = prevSubDirNode;
                                    this.InvokeOnMainThread(() =>
                                    {
                                        prevSubDirNode.NodeList.Add(currentSubDirNode);
                                    });
                                    prevSubDirNode = currentSubDirNode;
                                }
                            }
                            // These steps rebuild newFolder as the file's folder path, starting at
                            // the chosen folder's own name. It becomes the file node's root and
                            // later the output subfolder. For root /u/in and file /u/in/a/x.tiff,
                            // prevFolder is in and newFolder is in/a.
                            string strFile = srcDir;
                            int iIndex = srcDir.LastIndexOf("/");
                            if (iIndex == srcDir.Length - 1)
                            {
                                // iLen is the length of dstDir before any trailing slash was
                                // removed, which equals srcDir's length, so this removes the
                                // trailing slash.
                                strFile = srcDir.Remove(iLen - 1);
                                iIndex = strFile.LastIndexOf("/");
                            }
                            if (iIndex != -1)
                            {
                                prevFolder = strFile.Substring(iIndex + 1);
                            }
                            iIndex = file.LastIndexOf("/");
                            if (iIndex != -1)
                            {
                                newFolder = file.Substring(0, iIndex);
                                // LastIndexOf looks for the folder name as plain text and takes
                                // its last occurrence in the directory path.
                                iIndex = newFolder.LastIndexOf(prevFolder);
                                newFolder = newFolder.Substring(iIndex);
                            }

                            // TreeOutlineViewClick treats a node whose itemFlag is 2 as a file
                            // when it chooses which table worker to run.
                            Node obj = new Node(new System.IO.FileInfo(file).Name, file, newFolder, 2, 0);

                            if (obj == null)
                            {
                                NSAlert alert1 = new NSAlert
                                {
                                    AlertStyle = NSAlertStyle.Critical,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                    InformativeText = "",
                                    MessageText = "Memory allocation error during dir4 Tree creation.",
                                };
                                alert1.RunModal();
                                Log.WriteErrorLog(" Memory allocation error in VC.FillDataForTab2-4 func");
                                return;
                            }
                            else
                            {
                                // State 2 marks the file as chosen, so GetSelectedItems will
                                // collect it unless its state is changed before export.
                                obj.State = 2;
                                obj.Parent = currentSubDirNode;
                                // This call also waits, so currentSubDirNode is still the intended
                                // parent when the lambda runs, even though the next file reassigns
                                // it.
                                this.InvokeOnMainThread(() =>
                                {
                                    currentSubDirNode.NodeList.Add(obj);
                                });
                            }
                            // A refresh is queued after each file so the tree grows while the load
                            // runs.
                            this.BeginInvokeOnMainThread(() =>
                            {
                                RefreshTree();
                            });
                        }
                        catch (System.Exception ex)
                        {
                            // A failure on one file is logged and the loop moves on to the next
                            // file.
                            string error = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + error + " in VC.FillDataforTab2-8 func");
                        }
                    }
                }
                // Queued after all the per-file refreshes, so the indicator stops and the footer
                // clears only after the last folder is done.
                this.BeginInvokeOnMainThread(() =>
                {
                    HideProgressBar();
                });
                this.BeginInvokeOnMainThread(() =>
                {
                    ResetFooterStatus();
                });
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.FDFT01");
                AddFolderFlag = 0;
                this.BeginInvokeOnMainThread(() =>
                {
                    HideProgressBar();
                });
                this.BeginInvokeOnMainThread(() =>
                {
                    ResetFooterStatus();
                });
            }
        }


        /// <summary>
        /// Splits a path on / into its names. An absolute path gives an empty first part, so /u/in
        /// yields an empty string, u and in.
        /// </summary>
        public string[] getSubDirInfo(string dir)
        {
            try
            {
                string[] subDirArray = dir.Split('/');
                return subDirArray;
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.GSDI01");
                return null;
            }
        }

        /// <summary>
        /// Returns the parts of file below root: the root's length plus one separator is cut off
        /// and the rest is split on /. For root /u/in and file /u/in/a/x.tiff the result is a and
        /// x.tiff. It returns null when the cut throws, as happens when file is not longer than
        /// root plus one character.
        /// </summary>
        public string[] getSubDirInfo(string root, string file)
        {
            try
            {
                int root_Length = root.Length;
                string newFile = file.Remove(0, root_Length + 1);
                string[] subDirArray = newFile.Split('/');
                return subDirArray;
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.getSubDirInfo func");
                return null;
            }
        }

        /// <summary>
        /// Walks the folder names of the relative path, meaning every part but the last, and looks
        /// up each one with searchFolder, starting from the node found for the previous name.
        /// foundLevel counts the names found before the first miss. When it is above 0, node is set
        /// to the deepest found node and 1 is returned; otherwise 0 is returned. A miss on the
        /// first name leaves node null, and callers read node only when 1 comes back.
        /// </summary>
        public int FindNode(ref Node node, string root, string folder, ref int foundLevel)
        {
            try
            {
                int root_Length = root.Length;
                string newFile = folder.Remove(0, root_Length + 1);
                string[] subDirArray = newFile.Split('/');
                int subDirArrayCount = subDirArray.Length;
                int found = 0;
                int i = 0;
                foundLevel = 0;
                Node prevNode = null;


                for (i = 0; i < subDirArrayCount - 1; i++)
                {
                    found = 0;
                    // Each search starts at the node found for the previous name, so a later name
                    // is looked for only inside the subtree of the earlier one.
                    node = searchFolder(node, subDirArray[i], ref found);
                    if (node == null)
                    {
                        found = 0;
                        break;
                    }
                    prevNode = node;
                    foundLevel++;
                }
                // For parts a, b, x.tiff where a exists but b does not, the loop stops at b with
                // foundLevel 1, and node is set back to the a node.
                if (foundLevel > 0)
                {
                    node = prevNode;
                    return 1;
                }
                return 0;
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.FindNode func");
                return 0;
            }
        }

        /// <summary>
        /// Depth-first search of node and everything under it for the first node whose Name equals
        /// folder. A node is checked before its children, and children in list order. found is set
        /// to 1 on a hit so each level of the recursion can stop at once; with no hit, null comes
        /// back and found stays as the caller set it.
        /// </summary>
        public Node searchFolder(Node node, string folder, ref int found)
        {
            try
            {
                if (node == null)
                {
                    return null;
                }
                if (node.Name == folder)
                {
                    found = 1;
                    return node;
                }
                if (node.HasChildren)
                {
                    foreach (Node childNode in node.NodeList)
                    {
                        Node nodeNew1 = searchFolder(childNode, folder, ref found);
                        if (found == 1)
                        {
                            return nodeNew1;
                        }
                    }
                }
                return null;
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.searchFolder func");
                return null;
            }
        }

        /// <summary>
        /// Builds folder nodes for every subfolder of dir, depth first: each child's own subtree is
        /// finished before the child is added to nn. finalRoot grows by one name per level, so with
        /// root in, folder b inside folder a gets the root in/a/b. Nodes are made in State 1 and
        /// are added to the list on the calling thread.
        /// </summary>
        public void AddSubDir(string dir, Node nn, String root)
        {
            string[] dirs;
            try
            {
                // *.* matches every subfolder name; a folder with no subfolders ends this branch
                // of the recursion.
                dirs = System.IO.Directory.GetDirectories(dir, "*.*");
                if (dirs.Length == 0)
                {
                    return;
                }

                foreach (string subdir in dirs)
                {
                    System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(subdir);
                    string finalRoot = root + "/" + di.Name;
                    Node objSubDir = new Node(di.Name, subdir, finalRoot, 1, 0);
                    if (objSubDir == null)
                    {
                        Log.WriteErrorLog(" Memory allocation error in VC.ASD01 for " + subdir);
                        return;
                    }
                    else
                    {
                        objSubDir.State = 1;
                        objSubDir.Parent = nn;
                        this.BeginInvokeOnMainThread(() =>
                        {
                            RefreshTree();
                        });
                        AddSubDir(subdir, objSubDir, finalRoot);
                        nn.NodeList.Add(objSubDir);
                    }
                }
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.ASD02");
            }
        }

        /// <summary>
        /// Binds the table to tableDataSourceObj with a new TableDelegate and reloads it, so each
        /// reload reflects the list's current contents.
        /// </summary>
        public void RefreshTable()
        {
            try
            {
                RPaneTable.DataSource = tableDataSourceObj;
                RPaneTable.Delegate = new TableDelegate(tableDataSourceObj);
                RPaneTable.ReloadData();
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.RT01");
            }
        }

        /// <summary>
        /// Scrolls to the last row and shows the row count in the footer; DisplayFolderFileInTable
        /// queues it after its last row.
        /// </summary>
        public void ShowLastLineInTable()
        {
            try
            {
                RPaneTable.ScrollRowToVisible(tableDataSourceObj.TableList.Count - 1);
                FooterLabelText.StringValue = "Files: " + tableDataSourceObj.TableList.Count.ToString();
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.SLLIT01");
            }
        }

        /// <summary>
        /// Shows the number of folder files counted so far. It reads iDisplayCount when the queued
        /// call runs, so it can show a higher number than the count at the time it was posted.
        /// </summary>
        public void UpdateFileLoadingText()
        {
            try
            {
                FooterLabelText.StringValue = "Loading : " + iDisplayCount.ToString();
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.UFUT01");
            }
        }
        /// <summary>
        /// Footer text for the end of an export; the export worker queues it after setting
        /// iTotExportedCount to 0.
        /// </summary>
        public void UpdateExportText()
        {
            try
            {
                FooterLabelText.StringValue = "Exporting data : " + iTotExportedCount.ToString();
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.UET01");
            }
        }

        /// <summary>
        /// Shows Export Complete in the footer.
        /// </summary>
        public void ResetExportText()
        {
            try
            {
                FooterLabelText.StringValue = "Export Complete";
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.RET01");
            }
        }
        /// <summary>
        /// Blanks the footer, like ResetFooterStatus.
        /// </summary>
        public void RestLoadingText()
        {
            try
            {
                FooterLabelText.StringValue = " ";
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.RLT01");
            }
        }

        /// <summary>
        /// Wraps a value in double quotes for a ProcessStartInfo argument string, so a path with
        /// spaces stays one argument. Backslashes are doubled before quotes are escaped, so the
        /// backslashes added for quotes are not doubled again: the value a"b becomes "a\"b". Null
        /// gives an empty quoted pair.
        /// </summary>
        static string QuoteArgument(string value)
        {
            if (value == null)
            {
                return "\"\"";
            }
            return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        /// <summary>
        /// Worker for a click on a file node. It counts the file's pages and replaces the table
        /// with a single row holding the name, page count, size, the three timestamps and the full
        /// path. e.Argument is the node's FullName, passed by TreeOutlineViewClick.
        /// </summary>
        public void DisplayFileInTable(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                string path = ((string)e.Argument);
                try
                {
                    // UI work is posted to the main thread because this method runs on a
                    // BackgroundWorker thread.
                    this.BeginInvokeOnMainThread(() =>
                    {
                        ShowProgressBar();
                    });
                }
                catch (System.Exception ex)
                {
                    string error = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + error + " in VC.DFIT01");
                }
                System.IO.FileInfo TabFileInfo1 = new System.IO.FileInfo(path);
                // sCnt starts at 1, so the row shows one page if the external tool cannot be
                // started.
                int cnt = 0;
                string sCnt = "1";
                // On macOS two characters are taken from position 5 of the OS version string. For
                // example, "Unix 17.7.0" gives 17. Values below 18 count and split pages through the
                // external identify and convert tools; other values, and every other host, whose
                // version string is not a Darwin version, use Magick.NET in-process.
                int refint = System.OperatingSystem.IsMacOS() ? int.Parse(System.Environment.OSVersion.ToString().Substring(5, 2)) : 18;
                // The copy for the external tool goes in the work folder that ViewWillAppear
                // creates.
                string tmpPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                tmpPath = tmpPath + "/TalsaTix/" + Constants.PRODUCTNAMEDIR;
                if (refint < 18)
                {
                    System.Diagnostics.ProcessStartInfo procStartInfoOut = new System.Diagnostics.ProcessStartInfo();
                    procStartInfoOut.CreateNoWindow = false;
                    procStartInfoOut.UseShellExecute = false;
                    // The external tool is called by an absolute path, so this branch needs
                    // ImageMagick installed at that exact place.
                    procStartInfoOut.FileName = "/usr/local/Cellar/imagemagick/7.0.9-2/bin/identify";
                    procStartInfoOut.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;
                    // The source is copied to a tmp file of this worker's own in the work folder
                    // and deleted afterwards, so two clicks' workers do not share one copy.
                    string tmpPath1 = tmpPath + "/tmp" + System.Environment.CurrentManagedThreadId + ".tiff";
                    if (System.IO.File.Exists(path) == true)
                    {
                        if (System.IO.File.Exists(tmpPath1) == true)
                        {
                            System.IO.File.Delete(tmpPath1);
                        }
                        System.IO.File.Copy(path, tmpPath1);
                    }
                    string arg = " -format \"%p \" ";
                    arg = arg + QuoteArgument(tmpPath1) + " | wc -w";
                    procStartInfoOut.Arguments = arg;
                    procStartInfoOut.RedirectStandardOutput = true;
                    try
                    {
                        using (System.Diagnostics.Process proc = System.Diagnostics.Process.Start(procStartInfoOut))
                        {
                            proc.WaitForExit();
                            sCnt = proc.StandardOutput.ReadLine();
                            // %p prints each frame's index followed by a space, so the first
                            // output line for a three-page file is "0 1 2 ". Splitting it on
                            // spaces gives four parts, the last one empty, and one less than that,
                            // 3, is the page count.
                            string[] subArray = sCnt.Split(" ");
                            int iSplitCount;
                            if (subArray != null)
                            {
                                iSplitCount = subArray.Length - 1;
                            }
                            else
                            {
                                iSplitCount = 1;
                            }
                            sCnt = iSplitCount.ToString();
                        }
                    }
                    catch (System.Exception ex)
                    {
                        string error = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + error + " in VC.DFIT02");
                    }
                    // The copy is deleted whether or not counting worked; a failed delete is only
                    // logged.
                    try
                    {
                        System.IO.File.Delete(tmpPath1);
                    }
                    catch (System.Exception ex)
                    {
                        string error = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + error + " in VC.DFIT0201");
                    }
                }
                else
                {
                    // Magick.NET reads every frame of the file into the collection, and the
                    // collection's count is the page count.
                    using (ImageMagick.MagickImageCollection magickImageCollection = new ImageMagick.MagickImageCollection())
                    {
                        magickImageCollection.Read(path);
                        cnt = magickImageCollection.Count;
                        sCnt = cnt.ToString();
                    }
                }
                // A file click shows exactly one row, so the table is cleared first. The list
                // changes on the main thread, where the table reads it, and only for the latest
                // click's worker.
                this.InvokeOnMainThread(() =>
                {
                    if (sender == bkTableThreadObj)
                    {
                        tableDataSourceObj.TableList.Clear();
                        tableDataSourceObj.TableList.Add(new Table("1", TabFileInfo1.Name, sCnt, TabFileInfo1.Length.ToString(), TabFileInfo1.CreationTime.ToString(), TabFileInfo1.LastAccessTime.ToString(), TabFileInfo1.LastWriteTime.ToString(), TabFileInfo1.FullName));
                    }
                });
                // InvokeOnMainThread above waits for the row to be added, so these three queued
                // calls see the new row.
                this.BeginInvokeOnMainThread(() =>
                {
                    ShowFooterStatus();
                });
                this.BeginInvokeOnMainThread(() =>
                {
                    RefreshTable();
                });
                this.BeginInvokeOnMainThread(() =>
                {
                    HideProgressBar();
                });
            }
            catch (System.Exception ex)
            {
                // On any failure the indicator is stopped and the table stays as the click left
                // it, empty.
                this.BeginInvokeOnMainThread(() =>
                {
                    HideProgressBar();
                });
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.DFIT03");
            }
        }
        /// <summary>
        /// Footer for a single file row, the only row DisplayFileInTable adds.
        /// </summary>
        public void ShowFooterStatus()
        {
            try
            {
                FooterLabelText.StringValue = "Files: 1";
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.SFS01");
            }
        }

        /// <summary>
        /// Blanks the footer; it is queued at the end of loads, exports and error paths.
        /// </summary>
        public void ResetFooterStatus()
        {
            try
            {
                FooterLabelText.StringValue = " ";
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.RFS01");
            }
        }
        /// <summary>
        /// Worker for a click on a folder node. It lists the .tiff files in that folder, counts
        /// each file's pages the same way DisplayFileInTable does, and adds one numbered row per
        /// file, reloading the table after each. The footer shows a running count while it works
        /// and the row total at the end.
        /// </summary>
        public void DisplayFolderFileInTable(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                string path = ((string)e.Argument);
                try
                {
                    this.BeginInvokeOnMainThread(() =>
                    {
                        ShowProgressBar();
                    });
                }
                catch (System.Exception ex)
                {
                    string error = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + error + " in VC.DFFIT01");
                }
                // This overload searches only the top level, so files in subfolders are not
                // listed.
                var files = System.IO.Directory.EnumerateFiles(path, "*.tiff");
                string tmpPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                tmpPath = tmpPath + "/TalsaTix/" + Constants.PRODUCTNAMEDIR;
                // The list changes on the main thread, where the table reads it, and only for the
                // latest click's worker.
                this.InvokeOnMainThread(() =>
                {
                    if (sender == bkTableThreadObj)
                    {
                        tableDataSourceObj.TableList.Clear();
                    }
                });
                // Row numbers start at 1 and advance by one for every file enumerated.
                int iCount = 1;
                iDisplayCount = 0;
                this.BeginInvokeOnMainThread(() =>
                {
                    UpdateFileLoadingText();
                });
                foreach (string file in files)
                {
                    System.IO.FileInfo TabFileInfo1 = new System.IO.FileInfo(file);
                    int cnt = 0;
                    string sCnt = "1";
                    int refint = System.OperatingSystem.IsMacOS() ? int.Parse(System.Environment.OSVersion.ToString().Substring(5, 2)) : 18;
                    if (refint < 18)
                    {
                        System.Diagnostics.ProcessStartInfo procStartInfoOut = new System.Diagnostics.ProcessStartInfo();
                        procStartInfoOut.CreateNoWindow = false;
                        procStartInfoOut.UseShellExecute = false;
                        procStartInfoOut.FileName = "/usr/local/Cellar/imagemagick/7.0.9-2/bin/identify";
                        procStartInfoOut.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;
                        // Each worker thread uses its own copy name, as in DisplayFileInTable.
                        string tmpPath1 = tmpPath + "/tmp" + System.Environment.CurrentManagedThreadId + ".tiff";
                        if (System.IO.File.Exists(file) == true)
                        {
                            if (System.IO.File.Exists(tmpPath1) == true)
                            {
                                System.IO.File.Delete(tmpPath1);
                            }
                            System.IO.File.Copy(file, tmpPath1);
                        }
                        string arg = " -format \"%p \" ";
                        arg = arg + QuoteArgument(tmpPath1) + " | wc -w";
                        procStartInfoOut.Arguments = arg;
                        procStartInfoOut.RedirectStandardOutput = true;
                        try
                        {
                            using (System.Diagnostics.Process proc = System.Diagnostics.Process.Start(procStartInfoOut))
                            {
                                proc.WaitForExit();
                                sCnt = proc.StandardOutput.ReadLine();
                                string[] subArray = sCnt.Split(" ");
                                int iSplitCount;
                                if (subArray != null)
                                {
                                    iSplitCount = subArray.Length - 1;
                                }
                                else
                                {
                                    iSplitCount = 1;
                                }
                                sCnt = iSplitCount.ToString();
                            }
                        }
                        catch (System.Exception ex)
                        {
                            string error = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + error + " in VC.DFFIT02");
                        }
                        try
                        {
                            System.IO.File.Delete(tmpPath1);
                        }
                        catch (System.Exception ex)
                        {
                            string error = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + error + " in VC.DFFIT0201");
                        }
                    }
                    else
                    {
                        using (ImageMagick.MagickImageCollection magickImageCollection = new ImageMagick.MagickImageCollection())
                        {
                            magickImageCollection.Read(file);
                            cnt = magickImageCollection.Count;
                            sCnt = cnt.ToString();
                        }
                    }
                    // Counted after the page count is known, so the footer tracks finished files.
                    iDisplayCount++;
                    this.BeginInvokeOnMainThread(() =>
                    {
                        UpdateFileLoadingText();
                    });
                    // Waits until the row is added, so the RefreshTable queued next shows it.
                    this.InvokeOnMainThread(() =>
                    {
                        if (sender == bkTableThreadObj)
                        {
                            tableDataSourceObj.TableList.Add(new Table(iCount.ToString(), TabFileInfo1.Name, sCnt, TabFileInfo1.Length.ToString(), TabFileInfo1.CreationTime.ToString(), TabFileInfo1.LastAccessTime.ToString(), TabFileInfo1.LastWriteTime.ToString(), TabFileInfo1.FullName));
                        }
                    });
                    this.BeginInvokeOnMainThread(() =>
                    {
                        RefreshTable();
                    });
                    iCount++;
                }
                // Queued after the last per-file refresh, so the scroll and the final count see
                // every row.
                this.BeginInvokeOnMainThread(() =>
                {
                    ShowLastLineInTable();
                });
                this.BeginInvokeOnMainThread(() =>
                {
                    HideProgressBar();
                });
            }
            catch (System.Exception ex)
            {
                // On failure the indicator stops and the rows already added stay in the table.
                this.BeginInvokeOnMainThread(() =>
                {
                    HideProgressBar();
                });
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.DFFIT03");
            }
        }

        /// <summary>
        /// After a confirmation, removes every node in State 2 except the root from the tree, then
        /// sets every remaining node to State 1 and refreshes. The Yes/No alert shows only when
        /// CheckForDeleteNodeSelection finds a node in State 2; No returns before anything changes.
        /// </summary>
        public void RemoveItem(NSObject sender)
        {
            try
            {
                bool bFlag = false;
                CheckForDeleteNodeSelection(nodeTree, ref bFlag);
                if (bFlag)
                {
                    var alert = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Are you sure, you want to remove the selected item(s) from tree control.",
                        MessageText = "Remove Confirmation",
                    };
                    alert.AddButton("Yes");
                    alert.AddButton("No");
                    var result = alert.RunModal();
                    // The second button added, No, returns 1001; the first, Yes, returns 1000 and
                    // the method goes on.
                    if (result == 1001)
                    {
                        return;
                    }
                }
                removeFlag = 0;
                deleteFlag = 1;
                // DeleteNodes removes entries from lists that enclosing foreach loops are walking.
                // A List enumerator throws on its next step after such a change, so the rest of
                // that walk is skipped. Passes therefore repeat from the root until one removes
                // nothing.
                while (deleteFlag == 1)
                {
                    deleteFlag = 0;
                    DeleteNodes(nodeTree);
                }
                if (removeFlag == 0)
                {
                    var alert = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Please select onr or more items to remove.",
                        MessageText = "No Selection",
                    };
                    alert.RunModal();
                }
                // Every node, the root included, goes back to State 1 afterwards, so nothing stays
                // chosen for export.
                ResetNodes(nodeTree);
                RefreshTree();
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.TOVC01");
            }
        }

        /// <summary>
        /// Sets bFlag to true if node or any node below it is in State 2. A node in State 2 ends
        /// its own branch, but its siblings are still visited; bFlag is never set back to false
        /// here.
        /// </summary>
        public void CheckForDeleteNodeSelection(Node node, ref bool bFlag)
        {
            try
            {
                if (node.State == 2)
                {
                    bFlag = true;
                    return;
                }
                if (node.HasChildren)
                {
                    foreach (Node childNode in node.NodeList)
                    {
                        CheckForDeleteNodeSelection(childNode, ref bFlag);
                    }
                }
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.CFDNS01");
            }
        }
        /// <summary>
        /// One removal pass over the subtree of node. For a node in State 2 other than the root,
        /// its parent's list is searched for the first sibling in State 2 with the same Name, and
        /// that entry is removed at its index. The node's path leaves inputList, and the table is
        /// emptied if the node was the clicked item. Children are visited after the node itself,
        /// including the children of a node just removed.
        /// </summary>
        public void DeleteNodes(Node node)
        {
            try
            {
                if (node.State == 2)
                {
                    removeFlag++;
                    if (node.State == 2)
                    {
                        // The root has no parent list, so it is never looked up here.
                        if (node.FullName != "DesktopRoot")
                        {
                            int count = 0;
                            if (removeList.Count > 0)
                            {
                                removeList.Clear();
                            }
                            // count tracks the index in the parent's list so that RemoveAt removes
                            // the matched entry.
                            foreach (var child in node.Parent.NodeList)
                            {
                                if (child.State == 2)
                                {
                                    removeFlag++;
                                    if (child.State == 2)
                                    {
                                        // Matching is by Name, so when two siblings in State 2
                                        // share a name, the first of them in the list is the one
                                        // removed.
                                        if (node.Name == child.Name)
                                        {
                                            if (node.Name == curSelectedRowName)
                                            {
                                                tableDataSourceObj.TableList.Clear();
                                                RPaneTable.ReloadData();
                                                ResetFooterStatus();
                                            }
                                            RemoveItemFromInputList(node.FullName);
                                            node.Parent.NodeList.RemoveAt(count);
                                            deleteFlag = 1;
                                            RefreshTree();
                                            break;
                                        }

                                    }
                                }
                                count++;

                            }
                        }
                    }
                }
                if (node.HasChildren)
                {
                    foreach (Node childNode in node.NodeList)
                    {
                        DeleteNodes(childNode);
                    }
                }
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.DN01");
            }
        }
        /// <summary>
        /// Sets node and every node below it to State 1.
        /// </summary>
        public void ResetNodes(Node node)
        {
            try
            {
                node.State = 1;
                if (node.HasChildren)
                {
                    foreach (Node childNode in node.NodeList)
                    {
                        ResetNodes(childNode);
                    }
                }
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.RN01");
            }
        }

        public void ShowStatus(string text)
        {
            StatusText.StringValue = text;
        }
        public void HideStatus(string text)
        {
            StatusText.StringValue = "";
        }
        /// <summary>
        /// With IsDisplayedWhenStopped false, the indicator is visible only while it animates, so
        /// HideProgressBar needs only to stop it.
        /// </summary>
        public void ShowProgressBar()
        {
            try
            {
                MainProgressBar.IsDisplayedWhenStopped = false;
                MainProgressBar.StartAnimation(this);
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.SPB01");
            }
        }

        public void HideProgressBar()
        {
            try
            {
                MainProgressBar.StopAnimation(this);
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.HPB01");
            }
        }

        /// <summary>
        /// Rereads the PType entry and sets the window title by the same rule as ViewWillAppear: 2
        /// gives the standard title and any other value the demo title. It relies on CONFIGFILEPATH
        /// having been set by an earlier ViewWillAppear.
        /// </summary>
        public void PostActivation()
        {
            strProductType = ReadEntryFromConfigFile(Constants.CONFIGFILE, "PType:");
            if (strProductType == "2")
            {
                try
                {
                    SetWindowTitle(Constants.STANDARD_PRODUCTNAME);
                }
                catch (System.Exception ex)
                {
                    string error = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + error + " in VC.PA01");
                }
            }
            else
            {
                try
                {
                    SetWindowTitle(Constants.PRODUCTNAMEDEMO);
                }
                catch (System.Exception ex)
                {
                    string error = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + error + " in VC.PA02");
                }
            }
        }

        /// <summary>
        /// Sets the title of the window that holds this view; if the view is not yet in a window,
        /// the failure is logged.
        /// </summary>
        public void SetWindowTitle(string strTitle)
        {
            try
            {
                View.Window.Title = strTitle;
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.SetWindowTitle func");
            }
        }

        /// <summary>
        /// Looks up one entry in an encrypted config file. Each line is decrypted with
        /// Security.Decrypt and Constants.ENC_DEC_KEY, and the first decrypted line that contains
        /// strDataToRead gives the rest of that line after the key's length. For the line PType:2
        /// and the key PType: the result is 2. A missing file gives 1, no matching line gives an
        /// empty string, and any read or decrypt failure shows an alert and gives 1.
        /// </summary>
        public string ReadEntryFromConfigFile(string strFileName, string strDataToRead)
        {
            string info = "";
            try
            {
                string configFile = CONFIGFILEPATH + "/" + strFileName;
                if (!System.IO.File.Exists(configFile))
                {
                    return "1";
                }
                using System.IO.StreamReader file = new System.IO.StreamReader(new System.IO.FileStream(configFile, System.IO.FileMode.Open,System.IO.FileAccess.Read));
                String line;
                while ((line = file.ReadLine()) != null)
                {
                    string lineOut = Security.Decrypt(line, Constants.ENC_DEC_KEY);
                    if (lineOut.Contains(strDataToRead))
                    {
                        // The value starts at the position equal to the key's length, so the key
                        // is expected at the very start of the line.
                        info = lineOut.Substring(strDataToRead.Length);
                        break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in RConfig");
                NSAlert alert = new NSAlert
                {
                    AlertStyle = NSAlertStyle.Warning,
        
                    MessageText = "ErrorCode008: Error in reading product config file. ",
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                };
                alert.RunModal();
                info = "1";
            }

            return info;
        }

        /// <summary>
        /// Prepares an export. It empties inputListFin, inputListFinRoot and the two page lists in
        /// Constants, then fills the selection lists from the tree. With nothing selected it sets
        /// Constants.iContinueFlag to 1 and shows an alert; otherwise it leaves that flag as it
        /// was.
        /// </summary>
        public void FromSaveDlgPrep(NSNotification nSNotification)
        {
            try
            {
                inputListFin.Clear();
                inputListFinRoot.Clear();
                // These are the single-page and range lists that the selected-pages mode reads, so
                // that mode sees only values added after this call.
                Constants.iListRange1.Clear();
                Constants.listRange.Clear();
                GetSelectedItems(nodeTree);                
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.FSD01");
            }
            try
            {
                if (inputListFin.Count <= 0)
                {
                    Constants.iContinueFlag = 1;
                    var alert = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Select File/Folder (s) from left panel and then try to split the image.",
                        MessageText = "Details Missing",
                    };
                    alert.RunModal();
                    return;
                }
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.FSDP01");
            }
        }

        /// <summary>
        /// Starts an export. It switches to the status tab, creates the destination folder, hides
        /// the close button and runs bkThreadSavingTiffReport on a new BackgroundWorker. The close
        /// button stays hidden until OnExportComplete or OnExportCompleteInCaseOfError shows it
        /// again.
        /// </summary>
        public void FromSaveDlg(NSNotification nSNotification)
        {
            try
            {
                NSTabViewItem NSTabItem;
                NSTabItem = TabView.Item(1);
                TabView.Select(NSTabItem);
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.FSD03");
            }
            
            try
            {
                DateTime dt = DateTime.Now;
                // The folder name is entry 15 of the current culture's full list of date-time
                // formats for the current time, so its form depends on the culture. If the list is
                // shorter, the exception is logged and strDestPath keeps its earlier value.
                string destFolder = dt.GetDateTimeFormats()[15];
                strDestPath = Constants.savingDestPath + "/" + destFolder;
                System.IO.Directory.CreateDirectory(strDestPath);
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.FSD01");
            }

            try
            {
                HideXButton();
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.FSD02");
            }

            System.ComponentModel.BackgroundWorker bkThreadObj = new System.ComponentModel.BackgroundWorker();
            bkThreadObj.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bkThreadSavingTiffReport);
            bkThreadObj.RunWorkerAsync();
        }

        /// <summary>
        /// Collects file nodes in State 2 into inputListFin, with their root and fileCount in the
        /// parallel lists. It walks the tree depth first in list order, and that order becomes the
        /// export order. A folder in State 1 hides its whole subtree, so a chosen file under an
        /// unchosen folder is not exported, while a folder in State 2 is walked. The root is walked
        /// only when it is in State 2 and has children.
        /// </summary>
        public void GetSelectedItems(Node node)
        {
            try
            {
                if (node.FullName == "DesktopRoot")
                {
                    if (node.State == 1)
                    {
                        return;
                    }
                    else if ((node.State == 2) && (!node.HasChildren))
                    {
                        return;
                    }
                }
                else if (node.HasChildren)
                {
                    if (node.State == 1)
                    {
                        return;
                    }
                    else if ((node.State == 2) && (node.itemFlag == 2))
                    {
                        inputListFin.Add(node.FullName);
                        inputListFinRoot.Add(node.root);
                        TotFilesPerFolderCountList.Add(node.fileCount);
                    }
                }
                else
                {
                    if ((node.State == 2) && (node.itemFlag == 2))
                    {
                        inputListFin.Add(node.FullName);
                        inputListFinRoot.Add(node.root);
                        TotFilesPerFolderCountList.Add(node.fileCount);
                    }
                    return;
                }
                foreach (Node childNode in node.NodeList)
                {
                    GetSelectedItems(childNode);
                }
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.GetSelectedItems func");
            }
        }
        
        /// <summary>
        /// Rebuilds the status table from the four export lists, one row for each file started so
        /// far, and scrolls to the newest row. A row is skipped while any list is still shorter
        /// than its index, so a call that runs while the worker is between inserts shows only
        /// complete rows.
        /// </summary>
        public void UpdateExportStatus()
        {
            try
            {
                Tab22DataSourceObj.Tab22TableList.Clear();
                for (int i = 0;i< iFileCountForDispaly;i++)
                {
                    if (ExportedItemName.Count >= (i + 1) && TotCountList.Count >= (i + 1) && TotExportedCountList.Count >= (i + 1) && ExportedStatusList.Count >= (i + 1))
                    {
                        Tab22DataSourceObj.Tab22TableList.Add(new Tab22Table(ExportedItemName[i], TotCountList[i].ToString(), TotExportedCountList[i].ToString(), ExportedStatusList[i]));
                    }
                }
                this.Tab22Table.DataSource = Tab22DataSourceObj;
                this.Tab22Table.Delegate = new Tab22TableDelegate(Tab22DataSourceObj);
                this.Tab22Table.ReloadData();
                this.Tab22Table.ScrollRowToVisible(iFileCountForDispaly - 1);
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.UES01");
            }
        }

        /// <summary>
        /// Returns true when iRange lies in any entry of Constants.listRange. Each entry is written
        /// as first/last and includes both ends: with 3/7, pages 3 through 7 match and page 8 does
        /// not. Entries without a slash are skipped, and an entry that does not parse as two
        /// integers makes the whole call return false.
        /// </summary>
        public bool FindPageInRangeList(int iRange)
        {
            try
            {
                bool bRet = false;
                if (Constants.listRange.Count == 0)
                {
                    bRet = false;
                    return bRet;
                }
                foreach (string item in Constants.listRange)
                {
                    int findex = item.IndexOf("/");
                    if (findex != -1)
                    {
                        int firstNumber = int.Parse(item.Substring(0, findex));
                        int secondNumber = int.Parse(item.Substring(findex+1));
                        if((firstNumber <= iRange) && (iRange <= secondNumber))
                        {
                            bRet = true;
                            break;
                        }
                    }
                }
                return bRet;
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.FPRIL101");
                return false;
            }

        }
        /// <summary>
        /// Returns true when iRange is in Constants.iListRange1. List.Find returns the default 0
        /// when nothing matches, so a result of 0 is read as a miss: with the list 2 and 5, page 5
        /// gives true and page 3 gives false. By the same rule, page 0 never matches.
        /// </summary>
        public bool FindPageInSinglePageList(int iRange)
        {
            try
            {
                bool bRet = true;
                if (Constants.iListRange1.Count == 0)
                {
                    bRet = false;
                }
                if (Constants.iListRange1.Find(x => x.Equals(iRange)) == 0)
                {
                    bRet = false;
                }

                return bRet;
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.FPRIL201");
                return false;
            }
        }
        /// <summary>
        /// Export worker. For each path in inputListFin it makes a destination/root/name folder,
        /// counts the pages and writes them in the type named by Constants.strExtType, following
        /// Constants.iPageSelectionType. Mode 1 writes every page, mode 2 only pages in the
        /// single-page or range lists, and mode 3 merges every strSplitPage pages into one file. On
        /// macOS below version 18 it uses the external identify and convert tools on a copy of the
        /// file; otherwise it uses Magick.NET. Constants.bScanThread is true for the whole run.
        /// </summary>
        private void bkThreadSavingTiffReport(object sender, System.ComponentModel.DoWorkEventArgs eArgs)
        {
            // Always true; ORing it into bval marks a page as kept.
            Boolean bvalFlag = true;
            Constants.bScanThread = true;
            try
            {
                Log.WriteLog("\n\n");
                Log.WriteLog("----------------------------------------------");
                Log.WriteLog("Start Date & Time : " + DateTime.Now.ToString());
                Log.WriteLog("----------------------------------------------");
                Log.WriteLog("\n");
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.Thread01");
            }
            try
            {
                // The pages go to the date-time folder that FromSaveDlg made and stored in the
                // field, the one the completion step opens.
                System.IO.Directory.CreateDirectory(Constants.savingDestPath);

                Log.WriteLog("Saving Type : Tiff Page Split");
                Log.WriteLog("\n");
                // TIFF is the default when strExtType matches none of the names below; the checks
                // are independent, and at most one of them can match.
                string strImageExt = "tiff";
                ImageMagick.MagickFormat format = ImageMagick.MagickFormat.Tiff;
                if (Constants.strExtType == "TIFF")
                {
                    strImageExt = "tiff";
                    format = ImageMagick.MagickFormat.Tiff;
                }
                if (Constants.strExtType == "JPG")
                {
                    strImageExt = "jpg";
                    format = ImageMagick.MagickFormat.Jpg;
                }
                if (Constants.strExtType == "GIF")
                {
                    strImageExt = "gif";
                    format = ImageMagick.MagickFormat.Gif;
                }
                if (Constants.strExtType == "BMP")
                {
                    strImageExt = "bmp";
                    format = ImageMagick.MagickFormat.Bmp;
                }
                if (Constants.strExtType == "PNG")
                {
                    strImageExt = "png";
                    format = ImageMagick.MagickFormat.Png;
                }
                if (Constants.strExtType == "PDF")
                {
                    strImageExt = "pdf";
                    format = ImageMagick.MagickFormat.Pdf;
                }

                Log.WriteLog("Output Image Type : " + Constants.strExtType);
                Log.WriteLog("\n");

                // i is the index of the current file in inputListFin and in every parallel list.
                // The status lists are cleared just below, so Insert(i) appends.
                int i = 0;
                try
                {
                    iFileCount = 0;
                    iFileCountForDispaly = 0;
                    ProgressValue = 0;
                    bStopFlag = false;
                    ExportedStatusList.Clear();
                    ExportedItemName.Clear();
                    TotCountList.Clear();
                    TotExportedCountList.Clear();
                    iTotSplitCount = 0;
                    iTotSplitCountG = 0;
                    iTotCount = 0;
                }
                catch (System.Exception ex)
                {
                    string error = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + error + " in VC.Thread02");
                }
                try
                {
                    this.BeginInvokeOnMainThread(() =>
                    {
                        ShowStopButton();
                    });
                }
                catch (System.Exception ex)
                {
                    string error = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + error + " in VC.Thread03");
                }
                // Resets the progress text to 0 of the file count, and the bar to 0, before the
                // first file.
                this.BeginInvokeOnMainThread(() =>
                {
                    ResetExtractionCount();
                });
                // The tool choice is made once per export, with the same OS-version rule as the
                // table workers.
                int refint = System.OperatingSystem.IsMacOS() ? int.Parse(System.Environment.OSVersion.ToString().Substring(5, 2)) : 18;
                string tmpPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                tmpPath = tmpPath + "/TalsaTix/" + Constants.PRODUCTNAMEDIR;
                foreach (string file in inputListFin)
                {
                    try
                    {
                        // A stop request ends the loop before the next file starts; that file gets
                        // no status row.
                        if (bStopFlag == true)
                        {
                            break;
                        }
                        string strSplittedCountInfo = string.Empty;
                        // ProgressValue stays 1 until the page count is known.
                        ProgressValue = 1;
                        iTotSplitCount = 0;
                        iFileCount = 0;
                        System.IO.FileInfo srcFile = new System.IO.FileInfo(file);
                        // Output folder name: the file name minus its last five characters, the
                        // .tiff extension, so scan.tiff gives scan.
                        string savingPath = srcFile.Name.Remove(srcFile.Name.Length - 5);
                        
                        // For updating data in grid when out of range. TIFF or PDF.
                        iFileCountForDispaly++;
                        try
                        {
                            ExportedStatusList.Insert(i, "in progress");
                            ExportedItemName.Insert(i, file);
                            TotCountList.Insert(i, 0);
                            TotExportedCountList.Insert(i, 0);
                        }
                        catch (System.Exception ex)
                        {
                            string error = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + error + " in VC.Thread04");
                            // continue skips the i++ at the end of the loop, so i is advanced here
                            // to stay equal to the next file's position.
                            i++;
                            continue;
                        }
                        try
                        {
                            this.BeginInvokeOnMainThread(() =>
                            {
                                UpdateExportStatus();
                            });
                        }
                        catch (System.Exception ex)
                        {
                            string error = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + error + " in VC.Thread05");
                        }


                        string newRoot = strDestPath;
                        // For a file whose root is in/a and whose name is scan.tiff, pages go to
                        // the destination folder's in/a/scan subfolder.
                        newRoot = newRoot + "/" + inputListFinRoot[i] + "/" + savingPath;
                        try
                        {
                            System.IO.Directory.CreateDirectory(newRoot);
                        }
                        catch (System.Exception ex)
                        {
                            string error = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + error + " in VC.Thread06");
                            // As above, i is advanced by hand because continue skips the end of
                            // the loop.
                            i++;
                            continue;
                        }
                        int cnt = 0;
                        // Below 18, the page count and the split come from the external identify
                        // and convert tools, both working on one copy, tmp.tiff, in the work
                        // folder.
                        if (refint < 18)
                        {
                            try
                            {
                                System.Diagnostics.ProcessStartInfo procStartInfoOut1 = new System.Diagnostics.ProcessStartInfo();
                                procStartInfoOut1.CreateNoWindow = false;
                                procStartInfoOut1.UseShellExecute = false;
                                procStartInfoOut1.FileName = "/usr/local/Cellar/imagemagick/7.0.9-2/bin/identify";
                                procStartInfoOut1.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;
                                // Unlike the table workers, the export always uses the name
                                // tmp.tiff; the convert step below reads the same copy and then
                                // deletes it.
                                string tmpPathId = tmpPath + "/tmp.tiff";
                                if (System.IO.File.Exists(file) == true)
                                {
                                    if (System.IO.File.Exists(tmpPathId) == true)
                                    {
                                        System.IO.File.Delete(tmpPathId);
                                    }
                                    System.IO.File.Copy(file, tmpPathId);
                                }
                                string argId = " -format \"%p \" ";
                                argId = argId + QuoteArgument(tmpPathId) + " | wc -w";
                                procStartInfoOut1.Arguments = argId;
                                procStartInfoOut1.RedirectStandardOutput = true;
                                try
                                {
                                    using (System.Diagnostics.Process proc = System.Diagnostics.Process.Start(procStartInfoOut1))
                                    {
                                        proc.WaitForExit();
                                        strSplittedCountInfo = proc.StandardOutput.ReadLine();
                                        // The same count as in DisplayFileInTable: the frame
                                        // indexes printed on one line, split on spaces, minus the
                                        // trailing empty part.
                                        string[] subArray = strSplittedCountInfo.Split(" ");
                                        int iSplitCount;
                                        if (subArray != null)
                                        {
                                            iSplitCount = subArray.Length - 1;
                                        }
                                        else
                                        {
                                            iSplitCount = 1;
                                        }
                                        strSplittedCountInfo = iSplitCount.ToString();
                                        iTotCount = iSplitCount;
                                        TotCountList[i] = iTotCount;
                                        this.BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });
                                        try
                                        {
                                            // Share of the bar for one page, for example 25 for a
                                            // four-page file.
                                            ProgressValue = (double)100 / TotCountList[i];
                                        }
                                        catch(System.Exception ex)
                                        {
                                            string error = string.Format("{0} exception caught", ex);
                                            Log.WriteErrorLog(" " + error + " in VC.Thread07");
                                            ProgressValue = 100;
                                        }
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    string error = string.Format("{0} exception caught", ex);
                                    Log.WriteErrorLog(" " + error + " in VC.Thread08");
                                }
                            }
                            catch (System.Exception ex)
                            {
                                string error = string.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + error + " in VC.Thread09");
                            }
                            System.Diagnostics.ProcessStartInfo procStartInfoOut = new System.Diagnostics.ProcessStartInfo();
                            procStartInfoOut.CreateNoWindow = false;
                            procStartInfoOut.UseShellExecute = false;
                            procStartInfoOut.FileName = "/usr/local/Cellar/imagemagick/7.0.9-2/bin/convert";
                            procStartInfoOut.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;
                            // The working directory is set to the page folder so that convert's
                            // relative output name lands there.
                            System.IO.Directory.SetCurrentDirectory(newRoot);
                            // The %d in the output name makes convert write one file per frame,
                            // with the frame's scene number in place of %d.
                            string args = savingPath + "_%d." + strImageExt;
                            string arg = "";
                            string tmpPath1 = tmpPath + "/tmp.tiff";
                            if (strProductType == "1")
                            {
                                // In trial mode, -scene 1 starts the numbers in the output names
                                // at 1, and -draw puts red text at the bottom centre of every
                                // page.
                                arg = " " + QuoteArgument(tmpPath1) + " -scene 1 -pointsize 30 -draw \"gravity south fill red text 0,12 'www.talsatix.example'\"  " + QuoteArgument(args);
                            }
                            else
                            {
                                arg = " " + QuoteArgument(tmpPath1) + " " + QuoteArgument(args);
                            }
                            procStartInfoOut.Arguments = arg;
                            procStartInfoOut.RedirectStandardOutput = true;
                            try
                            {
                                using (System.Diagnostics.Process proc = System.Diagnostics.Process.Start(procStartInfoOut))
                                {
                                    // While convert runs, each 1 ms poll that times out adds one
                                    // page to the counters until they reach the page count, so the
                                    // bar moves during the split. Only page mode 1 counts here.
                                    while (proc.WaitForExit(1) == false)
                                    {
                                        if ((Constants.iPageSelectionType == 1) && (iTotCount > iTotSplitCount))
                                        {
                                            iTotSplitCount++;
                                            iTotSplitCountG++;
                                            iFileCount++;
                                            TotExportedCountList[i] = iTotSplitCount;
                                            this.BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                            this.BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExtractionCount();
                                            });
                                        }
                                    }
                                }
                                // After convert exits, the rest of the count is added at once:
                                // with 10 pages and 4 polls counted, 6 more are added and the file
                                // shows 10 of 10.
                                if ((Constants.iPageSelectionType == 1) && (iTotCount > iTotSplitCount))
                                {
                                    iTotSplitCountG = iTotSplitCountG + (iTotCount - iTotSplitCount);
                                    iFileCount = iFileCount + (iTotCount - iTotSplitCount);
                                    iTotSplitCount = iTotCount;
                                    TotExportedCountList[i] = iTotSplitCount;
                                    this.BeginInvokeOnMainThread(() =>
                                    {
                                        UpdateExportStatus();
                                    });
                                    this.BeginInvokeOnMainThread(() =>
                                    {
                                        UpdateExtractionCount();
                                    });
                                }
                            }
                            catch (System.Exception ex)
                            {
                                string error = string.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + error + " in VC.Thread10");
                            }
                            try
                            {
                                // The copy is deleted once convert has finished, whatever the page
                                // mode.
                                System.IO.File.Delete(tmpPath1);
                            }
                            catch (System.Exception ex)
                            {
                                string error = string.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + error + " in VC.Thread11");
                            }
                            // Page mode 2 after the external split: each page file written is kept
                            // or deleted according to the page lists.
                            if (Constants.iPageSelectionType == 2)
                            {
                                var tFiles = System.IO.Directory.EnumerateFiles(newRoot, "*." + strImageExt);
                                foreach (string tFile in tFiles)
                                {
                                    try
                                    {
                                        if (bStopFlag == true)
                                        {
                                            break;
                                        }
                                        Boolean bval = false;
                                        System.IO.FileInfo dest1 = new System.IO.FileInfo(tFile);

                                        int iPage;
                                        // The page number comes from the file name: scan_12.tiff
                                        // loses .tiff to give scan_12, and the part after scan_ is
                                        // 12.
                                        string pathNumberString = dest1.Name.Remove(dest1.Name.Length - (strImageExt.Length + 1));
                                        iPage = int.Parse(pathNumberString.Substring(savingPath.Length + 1));
                                        if (Constants.iListRange1.Count > 0)
                                        {
                                            // A page kept by the single-page list is not checked
                                            // against the ranges.
                                            if (FindPageInSinglePageList(iPage) == true)
                                            {
                                                bval |= bvalFlag;
                                            }
                                        }
                                        if (Constants.listRange.Count > 0)
                                        {
                                            if (bval == false)
                                            {
                                                if (FindPageInRangeList(iPage) == true)
                                                {
                                                    bval |= bvalFlag;
                                                }
                                            }
                                        }
                                        if (bval == false)
                                        {
                                            System.IO.File.Delete(tFile);
                                        }
                                        else
                                        {
                                            iTotSplitCount++;
                                            iTotSplitCountG++;
                                            TotExportedCountList[i] = iTotSplitCount;
                                            this.BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        // iFileCount counts every page examined, kept or not, so
                                        // the bar reaches its end even when most pages are
                                        // dropped.
                                        iFileCount++;
                                        this.BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExtractionCount();
                                        });
                                    }
                                    catch (System.Exception ex)
                                    {
                                        string error = string.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + error + " in VC.Thread12");
                                    }
                                }

                                // For TIFF only, to aboid unnecessary files generation . need to merge again.
                                if (Constants.strExtType == "TIFF")
                                {
                                    try
                                    {
                                        // Output selection 2 merges the kept pages into one
                                        // multi-page TIFF named after the source file, then
                                        // deletes every other tiff file in the folder.
                                        if (Constants.iOutputSelectionType == 2)
                                        {
                                            System.IO.Directory.SetCurrentDirectory(newRoot);
                                            System.Diagnostics.ProcessStartInfo procStartInfoMrg = new System.Diagnostics.ProcessStartInfo();
                                            procStartInfoMrg.CreateNoWindow = false;
                                            procStartInfoMrg.UseShellExecute = false;
                                            procStartInfoMrg.FileName = "/usr/local/Cellar/imagemagick/7.0.9-2/bin/convert";
                                            procStartInfoMrg.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;
                                            // The input pattern is relative, so it refers to the
                                            // working directory set just above.
                                            string argTxt = " *.tiff "  + QuoteArgument(savingPath + ".tiff");
                                            procStartInfoMrg.Arguments = argTxt;
                                            procStartInfoMrg.RedirectStandardOutput = true;
                                            try
                                            {
                                                using (System.Diagnostics.Process proc = System.Diagnostics.Process.Start(procStartInfoMrg))
                                                {
                                                    proc.WaitForExit();
                                                }
                                            }
                                            catch (System.Exception ex)
                                            {
                                                string error = string.Format("{0} exception caught", ex);
                                                Log.WriteErrorLog(" " + error + " in VC.Thread13");
                                            }
                                            var tFiles1 = System.IO.Directory.EnumerateFiles(newRoot, "*." + strImageExt);
                                            foreach (string tFile in tFiles1)
                                            {
                                                System.IO.FileInfo dest1 = new System.IO.FileInfo(tFile);
                                                string pathNumberString1 = dest1.Name.Remove(dest1.Name.Length - (strImageExt.Length + 1));
                                                // Only the merged file, whose name without extension
                                                // equals savingPath exactly, is kept.
                                                if (pathNumberString1 != savingPath)
                                                {
                                                    System.IO.File.Delete(tFile);
                                                }
                                            }
                                        }
                                    }
                                    catch (System.Exception ex)
                                    {
                                        string error = string.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + error + " in VC.Thread14");
                                    }
                                }
                            }

                            // For every N pages
                            if (Constants.iPageSelectionType == 3)
                            {
                                // strSplitPage is the group size for every-N mode and must
                                // parse as an integer.
                                int iSplitPage = int.Parse(Constants.strSplitPage);
                                // Group mode on the external path gathers pages in a tmp1
                                // subfolder of the page folder; a tmp1 folder that already exists
                                // is deleted first.
                                string strTempFolder = newRoot + "/tmp1";
                                if(System.IO.Directory.Exists(strTempFolder) == true)
                                {
                                    System.IO.Directory.Delete(strTempFolder, true);
                                }


                                System.IO.Directory.CreateDirectory(strTempFolder);

                                int iCurPage = 0;
                                // Pages are taken by number, from 1 to the page count, and moved
                                // into tmp1 one at a time; a missing page file is skipped without
                                // stopping the loop.
                                for (int i11 = 1; i11 <= iTotCount; i11++)
                                {
                                    try
                                    {
                                        if(bStopFlag == true)
                                        {
                                            break;
                                        }
                                        if (System.IO.Directory.Exists(strTempFolder) == false)
                                        {
                                            System.IO.Directory.CreateDirectory(strTempFolder);
                                        }
                                        string srcPageImaage = newRoot + "/" + savingPath + "_" + i11 + ".tiff";
                                        string dstPageImaage = strTempFolder + "/" + savingPath + "_" + i11 + ".tiff";
                                        if (System.IO.File.Exists(srcPageImaage) == true)
                                        {
                                            System.IO.File.Move(srcPageImaage, dstPageImaage);
                                        }
                                        // Every iSplitPage pages, everything in tmp1 is merged
                                        // into one file named after the last page of the group.
                                        // For example, with range 3 and 9 pages, the outputs are
                                        // _3, _6 and _9.
                                        if ((i11 % iSplitPage) == 0)
                                        {
                                            try
                                            {
                                                System.IO.Directory.SetCurrentDirectory(strTempFolder);
                                                System.Diagnostics.ProcessStartInfo procStartInfoMrg = new System.Diagnostics.ProcessStartInfo();
                                                procStartInfoMrg.CreateNoWindow = false;
                                                procStartInfoMrg.UseShellExecute = false;
                                                procStartInfoMrg.FileName = "/usr/local/Cellar/imagemagick/7.0.9-2/bin/convert";
                                                procStartInfoMrg.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;
                                                string argTxt = " *.tiff " + QuoteArgument(savingPath + "_" + i11.ToString() + ".tiff");
                                                // iCurPage keeps the number of the last page that
                                                // closed a group, for naming the leftover group
                                                // after the loop.
                                                iCurPage = i11;
                                                procStartInfoMrg.Arguments = argTxt;
                                                procStartInfoMrg.RedirectStandardOutput = true;
                                                try
                                                {
                                                    using (System.Diagnostics.Process proc = System.Diagnostics.Process.Start(procStartInfoMrg))
                                                    {
                                                        proc.WaitForExit();
                                                    }
                                                }
                                                catch (System.Exception ex)
                                                {
                                                    string error = string.Format("{0} exception caught", ex);
                                                    Log.WriteErrorLog(" " + error + " in VC.Thread15");
                                                }
                                                srcPageImaage = strTempFolder + "/" + savingPath + "_" + i11.ToString() + ".tiff";
                                                string dstPageImaage1 = newRoot + "/" + savingPath + "_" + i11.ToString() + ".tiff";
                                                if (System.IO.File.Exists(srcPageImaage) == true)
                                                {
                                                    System.IO.File.Move(srcPageImaage, dstPageImaage1);
                                                }
                                                // tmp1 is removed after each group, and the next
                                                // pass creates it again.
                                                System.IO.Directory.Delete(strTempFolder, true);
                                            }
                                            catch (System.Exception ex)
                                            {
                                                string error = string.Format("{0} exception caught", ex);
                                                Log.WriteErrorLog(" " + error + " in VC.Thread16");
                                            }
                                        }
                                        iTotSplitCount++;
                                        iTotSplitCountG++;
                                        iFileCount++;
                                        TotExportedCountList[i] = iTotSplitCount;
                                        this.BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });
                                        this.BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExtractionCount();
                                        });
                                    }
                                    catch (System.Exception ex)
                                    {
                                        string error = string.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + error + " in VC.Thread17");
                                    }
                                }
                                // tmp1 still exists only when pages after the last full group were
                                // moved into it. They are merged under the number that follows the
                                // last full group: with groups of 3 and 10 pages the outputs are
                                // _3, _6, _9 and _10, and with 2 pages the single output is _1.
                                if(System.IO.Directory.Exists(strTempFolder) == true)
                                {
                                    try
                                    {
                                        iCurPage++;
                                        System.IO.Directory.SetCurrentDirectory(strTempFolder);
                                        System.Diagnostics.ProcessStartInfo procStartInfoMrg = new System.Diagnostics.ProcessStartInfo();
                                        procStartInfoMrg.CreateNoWindow = false;
                                        procStartInfoMrg.UseShellExecute = false;
                                        procStartInfoMrg.FileName = "/usr/local/Cellar/imagemagick/7.0.9-2/bin/convert";
                                        procStartInfoMrg.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;
                                        string argTxt = " *.tiff " + QuoteArgument(savingPath + "_" + iCurPage.ToString() + ".tiff");
                                        procStartInfoMrg.Arguments = argTxt;
                                        procStartInfoMrg.RedirectStandardOutput = true;
                                        try
                                        {
                                            using (System.Diagnostics.Process proc = System.Diagnostics.Process.Start(procStartInfoMrg))
                                            {
                                                proc.WaitForExit();
                                            }
                                        }
                                        catch (System.Exception ex)
                                        {
                                            string error = string.Format("{0} exception caught", ex);
                                            Log.WriteErrorLog(" " + error + " in VC.Thread18");
                                        }
                                        string srcPageImaage = strTempFolder + "/" + savingPath + "_" + iCurPage.ToString() + ".tiff";
                                        string dstPageImaage1 = newRoot + "/" + savingPath + "_" + iCurPage.ToString() + ".tiff";
                                        if (System.IO.File.Exists(srcPageImaage) == true)
                                        {
                                            System.IO.File.Move(srcPageImaage, dstPageImaage1);
                                        }
                                        System.IO.Directory.Delete(strTempFolder, true);
                                    }
                                    catch (System.Exception ex)
                                    {
                                        string error = string.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + error + " in VC.Thread19");
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Magick.NET path: the whole file is read as a collection of frames,
                            // and each page is written from memory.
                            using (ImageMagick.MagickImageCollection magickImageCollection = new ImageMagick.MagickImageCollection())
                            {
                                magickImageCollection.Read(file);
                                cnt = magickImageCollection.Count;
                                iTotCount = cnt;
                                TotCountList[i] = iTotCount;
                                try
                                {
                                    ProgressValue = (double)100 / TotCountList[i];
                                }
                                catch (System.Exception ex)
                                {
                                    string error = string.Format("{0} exception caught", ex);
                                    Log.WriteErrorLog(" " + error + " in VC.Thread20");
                                    ProgressValue = 100;
                                }
                                // z is the 1-based page number used in every output name and in
                                // the page-list checks.
                                int z = 1;
                                foreach (var magickImage in magickImageCollection)
                                {
                                    try
                                    {
                                        if (bStopFlag == true)
                                        {
                                            break;
                                        }
                                        // Mode 1 writes every page; in trial mode each written
                                        // page is then replaced by a copy with the overlay image
                                        // on it.
                                        if (Constants.iPageSelectionType == 1)
                                        {
                                            try
                                            {
                                                if ((Constants.strExtType == "PDF") && (strProductType == "1"))
                                                {
                                                    // For a trial PDF the page is first written as PNG.
                                                    // The watermark path below turns that PNG into the
                                                    // .pdf page, through the _W file.
                                                    magickImage.Write(newRoot + "/" + savingPath + "_" + z.ToString() + ".png", ImageMagick.MagickFormat.Png);
                                                }
                                                else
                                                {
                                                    magickImage.Write(newRoot + "/" + savingPath + "_" + z.ToString() + "." + strImageExt, format);
                                                }
                                                if (strProductType == "1")
                                                {
                                                    if (Constants.strExtType == "PDF")
                                                    {
                                                        try
                                                        {
                                                            // The overlay is placed on the PNG version of the
                                                            // page, and the result, written in the output type,
                                                            // replaces the PNG.
                                                            using (ImageMagick.MagickImage magickImage1 = new ImageMagick.MagickImage(newRoot + "/" + savingPath + "_" + z.ToString() + ".png"))
                                                            {
                                                                string strMacImage = "talsatix.jpg";
                                                                // Pages narrower than 500 pixels use the second
                                                                // overlay file instead of the first; both are opened
                                                                // by relative name.
                                                                if (magickImage1.Width < 500)
                                                                {
                                                                    strMacImage = "talsatixS.jpg";
                                                                }
                                                                using (ImageMagick.MagickImage magickImage2 = new ImageMagick.MagickImage(strMacImage))
                                                                {
                                                                    magickImage1.Composite(magickImage2, (int)((magickImage1.Width / 2) - (magickImage2.Width / 2)), (int)((magickImage1.Height / 2) - (magickImage2.Height / 2)), ImageMagick.CompositeOperator.Over);
                                                                    magickImage2.Evaluate(ImageMagick.Channels.Alpha, ImageMagick.EvaluateOperator.Divide, 4);
                                                                }
                                                                magickImage1.Write(newRoot + "/" + savingPath + "_W" + z.ToString() + "." + strImageExt, format);
                                                                // The page is replaced only when the _W file exists,
                                                                // so if that write failed the plain page stays.
                                                                if (System.IO.File.Exists(newRoot + "/" + savingPath + "_W" + z.ToString() + "." + strImageExt) == true)
                                                                {
                                                                    System.IO.File.Delete(newRoot + "/" + savingPath + "_" + z.ToString() + ".png");
                                                                    System.IO.File.Move(newRoot + "/" + savingPath + "_W" + z.ToString() + "." + strImageExt, newRoot + "/" + savingPath + "_" + z.ToString() + "." + strImageExt);
                                                                }
                                                            }
                                                        }
                                                        catch (System.Exception ex)
                                                        {
                                                            string error = string.Format("{0} exception caught", ex);
                                                            Log.WriteErrorLog(" " + error + " in VC.Thread21");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        try
                                                        {
                                                            // The page just written is loaded again, the overlay
                                                            // is centred on it and the result is written under a
                                                            // _W name that then replaces the page. Centring
                                                            // subtracts half of each size: a 1000 by 800 page
                                                            // and a 400 by 100 overlay give the offset 300, 350.
                                                            using (ImageMagick.MagickImage magickImage1 = new ImageMagick.MagickImage(newRoot + "/" + savingPath + "_" + z.ToString() + "." + strImageExt))
                                                            {
                                                                string strMacImage = "talsatix.jpg";
                                                                if (magickImage1.Width < 500)
                                                                {
                                                                    strMacImage = "talsatixS.jpg";
                                                                }
                                                                using (ImageMagick.MagickImage magickImage2 = new ImageMagick.MagickImage(strMacImage))
                                                                {
                                                                    magickImage1.Composite(magickImage2, (int)((magickImage1.Width / 2) - (magickImage2.Width / 2)), (int)((magickImage1.Height / 2) - (magickImage2.Height / 2)), ImageMagick.CompositeOperator.Over);
                                                                    magickImage2.Evaluate(ImageMagick.Channels.Alpha, ImageMagick.EvaluateOperator.Divide, 4);
                                                                }
                                                                magickImage1.Write(newRoot + "/" + savingPath + "_W" + z.ToString() + "." + strImageExt, format);
                                                                if (System.IO.File.Exists(newRoot + "/" + savingPath + "_W" + z.ToString() + "." + strImageExt) == true)
                                                                {
                                                                    System.IO.File.Delete(newRoot + "/" + savingPath + "_" + z.ToString() + "." + strImageExt);
                                                                    System.IO.File.Move(newRoot + "/" + savingPath + "_W" + z.ToString() + "." + strImageExt, newRoot + "/" + savingPath + "_" + z.ToString() + "." + strImageExt);
                                                                }
                                                            }
                                                        }
                                                        catch (System.Exception ex)
                                                        {
                                                            string error = string.Format("{0} exception caught", ex);
                                                            Log.WriteErrorLog(" " + error + " in VC.Thread22");
                                                        }
                                                    }
                                                }
                                                // A page is counted once it is written, whether or
                                                // not the overlay step worked.
                                                iTotSplitCount++;
                                                iTotSplitCountG++;
                                                iFileCount++;
                                                TotExportedCountList[i] = iTotSplitCount;
                                            }
                                            catch (System.Exception ex)
                                            {
                                                string error = string.Format("{0} exception caught", ex);
                                                Log.WriteErrorLog(" " + error + " in VC.Thread23");
                                            }
                                        }
                                        else if (Constants.iPageSelectionType == 2)
                                        {
                                            // Mode 2 writes only pages in the single-page list or
                                            // in a range. The checks are the same as on the
                                            // external path, but they happen before writing
                                            // instead of after.
                                            Boolean bval = false;
                                            try
                                            {
                                                if (Constants.iListRange1.Count > 0)
                                                {
                                                    if (FindPageInSinglePageList(z) == true)
                                                    {
                                                        bval |= bvalFlag;
                                                    }
                                                }
                                                if (Constants.listRange.Count > 0)
                                                {
                                                    if (bval != true)
                                                    {
                                                        if (FindPageInRangeList(z) == true)
                                                        {
                                                            bval |= bvalFlag;
                                                        }
                                                    }
                                                }
                                            }
                                            catch (System.Exception ex)
                                            {
                                                string error = string.Format("{0} exception caught", ex);
                                                Log.WriteErrorLog(" " + error + " in VC.Thread24");
                                            }
                                            if (bval == true)
                                            {
                                                try
                                                {
                                                    if ((Constants.strExtType == "PDF") && (strProductType == "1"))
                                                    {
                                                        magickImage.Write(newRoot + "/" + savingPath + "_" + z.ToString() + ".png", ImageMagick.MagickFormat.Png);
                                                    }
                                                    else
                                                    {
                                                        magickImage.Write(newRoot + "/" + savingPath + "_" + z.ToString() + "." + strImageExt, format);
                                                    }
                                                    if (strProductType == "1")
                                                    {
                                                        if (Constants.strExtType == "PDF")
                                                        {
                                                            try
                                                            {
                                                                using (ImageMagick.MagickImage magickImage1 = new ImageMagick.MagickImage(newRoot + "/" + savingPath + "_" + z.ToString() + ".png"))
                                                                {
                                                                    string strMacImage = "talsatix.jpg";
                                                                    if (magickImage1.Width < 500)
                                                                    {
                                                                        strMacImage = "talsatixS.jpg";
                                                                    }
                                                                    using (ImageMagick.MagickImage magickImage2 = new ImageMagick.MagickImage(strMacImage))
                                                                    {
                                                                        magickImage1.Composite(magickImage2, (int)((magickImage1.Width / 2) - (magickImage2.Width / 2)), (int)((magickImage1.Height / 2) - (magickImage2.Height / 2)), ImageMagick.CompositeOperator.Over);
                                                                        magickImage2.Evaluate(ImageMagick.Channels.Alpha, ImageMagick.EvaluateOperator.Divide, 4);
                                                                    }
                                                                    magickImage1.Write(newRoot + "/" + savingPath + "_W" + z.ToString() + "." + strImageExt, format);
                                                                    if (System.IO.File.Exists(newRoot + "/" + savingPath + "_W" + z.ToString() + "." + strImageExt) == true)
                                                                    {
                                                                        System.IO.File.Delete(newRoot + "/" + savingPath + "_" + z.ToString() + ".png");
                                                                        System.IO.File.Move(newRoot + "/" + savingPath + "_W" + z.ToString() + "." + strImageExt, newRoot + "/" + savingPath + "_" + z.ToString() + "." + strImageExt);
                                                                    }
                                                                }
                                                            }
                                                            catch (System.Exception ex)
                                                            {
                                                                string error = string.Format("{0} exception caught", ex);
                                                                Log.WriteErrorLog(" " + error + " in VC.Thread25");
                                                            }
                                                        }
                                                        else
                                                        {
                                                            try
                                                            {
                                                                using (ImageMagick.MagickImage magickImage1 = new ImageMagick.MagickImage(newRoot + "/" + savingPath + "_" + z.ToString() + "." + strImageExt))
                                                                {
                                                                    string strMacImage = "talsatix.jpg";
                                                                    if (magickImage1.Width < 500)
                                                                    {
                                                                        strMacImage = "talsatixS.jpg";
                                                                    }
                                                                    using (ImageMagick.MagickImage magickImage2 = new ImageMagick.MagickImage(strMacImage))
                                                                    {
                                                                        magickImage1.Composite(magickImage2, (int)((magickImage1.Width / 2) - (magickImage2.Width / 2)), (int)((magickImage1.Height / 2) - (magickImage2.Height / 2)), ImageMagick.CompositeOperator.Over);
                                                                        magickImage2.Evaluate(ImageMagick.Channels.Alpha, ImageMagick.EvaluateOperator.Divide, 4);
                                                                    }
                                                                    magickImage1.Write(newRoot + "/" + savingPath + "_W" + z.ToString() + "." + strImageExt, format);
                                                                    if (System.IO.File.Exists(newRoot + "/" + savingPath + "_W" + z.ToString() + "." + strImageExt) == true)
                                                                    {
                                                                        System.IO.File.Delete(newRoot + "/" + savingPath + "_" + z.ToString() + "." + strImageExt);
                                                                        System.IO.File.Move(newRoot + "/" + savingPath + "_W" + z.ToString() + "." + strImageExt, newRoot + "/" + savingPath + "_" + z.ToString() + "." + strImageExt);
                                                                    }
                                                                }
                                                            }
                                                            catch (System.Exception ex)
                                                            {
                                                                string error = string.Format("{0} exception caught", ex);
                                                                Log.WriteErrorLog(" " + error + " in VC.Thread26");
                                                            }
                                                        }
                                                    }
                                                    iTotSplitCount++;
                                                    iTotSplitCountG++;
                                                    TotExportedCountList[i] = iTotSplitCount;
                                                }
                                                catch (System.Exception ex)
                                                {
                                                    string error = string.Format("{0} exception caught", ex);
                                                    Log.WriteErrorLog(" " + error + " in VC.Thread27");
                                                }
                                            }
                                            // Every page advances iFileCount, written or not,
                                            // which keeps the bar moving past skipped pages.
                                            iFileCount++;
                                        }
                                        else if (Constants.iPageSelectionType == 3)
                                        {
                                            // Mode 3 first writes every page as mode 1 does, then
                                            // merges a group each time z reaches a multiple of the
                                            // group size.
                                            try
                                            {
                                                if ((Constants.strExtType == "PDF") && (strProductType == "1"))
                                                {
                                                    magickImage.Write(newRoot + "/" + savingPath + "_" + z.ToString() + ".png", ImageMagick.MagickFormat.Png);
                                                }
                                                else
                                                {
                                                    magickImage.Write(newRoot + "/" + savingPath + "_" + z.ToString() + "." + strImageExt, format);
                                                }
                                                if (strProductType == "1")
                                                {
                                                    if (Constants.strExtType == "PDF")
                                                    {
                                                        try
                                                        {
                                                            using (ImageMagick.MagickImage magickImage1 = new ImageMagick.MagickImage(newRoot + "/" + savingPath + "_" + z.ToString() + ".png"))
                                                            {
                                                                string strMacImage = "talsatix.jpg";
                                                                if (magickImage1.Width < 500)
                                                                {
                                                                    strMacImage = "talsatixS.jpg";
                                                                }
                                                                using (ImageMagick.MagickImage magickImage2 = new ImageMagick.MagickImage(strMacImage))
                                                                {
                                                                    magickImage1.Composite(magickImage2, (int)((magickImage1.Width / 2) - (magickImage2.Width / 2)), (int)((magickImage1.Height / 2) - (magickImage2.Height / 2)), ImageMagick.CompositeOperator.Over);
                                                                    magickImage2.Evaluate(ImageMagick.Channels.Alpha, ImageMagick.EvaluateOperator.Divide, 4);
                                                                }
                                                                magickImage1.Write(newRoot + "/" + savingPath + "_W" + z.ToString() + "." + strImageExt, format);
                                                                if (System.IO.File.Exists(newRoot + "/" + savingPath + "_W" + z.ToString() + "." + strImageExt) == true)
                                                                {
                                                                    System.IO.File.Delete(newRoot + "/" + savingPath + "_" + z.ToString() + ".png");
                                                                    System.IO.File.Move(newRoot + "/" + savingPath + "_W" + z.ToString() + "." + strImageExt, newRoot + "/" + savingPath + "_" + z.ToString() + "." + strImageExt);
                                                                }
                                                            }
                                                        }
                                                        catch (System.Exception ex)
                                                        {
                                                            string error = string.Format("{0} exception caught", ex);
                                                            Log.WriteErrorLog(" " + error + " in VC.Thread28");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        try
                                                        {
                                                            using (ImageMagick.MagickImage magickImage1 = new ImageMagick.MagickImage(newRoot + "/" + savingPath + "_" + z.ToString() + "." + strImageExt))
                                                            {
                                                                string strMacImage = "talsatix.jpg";
                                                                if (magickImage1.Width < 500)
                                                                {
                                                                    strMacImage = "talsatixS.jpg";
                                                                }
                                                                using (ImageMagick.MagickImage magickImage2 = new ImageMagick.MagickImage(strMacImage))
                                                                {
                                                                    magickImage1.Composite(magickImage2, (int)((magickImage1.Width / 2) - (magickImage2.Width / 2)), (int)((magickImage1.Height / 2) - (magickImage2.Height / 2)), ImageMagick.CompositeOperator.Over);
                                                                    magickImage2.Evaluate(ImageMagick.Channels.Alpha, ImageMagick.EvaluateOperator.Divide, 4);
                                                                }
                                                                magickImage1.Write(newRoot + "/" + savingPath + "_W" + z.ToString() + "." + strImageExt, format);
                                                                if (System.IO.File.Exists(newRoot + "/" + savingPath + "_W" + z.ToString() + "." + strImageExt) == true)
                                                                {
                                                                    System.IO.File.Delete(newRoot + "/" + savingPath + "_" + z.ToString() + "." + strImageExt);
                                                                    System.IO.File.Move(newRoot + "/" + savingPath + "_W" + z.ToString() + "." + strImageExt, newRoot + "/" + savingPath + "_" + z.ToString() + "." + strImageExt);
                                                                }
                                                            }
                                                        }
                                                        catch (System.Exception ex)
                                                        {
                                                            string error = string.Format("{0} exception caught", ex);
                                                            Log.WriteErrorLog(" " + error + " in VC.Thread29");
                                                        }
                                                    }
                                                }
                                                // Parsed again for every page; a value that is not
                                                // an integer throws into the catch below, so no
                                                // group merge happens for that page.
                                                int iSplitPage = int.Parse(Constants.strSplitPage);
                                                // When a group of iSplitPage pages is complete,
                                                // every page file in the folder is merged and
                                                // deleted. The result is renamed to .mac so the next
                                                // group's scan of "*.<ext>" does not merge it again.
                                                // Pages after the last full group stay as single
                                                // files.
                                                if ((z % iSplitPage) == 0)
                                                {
                                                    try
                                                    {
                                                        // mix all images
                                                        var tFiles = System.Linq.Enumerable.OrderBy(System.IO.Directory.EnumerateFiles(newRoot, "*." + strImageExt), pageFile => int.Parse(System.IO.Path.GetFileNameWithoutExtension(pageFile).Substring(savingPath.Length + 1)));
                                                        // The files are read in the numeric order set just
                                                        // above, so page 10 follows page 9; ordering by text
                                                        // would put scan_10 before scan_9.
                                                        using (ImageMagick.MagickImageCollection outputImageCollection = new ImageMagick.MagickImageCollection())
                                                        {
                                                            foreach (string tFile in tFiles)
                                                            {
                                                                ImageMagick.MagickImage outputImage = new ImageMagick.MagickImage(tFile);
                                                                outputImage.Format = format;
                                                                outputImageCollection.Add(outputImage);
                                                                System.IO.File.Delete(tFile);
                                                                // Pages are counted as they are merged, so in mode 3
                                                                // iTotSplitCount counts pages, not output files.
                                                                iTotSplitCount++;
                                                                iTotSplitCountG++;
                                                                iFileCount++;
                                                                TotExportedCountList[i] = iTotSplitCount;
                                                            }
                                                            {
                                                                string outputPath = newRoot + "/" + savingPath + "_" + z.ToString() + "." + strImageExt;
                                                                outputImageCollection.Write(outputPath, format);
                                                                {
                                                                    string outputPath1 = newRoot + "/" + savingPath + "_" + z.ToString() + ".mac";
                                                                    System.IO.File.Move(outputPath, outputPath1);
                                                                }
                                                            }
                                                        }
                                                    }
                                                    catch (System.Exception ex)
                                                    {
                                                        string error = string.Format("{0} exception caught", ex);
                                                        Log.WriteErrorLog(" " + error + " in VC.Thread30");
                                                    }
                                                }
                                            }
                                            catch (System.Exception ex)
                                            {
                                                string error = string.Format("{0} exception caught", ex);
                                                Log.WriteErrorLog(" " + error + " in VC.Thread31");
                                            }
                                        }
                                        // Progress is reported after every page, whatever the
                                        // mode.
                                        this.BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });
                                        this.BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExtractionCount();
                                        });
                                        z++;
                                    }
                                    catch (System.Exception ex)
                                    {
                                        string error = string.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + error + " in VC.Thread32");
                                    }
                                }
                                // After all pages, mode 2 with TIFF output and output selection 2
                                // merges the kept pages, in page order, into one file named after
                                // the source and deletes the single pages.
                                if (Constants.iPageSelectionType == 2)
                                {
                                    try
                                    {
                                        if ((Constants.strExtType == "TIFF") && (Constants.iOutputSelectionType == 2))
                                        {
                                            // Ordering by the number after the underscore keeps
                                            // the merged pages in page order, as in group mode.
                                            var tFiles1 = System.Linq.Enumerable.OrderBy(System.IO.Directory.EnumerateFiles(newRoot, "*.tiff"), pageFile => int.Parse(System.IO.Path.GetFileNameWithoutExtension(pageFile).Substring(savingPath.Length + 1)));

                                            using (ImageMagick.MagickImageCollection outputImageCollection1 = new ImageMagick.MagickImageCollection())
                                            {
                                                foreach (string tFile1 in tFiles1)
                                                {
                                                    ImageMagick.MagickImage outputImage = new ImageMagick.MagickImage(tFile1);
                                                    outputImage.Format = format;
                                                    outputImageCollection1.Add(outputImage);
                                                    System.IO.File.Delete(tFile1);
                                                }
                                                {
                                                    string outputPath1 = newRoot + "/" + savingPath + "." + strImageExt;
                                                    outputImageCollection1.Write(outputPath1, format);
                                                }
                                            }
                                        }

                                    }
                                    catch (System.Exception ex)
                                    {
                                        string error = string.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + error + " in VC.Thread3302");
                                    }
                                }
                                if (Constants.iPageSelectionType == 3)
                                {
                                    try
                                    {
                                        // The .mac placeholders from group mode are renamed back
                                        // to the output type's extension at the end of each file.
                                        var tFiles1 = System.IO.Directory.EnumerateFiles(newRoot, "*.mac");
                                        foreach (string tFile1 in tFiles1)
                                        {
                                            string tFile2 = System.IO.Path.ChangeExtension(tFile1, strImageExt);
                                            System.IO.File.Move(tFile1, tFile2);
                                            System.IO.File.Delete(tFile1);
                                        }
                                    }
                                    catch(System.Exception ex)
                                    {
                                        string error = string.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + error + " in VC.Thread3301");
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        string error = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + error + " in VC.Thread33");
                    }
                    // One log block is written per file, from whatever counts were reached, even
                    // when processing failed.
                    Log.WriteLog("File: " + inputListFin[i]);
                    Log.WriteLog("Total Page Count: " + TotCountList[i].ToString());
                    Log.WriteLog("Split Count: " + TotExportedCountList[i].ToString());
                    Log.WriteLog("\n");
                    // The status becomes Aborted when a stop was requested by this point, and
                    // Complete otherwise, even if errors were logged along the way.
                    if(bStopFlag)
                    {
                        ExportedStatusList[i] = "Aborted";
                    }
                    else
                    {
                        ExportedStatusList[i] = "Complete";
                    }
                    this.BeginInvokeOnMainThread(() =>
                    {
                        UpdateExportStatus();
                    });
                    iFileCount++;
                    i++;
                    
                }
                // The final UI steps are queued in this order, so the footer ends blank and the
                // indicator stopped.
                iTotExportedCount = 0;
                this.BeginInvokeOnMainThread(() =>
                {
                    ShowProgressBar();
                });
                this.BeginInvokeOnMainThread(() =>
                {
                    UpdateExportText();
                });
                this.BeginInvokeOnMainThread(() =>
                {
                    HideProgressBar();
                });
                this.BeginInvokeOnMainThread(() =>
                {
                    ResetFooterStatus();
                });
                Log.WriteLog("Destination Path :" + strDestPath);
                Log.WriteLog("\n");
                Log.WriteLog("----------------------------------------------");
                this.BeginInvokeOnMainThread(() =>
                {
                    UpdateExportStatus();
                });
                // Cleared before OnExportComplete is queued, so the flag already reads false when
                // the completion alert appears.
                Constants.bScanThread = false;
                this.BeginInvokeOnMainThread(() =>
                {
                    OnExportComplete();
                });
            }
            catch (System.Exception ex)
            {
                // A failure outside the per-file handling ends the export; this path still clears
                // bScanThread and shows the close button again through
                // OnExportCompleteInCaseOfError.
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.Thread34");
                this.BeginInvokeOnMainThread(() =>
                {
                    HideProgressBar();
                });
                this.BeginInvokeOnMainThread(() =>
                {
                    ResetFooterStatus();
                });
                Constants.bScanThread = false;
                this.BeginInvokeOnMainThread(() =>
                {
                    OnExportCompleteInCaseOfError();
                });
            }
        }

        /// <summary>
        /// Shows 0 of the number of selected files and empties the bar.
        /// </summary>
        public void ResetExtractionCount()
        {
            try
            {
                ProgressStatusText.StringValue = "0 / " + inputListFin.Count.ToString();
                ProgressBar.DoubleValue = 0;
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.REC01");
            }
        }

        /// <summary>
        /// Shows files started over files selected, such as 2 / 5. The bar moves only once the
        /// current file's page count is known, read at index iFileCountForDispaly minus one.
        /// </summary>
        public void UpdateExtractionCount()
        {
            try
            {
                ProgressStatusText.StringValue = iFileCountForDispaly.ToString() + " / " + inputListFin.Count.ToString();
                if (TotCountList[iFileCountForDispaly - 1] > 0)
                {
                    UpdateProgressBar();
                }
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.UEC01");
            }
        }

        /// <summary>
        /// The bar value is ProgressValue times iFileCount: 8 pages into a 20-page file gives 5
        /// times 8, which is 40. Both are reset for each file, so the bar shows the current file,
        /// not the whole run.
        /// </summary>
        public void UpdateProgressBar()
        {
            try
            {
                ProgressBar.DoubleValue = ProgressValue * iFileCount;
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in UPB.01");
            }
        }

        /// <summary>
        /// Runs on the main thread after a finished export. It shows the close button again,
        /// disables Stop and reports completion. Ok, which returns 1000, also opens the saving log
        /// in its default app; the destination folder is opened in either case. In trial mode a
        /// watermark notice appears before either is opened.
        /// </summary>
        public void OnExportComplete()
        {
            try
            {
                ShowXButton();
                try
                {
                    Tab22StopButton.Enabled = false;
                }                
                catch (System.Exception ex)
                {
                    string error = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + error + " in VC.OEC0101");
                }

                NSAlert alert = new NSAlert
                {
                    AlertStyle = NSAlertStyle.Informational,
                    InformativeText = "Tiff file processing is completed successfully. Please check destination folder " + Constants.savingDestPath,
                    Icon = NSImage.ImageNamed(NSImageName.InfoTemplate),
                    MessageText = "Report Complete",
                };
                alert.AddButton("Ok");
                alert.AddButton("Cancel");
                var result = alert.RunModal();
                if (strProductType == "1")
                {
                    var alert1 = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = "Splitted images will contain watermark text in trial version, Purchase licensed version for converting all data without watermark.",
                        Icon = NSImage.ImageNamed(NSImageName.InfoTemplate),
                        MessageText = "Trial version",
                    };
                    alert1.RunModal();
                }

                if (result == 1000)
                {
                    string savingLogFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    savingLogFilePath = savingLogFilePath + "/TalsaTix/" + Constants.PRODUCTNAMEDIR + "/SavingLog.txt";
                    try
                    {
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(savingLogFilePath) { UseShellExecute = true });
                    }
                    catch (System.Exception ex)
                    {
                        string error = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + error + " in OEC01");
                    }
                }
                try
                {
                    // open destination   
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(strDestPath) { UseShellExecute = true });
                }
                catch (System.Exception ex)
                {
                    string error = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + error + " in OEC02");
                }
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in OEC03");
            }
        }

        /// <summary>
        /// The error counterpart of OnExportComplete: the same close-button, log and destination
        /// steps, with an Aborted message.
        /// </summary>
        public void OnExportCompleteInCaseOfError()
        {
            try
            {
                ShowXButton();
                NSAlert alert = new NSAlert
                {
                    AlertStyle = NSAlertStyle.Informational,
                    InformativeText = "Tiff file processing is not complete due to some error. Please check destination folder " + Constants.savingDestPath,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = "Aborted",
                };
                alert.AddButton("Ok");
                alert.AddButton("Cancel");
                var result = alert.RunModal();
                if (strProductType == "1")
                {
                    var alert1 = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = "Splitted images will contain watermark text in trial version, Purchase licensed version for converting all data without watermark.",
                        Icon = NSImage.ImageNamed(NSImageName.InfoTemplate),
                        MessageText = "Trial version",
                    };
                    alert1.RunModal();
                }

                if (result == 1000)
                {
                    string savingLogFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    savingLogFilePath = savingLogFilePath + "/TalsaTix/" + Constants.PRODUCTNAMEDIR + "/SavingLog.txt";
                    try
                    {
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(savingLogFilePath) { UseShellExecute = true });
                    }
                    catch (System.Exception ex)
                    {
                        string error = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + error + " in OECICOE01");
                    }
                }
                try
                {
                    // open destination   
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(strDestPath) { UseShellExecute = true });
                }
                catch (System.Exception ex)
                {
                    string error = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + error + " in OECICOE02");
                }
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in OECICOE03");
            }
        }

        /// <summary>
        /// Hides the window's close button while an export runs; ShowXButton shows it again.
        /// </summary>
        public void HideXButton()
        {
            View.Window.StandardWindowButton(NSWindowButton.CloseButton).Hidden = true;
        }

        public void ShowXButton()
        {
            View.Window.StandardWindowButton(NSWindowButton.CloseButton).Hidden = false;
        }
        /// <summary>
        /// Enables Stop. The export worker queues this at the start of a run; ViewDidLoad and
        /// OnExportComplete disable the button.
        /// </summary>
        public void ShowStopButton()
        {
            try
            {
                Tab22StopButton.Enabled = true;
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.SSB01");
            }
        }

        /// <summary>
        /// Each Outlet property is filled by the runtime from the interface file when the view
        /// loads, so it is null before then and after ReleaseDesignerOutlets.
        /// </summary>
        [Outlet]
        AppKit.NSTableColumn Col1 { get; set; }

        [Outlet]
        AppKit.NSTableColumn Col2 { get; set; }

        [Outlet]
        AppKit.NSTableColumn Col3 { get; set; }

        [Outlet]
        AppKit.NSTableColumn Col4 { get; set; }

        [Outlet]
        AppKit.NSTableColumn Col5 { get; set; }

        [Outlet]
        AppKit.NSTableColumn Col6 { get; set; }

        [Outlet]
        AppKit.NSTableColumn Col7 { get; set; }

        [Outlet]
        AppKit.NSTableColumn Col8 { get; set; }

        [Outlet]
        AppKit.NSTabView DownPaneTab { get; set; }

        [Outlet]
        AppKit.NSTextField FooterLabelText { get; set; }

        [Outlet]
        AppKit.NSView LeftPane { get; set; }

        [Outlet]
        AppKit.NSScrollView LeftPaneTree { get; set; }

        [Outlet]
        AppKit.NSScrollView MailBodyLabel { get; set; }

        [Outlet]
        AppKit.NSTextView MailBodyTextView { get; set; }

        [Outlet]
        AppKit.NSBox MainBox { get; set; }

        [Outlet]
        AppKit.NSProgressIndicator MainProgressBar { get; set; }

        [Outlet]
        AppKit.NSProgressIndicator ProgressBar { get; set; }

        [Outlet]
        AppKit.NSTextField ProgressStatusText { get; set; }

        [Outlet]
        AppKit.NSView RightPane { get; set; }

        [Outlet]
        AppKit.NSTableView RPaneTable { get; set; }

        [Outlet]
        AppKit.NSSplitView SplitView { get; set; }

        [Outlet]
        AppKit.NSTextField StatusText { get; set; }

        [Outlet]
        AppKit.NSTabViewItem Tab1 { get; set; }

        [Outlet]
        AppKit.NSTabViewItem Tab11 { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1Att { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1Bcc { get; set; }

        [Outlet]
        AppKit.NSBox Tab1Body { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1BodyLabel { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1Cc { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1Date { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1From { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1Sub { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1To { get; set; }

        [Outlet]
        AppKit.NSTabViewItem Tab2 { get; set; }

        [Outlet]
        AppKit.NSTabViewItem Tab22 { get; set; }

        [Outlet]
        AppKit.NSButton Tab22StopButton { get; set; }

        [Outlet]
        AppKit.NSTableView Tab22Table { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab22TableColumn1 { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab22TableColumn2 { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab22TableColumn3 { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab22TableColumn4 { get; set; }

        [Outlet]
        AppKit.NSTabViewItem Tab3 { get; set; }

        [Outlet]
        AppKit.NSTabViewItem Tab4 { get; set; }

        [Outlet]
        AppKit.NSTabView TabView { get; set; }

        [Outlet]
        AppKit.NSTableColumn TreeColumn1 { get; set; }

        [Outlet]
        AppKit.NSOutlineView TreeOutlineView { get; set; }

        [Outlet]
        AppKit.NSProgressIndicator WaitCursor { get; set; }

        /// <summary>
        /// Opens SavingLog.txt from the work folder with the app the system assigns to it; a
        /// missing file is only logged.
        /// </summary>
        [Action ("ShowReportClick:")]
        void ShowReportClick(Foundation.NSObject sender)
        {
            try
            {
                // open destination
                string savingLogFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                savingLogFilePath = savingLogFilePath + "/TalsaTix/" + Constants.PRODUCTNAMEDIR + "/SavingLog.txt";
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(savingLogFilePath) { UseShellExecute = true });
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.SRC01");
            }
        }

        /// <summary>
        /// Asks for confirmation and, on Ok (1000), sets bStopFlag. The worker notices the flag at
        /// its next file or page check, so the stop is not immediate.
        /// </summary>
        [Action ("Tab22StopClick:")]
        void Tab22StopClick(Foundation.NSObject sender)
        {
            try
            {
                var alert = new NSAlert
                {
                    AlertStyle = NSAlertStyle.Informational,
                    InformativeText = "Are you sure, you want to stop ?",
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = "Abort",
                };
                alert.AddButton("Ok");
                alert.AddButton("Cancel");
                var result = alert.RunModal();

                if (result == 1000)
                {
                    bStopFlag = true;
                }
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.T22SC01");
            }
        }

        /// <summary>
        /// Fills the right-hand table for the clicked tree row. Otherwise it shows the file tab,
        /// empties the table, records the row and starts DisplayFileInTable or
        /// DisplayFolderFileInTable on a new worker with the node's FullName.
        /// </summary>
        [Action ("TreeOutlineViewClick:")]
        void TreeOutlineViewClick(Foundation.NSObject sender)
        {
            try
            {
                var tempSelectedRow = TreeOutlineView.ClickedRow;
                // ClickedRow is -1 for a click on empty space and 0 for the root row; both clear
                // the table and drop the results of any running worker.
                if (tempSelectedRow <= 0)
                {
                    bkTableThreadObj = null;
                    FooterLabelText.StringValue = "Files: 0";
                    tableDataSourceObj.TableList.Clear();
                    RPaneTable.ReloadData();
                    return;
                }
                try
                {
                    NSTabViewItem NSTabItem;
                    NSTabItem = TabView.Item(0);
                    TabView.Select(NSTabItem);
                }
                catch (System.Exception ex)
                {
                    string error = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + error + " in VC.TOVC01");
                }
                curSelectedRow = (int)tempSelectedRow;
                FooterLabelText.StringValue = "Loading...";
                tableDataSourceObj.TableList.Clear();
                RPaneTable.ReloadData();
                Node Node = (Node)TreeOutlineView.ItemAtRow(tempSelectedRow);
                curSelectedRowName = Node.FullName;
                // itemFlag 2 is treated as a file and 1 as a folder. Any other value starts no
                // worker and leaves the footer showing Loading....
                if (Node.itemFlag == 2)
                {
                    System.ComponentModel.BackgroundWorker bkThreadObj = new System.ComponentModel.BackgroundWorker();
                    bkThreadObj.DoWork += new System.ComponentModel.DoWorkEventHandler(this.DisplayFileInTable);
                    // Stored before RunWorkerAsync, so the new worker's first sender check already
                    // matches it.
                    bkTableThreadObj = bkThreadObj;
                    bkThreadObj.RunWorkerAsync(Node.FullName);
                }
                else if (Node.itemFlag == 1)
                {
                    // load folder files
                    System.ComponentModel.BackgroundWorker bkThreadObj = new System.ComponentModel.BackgroundWorker();
                    bkThreadObj.DoWork += new System.ComponentModel.DoWorkEventHandler(this.DisplayFolderFileInTable);
                    bkTableThreadObj = bkThreadObj;
                    bkThreadObj.RunWorkerAsync(Node.FullName);
                }
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.TOVC01");
            }
        }

        /// <summary>
        /// Disposes each outlet and sets it to null; the null checks make a second call do nothing.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (Col1 != null) {
                Col1.Dispose ();
                Col1 = null;
            }

            if (Col2 != null) {
                Col2.Dispose ();
                Col2 = null;
            }

            if (Col3 != null) {
                Col3.Dispose ();
                Col3 = null;
            }

            if (Col4 != null) {
                Col4.Dispose ();
                Col4 = null;
            }

            if (Col5 != null) {
                Col5.Dispose ();
                Col5 = null;
            }

            if (Col6 != null) {
                Col6.Dispose ();
                Col6 = null;
            }

            if (Col7 != null) {
                Col7.Dispose ();
                Col7 = null;
            }

            if (Col8 != null) {
                Col8.Dispose ();
                Col8 = null;
            }

            if (DownPaneTab != null) {
                DownPaneTab.Dispose ();
                DownPaneTab = null;
            }

            if (FooterLabelText != null) {
                FooterLabelText.Dispose ();
                FooterLabelText = null;
            }

            if (LeftPane != null) {
                LeftPane.Dispose ();
                LeftPane = null;
            }

            if (LeftPaneTree != null) {
                LeftPaneTree.Dispose ();
                LeftPaneTree = null;
            }

            if (MailBodyLabel != null) {
                MailBodyLabel.Dispose ();
                MailBodyLabel = null;
            }

            if (MailBodyTextView != null) {
                MailBodyTextView.Dispose ();
                MailBodyTextView = null;
            }

            if (MainBox != null) {
                MainBox.Dispose ();
                MainBox = null;
            }

            if (MainProgressBar != null) {
                MainProgressBar.Dispose ();
                MainProgressBar = null;
            }

            if (ProgressBar != null) {
                ProgressBar.Dispose ();
                ProgressBar = null;
            }

            if (ProgressStatusText != null) {
                ProgressStatusText.Dispose ();
                ProgressStatusText = null;
            }

            if (RightPane != null) {
                RightPane.Dispose ();
                RightPane = null;
            }

            if (RPaneTable != null) {
                RPaneTable.Dispose ();
                RPaneTable = null;
            }

            if (SplitView != null) {
                SplitView.Dispose ();
                SplitView = null;
            }

            if (StatusText != null) {
                StatusText.Dispose ();
                StatusText = null;
            }

            if (Tab1 != null) {
                Tab1.Dispose ();
                Tab1 = null;
            }

            if (Tab11 != null) {
                Tab11.Dispose ();
                Tab11 = null;
            }

            if (Tab1Att != null) {
                Tab1Att.Dispose ();
                Tab1Att = null;
            }

            if (Tab1Bcc != null) {
                Tab1Bcc.Dispose ();
                Tab1Bcc = null;
            }

            if (Tab1Body != null) {
                Tab1Body.Dispose ();
                Tab1Body = null;
            }

            if (Tab1BodyLabel != null) {
                Tab1BodyLabel.Dispose ();
                Tab1BodyLabel = null;
            }

            if (Tab1Cc != null) {
                Tab1Cc.Dispose ();
                Tab1Cc = null;
            }

            if (Tab1Date != null) {
                Tab1Date.Dispose ();
                Tab1Date = null;
            }

            if (Tab1From != null) {
                Tab1From.Dispose ();
                Tab1From = null;
            }

            if (Tab1Sub != null) {
                Tab1Sub.Dispose ();
                Tab1Sub = null;
            }

            if (Tab1To != null) {
                Tab1To.Dispose ();
                Tab1To = null;
            }

            if (Tab2 != null) {
                Tab2.Dispose ();
                Tab2 = null;
            }

            if (Tab22 != null) {
                Tab22.Dispose ();
                Tab22 = null;
            }

            if (Tab22StopButton != null) {
                Tab22StopButton.Dispose ();
                Tab22StopButton = null;
            }

            if (this.Tab22Table != null) {
                this.Tab22Table.Dispose ();
                this.Tab22Table = null;
            }

            if (Tab22TableColumn1 != null) {
                Tab22TableColumn1.Dispose ();
                Tab22TableColumn1 = null;
            }

            if (Tab22TableColumn2 != null) {
                Tab22TableColumn2.Dispose ();
                Tab22TableColumn2 = null;
            }

            if (Tab22TableColumn3 != null) {
                Tab22TableColumn3.Dispose ();
                Tab22TableColumn3 = null;
            }

            if (Tab22TableColumn4 != null) {
                Tab22TableColumn4.Dispose ();
                Tab22TableColumn4 = null;
            }

            if (Tab3 != null) {
                Tab3.Dispose ();
                Tab3 = null;
            }

            if (Tab4 != null) {
                Tab4.Dispose ();
                Tab4 = null;
            }

            if (TabView != null) {
                TabView.Dispose ();
                TabView = null;
            }

            if (TreeColumn1 != null) {
                TreeColumn1.Dispose ();
                TreeColumn1 = null;
            }

            if (TreeOutlineView != null) {
                TreeOutlineView.Dispose ();
                TreeOutlineView = null;
            }

            if (WaitCursor != null) {
                WaitCursor.Dispose ();
                WaitCursor = null;
            }
        }
    }
}
