using System;

namespace TiffSplitter
{
    /// <summary>
    /// Product names and the split options shared by the main window and the Split Option dialog.
    /// The start values are the dialog's first opening: TIFF, all pages, single-page output.
    /// </summary>
    public static class Constants
    {
        public const string PRODUCTNAMEDIR = "TiffSplitter";
        public const string CONFIGFILE = "TiffSplitter.cfg";
        public const string STANDARD_PRODUCTNAME = "TiffSplitter";
        public const string PRODUCTNAMEDEMO = "TiffSplitter (Trial Version)";
        public const string ENC_DEC_KEY = "TiffSplitter.Config.Key";

        public static string savingDestPath = "";
        public static string strExtType = "TIFF";
        public static int iPageSelectionType = 1;
        public static int iOutputSelectionType = 1;
        public static string strSplitPage = "";
        public static string strPageRange = "";
        public static System.Collections.Generic.List<string> listRange = new System.Collections.Generic.List<string>();
        public static System.Collections.Generic.List<int> iListRange1 = new System.Collections.Generic.List<int>();
        public static int iContinueFlag = 0;
        public static bool bScanThread = false;
        public static int iAppInstance = 0;

        // Enabled states of the dialog's controls, restored by InitCtrStatus.
        public static bool bPSRadio3 = true;
        public static bool bPageRange = false;
        public static bool bPageRangeHelp = false;
        public static bool bSplitPage = false;
        public static bool bOutputRadio1 = true;
        public static bool bOutputRadio2 = false;
    }
}
