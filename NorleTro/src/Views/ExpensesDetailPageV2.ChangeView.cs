/*
 * Switches the ContentCodes container to the QR view by emptying it, resizing it, setting the
 * barcode render size on ContentQr's image view, and putting ContentQr back in.
 */
using NorleTro.Controls;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace NorleTro.Views
{
    public partial class ExpensesDetailPageV2 : ContentPage
    {
        public async Task ChangeView()
        {
            try
            {
                ContentCodes.Content = null;
                ContentCodes.HeightRequest = 200;
                ContentCodes.WidthRequest = 600;

                // If ContentQr holds anything but a ZXingBarcodeImageView, this cast throws and
                // the empty catch leaves ContentCodes with no content.
                ZXingBarcodeImageView qrGenerator = (ZXingBarcodeImageView)ContentQr.Content;
                qrGenerator.BarcodeOptions.Height = 325;
                qrGenerator.BarcodeOptions.Width = 600;

                ContentCodes.Content = ContentQr;
            }
            catch (Exception)
            {

            }

        }
    }
}
