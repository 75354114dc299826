// Stand-in for Xamarin.Forms.PancakeView: a ContentView (the app uses none of its drawing
// settings).
namespace Xamarin.Forms.PancakeView
{
    public class PancakeView : ContentView
    {
    }
}
