// Stand-in for ImageCircle's CircleImage: an Image; the phone's renderer would clip it to a circle.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
    }
}
