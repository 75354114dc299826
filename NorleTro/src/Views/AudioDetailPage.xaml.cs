/*
 * Code-behind for a XAML content page, whose constructor builds the controls declared in its
 * markup.
 */
using System;
using Xamarin.Forms;

namespace NorleTro.Views
{
    using NorleTro.Controls;
    using static NorleTro.Constants;
    using static NorleTro.Helpers.Settings;

    public partial class AudioDetailPage : ContentPage
    {
        public AudioDetailPage()
        {
            // Loads the page's XAML, so named elements stay null until this call runs.
            InitializeComponent();


        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
           
        }
    }
}
