/*
 * Backs the details table with a list of rows of eight strings: the data source reports the list's
 * length and the delegate builds one text field per cell from the row at that index. Column
 * identifiers Col1 to Col8 pick the field, and any other identifier gives a blank field. Failures
 * while building a cell go to the error log and the cell comes back blank.
 */
using System;

using AppKit;
using Foundation;

namespace TiffSplitter
{
    /// <summary>
    /// One row of the details table: a file's number, name, page count, size, dates and path.
    /// </summary>
    public class Table
    {
        public string No;
        public string Name;
        public string Pages;
        public string Size;
        public string Created;
        public string Accessed;
        public string Modified;
        public string FullName;

        public Table(string no, string name, string pages, string size, string created, string accessed, string modified, string fullName)
        {
            this.No = no;
            this.Name = name;
            this.Pages = pages;
            this.Size = size;
            this.Created = created;
            this.Accessed = accessed;
            this.Modified = modified;
            this.FullName = fullName;
        }
    }

    public class TableDataSource : NSTableViewDataSource
    {
        /// <summary>
        /// Build the delegate from this same instance, since the delegate reads its rows here;
        /// otherwise the row count and the cell contents would come from different lists.
        /// </summary>
        public System.Collections.Generic.List<Table> TableList = new System.Collections.Generic.List<Table>();

        public override nint GetRowCount(NSTableView tableView)
        {
            return TableList.Count;
        }
    }

    /// <summary>
    /// Shows each Table field in its column, Col1 to Col8.
    /// </summary>
    public class TableDelegate : NSTableViewDelegate
    {
        TableDataSource dataSource;

        public TableDelegate(TableDataSource dataSource)
        {
            this.dataSource = dataSource;
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            NSTextField view = new NSTextField();
            try
            {
                // The native row index is narrowed to int; row 8 of an 8-row list is past the end
                // and throws ArgumentOutOfRangeException, caught below.
                Table table = dataSource.TableList[(int)row];
                switch (tableColumn.Identifier)
                {
                    case "Col1": view.StringValue = table.No; break;
                    case "Col2": view.StringValue = table.Name; break;
                    case "Col3": view.StringValue = table.Pages; break;
                    case "Col4": view.StringValue = table.Size; break;
                    case "Col5": view.StringValue = table.Created; break;
                    case "Col6": view.StringValue = table.Accessed; break;
                    case "Col7": view.StringValue = table.Modified; break;
                    case "Col8": view.StringValue = table.FullName; break;
                }
            }
            catch (System.Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                // WriteErrorLog puts the current time before this text, and the TD.GVFI01 tag
                // tells this call site apart in ErrorLog.txt.
                Log.WriteErrorLog(" " + error + " in TD.GVFI01");
            }
            return view;
        }
    }
}
