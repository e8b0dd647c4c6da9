// Stand-in for Xamarin.Mac's CoreGraphics namespace (macOS is not on this machine): the two geometry
// types TiffSplitter uses.
namespace CoreGraphics
{
    public struct CGSize
    {
        public CGSize(double width, double height) { Width = width; Height = height; }
        public double Width;
        public double Height;
    }

    public struct CGRect
    {
        public CGRect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
        public double X;
        public double Y;
        public double Width;
        public double Height;
        public CGSize Size { get { return new CGSize(Width, Height); } }
    }
}
