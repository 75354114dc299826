/*
 * Keeps two sliders and a points entry in step on a mixed payment screen. A slider position or a
 * typed amount is turned into a points value and passed to the view model's CalculoConPuntos. The
 * number it returns is then written to both SliderBase and SliderMovil.
 */
using System;
using Xamarin.Forms;
using NorleTro.ViewModels;

namespace NorleTro.Views
{
	public partial class MixedPayment : ContentPage
	{
        
        public MixedPayment()
		{
			InitializeComponent();
		}
        void Slider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            Slider point = sender as Slider;
            SliderBase.Value = point.Value;

            // Scales the position across the allowed points range, with each step rounded to the
            // configured points decimals. For example, max 1000, min 200 and position 0.5 give 800
            // × 0.5 = 400, then 400 + 200 = 600.
            var calculo = ((MixedPaymentViewModel)BindingContext).ValorMaximoPagoPuntos - ((MixedPaymentViewModel)BindingContext).ValorMinimoPagoPuntos;
            calculo = Math.Round(calculo * point.Value, App.CurrentConfigPayment.DecimalesPuntos);
            calculo = Math.Round(calculo + ((MixedPaymentViewModel)BindingContext).ValorMinimoPagoPuntos, App.CurrentConfigPayment.DecimalesPuntos);

            var num = ((MixedPaymentViewModel)BindingContext).CalculoConPuntos(calculo, 0);

            SliderBase.Value = num;
            SliderMovil.Value = num;
            Console.WriteLine(SliderMovil.Value);
        }
        void SliderBase_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            Slider point = sender as Slider;
            SliderMovil.Value = point.Value;
        }
        void BorderlessEntry_Unfocused(object sender, FocusEventArgs e)
        {
            Renderers.BorderlessEntry point = sender as Renderers.BorderlessEntry;
            // Typed points are capped at the account balance. Empty or non-numeric text is
            // ignored.
            if (!double.TryParse(point.Text, out double valor))
                return;
            if (valor > App.CurrentAccount.SaldoPuntos)
                point.Text = App.CurrentAccount.SaldoPuntos.ToString();
            // Parses the text again so that a value capped above is the one used.
            var num = ((ViewModels.MixedPaymentViewModel)BindingContext).CalculoConPuntos(double.Parse(point.Text), 0);

            SliderBase.Value = num;
            SliderMovil.Value = num;
        }
    }
}
