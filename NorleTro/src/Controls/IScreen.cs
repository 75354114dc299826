/*
 * Contract for capturing the current screen and returning it as a byte array.
 */
namespace NorleTro.Controls
{
    public interface IScreen
    {
        byte[] CaptureScreen();
    }
}
