/*
 * Frame-based popup whose code-behind loads its XAML layout and declares an empty tap handler.
 */
using System;
using Xamarin.Forms;
namespace NorleTro.Views.PopUp
{
    public partial class PopUp_DosBotones : Frame
    {

        public PopUp_DosBotones()
        {
            InitializeComponent();

        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

        }


    }
}
