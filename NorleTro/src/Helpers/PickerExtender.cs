using Xamarin.Forms;

namespace NorleTro.Helpers
{
    /// <summary>
    /// Picker the address pages use; it adds nothing to Picker.
    /// </summary>
    public class PickerExtender : Picker
    {
    }
}
