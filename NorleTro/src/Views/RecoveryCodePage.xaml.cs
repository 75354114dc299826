/*
 * Gathers a code typed across six entry boxes. Filling any of boxes one to five moves focus to the
 * next box, and each non-empty input rejoins all six texts into CodeVerification.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorleTro.Models;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RecoveryCodePage : ContentPage
	{
        public RecoveryCodePage()
        {
            InitializeComponent();
            // Gives an empty title to the back button shown on pages pushed from this one.
            NavigationPage.SetBackButtonTitle(this, "");
        }

        public void UnionCode()
        {
            // String concatenation treats a null Text as empty, so "1","2" and four empty boxes
            // give "12".
            CodeVerification.Text = Num1.Text + Num2.Text + Num3.Text + Num4.Text + Num5.Text + Num6.Text;
        }

        private void Num6_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The last box has no next box to focus. Unlike boxes one to five, it also recombines
            // when cleared.
            UnionCode();

        }

        private void Num5_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Clearing a box skips both the focus move and the recombination, so CodeVerification
            // keeps the deleted digit until another box changes.
            if (Num5.Text.Length > 0)
            {
                Num6.Focus();
                UnionCode();
            }
        }

        private void Num4_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Num4.Text.Length > 0)
            {
                Num5.Focus();
                UnionCode();
            }
        }

        private void Num3_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Num3.Text.Length > 0)
            {
                Num4.Focus();
                UnionCode();
            }
        }

        private void Num2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Num2.Text.Length > 0)
            {
                Num3.Focus();
                UnionCode();
            }
        }

        private void Num1_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Num1.Text.Length > 0)
            {
                Num2.Focus();
                UnionCode();
            }
        }
    }
}
