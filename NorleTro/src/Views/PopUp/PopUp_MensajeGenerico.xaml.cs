/*
 * Frame-based popup whose code-behind loads its XAML layout and declares an empty tap handler.
 */
using System;
using Xamarin.Forms;
namespace NorleTro.Views.PopUp
{
    public partial class PopUp_MensajeGenerico : Frame
    {

        public PopUp_MensajeGenerico()
        {
            InitializeComponent();

        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

        }




    }
}
