/*
 * Keeps the export table's rows in a list that the data source counts and the delegate indexes by
 * row; code that fills Tab22TableList reloads the table to show them. Each cell gets a new text
 * field filled from the column identifier, and any failure is logged rather than thrown.
 */
using System;

using AppKit;
using Foundation;

namespace TiffSplitter
{
    /// <summary>
    /// One row of the export table: a file's name, page count, split count and status.
    /// </summary>
    public class Tab22Table
    {
        public string Name;
        public string Pages;
        public string SplitCount;
        public string Status;

        public Tab22Table(string name, string pages, string splitCount, string status)
        {
            this.Name = name;
            this.Pages = pages;
            this.SplitCount = splitCount;
            this.Status = status;
        }
    }

    public class Tab22TableDataSource : NSTableViewDataSource
    {
        /// <summary>
        /// The delegate is given this same data source object, so a row's count and contents come
        /// from one list.
        /// </summary>
        public System.Collections.Generic.List<Tab22Table> Tab22TableList = new System.Collections.Generic.List<Tab22Table>();

        public override nint GetRowCount(NSTableView tableView)
        {
            return Tab22TableList.Count;
        }
    }

    /// <summary>
    /// Shows each Tab22Table field in its column, Tab22TableColumn1 to Tab22TableColumn4.
    /// </summary>
    public class Tab22TableDelegate : NSTableViewDelegate
    {
        Tab22TableDataSource dataSource;

        public Tab22TableDelegate(Tab22TableDataSource dataSource)
        {
            this.dataSource = dataSource;
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            NSTextField view = new NSTextField();
            try
            {
                // A row at or past the list's end, such as row 3 of a 3-row list, throws here; the
                // catch logs it and the cell stays empty.
                Tab22Table table = dataSource.Tab22TableList[(int)row];
                switch (tableColumn.Identifier)
                {
                    case "Tab22TableColumn1": view.StringValue = table.Name; break;
                    case "Tab22TableColumn2": view.StringValue = table.Pages; break;
                    case "Tab22TableColumn3": view.StringValue = table.SplitCount; break;
                    case "Tab22TableColumn4": view.StringValue = table.Status; break;
                }
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in T22TD.GVFI01");
            }
            // A view is returned even for an unknown column or a failed row, left blank.
            return view;
        }
    }
}
