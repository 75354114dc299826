using Xamarin.Forms;

namespace NorleTro.Views
{
    /// <summary>
    /// What the code-built page (MissionsPage.Layout) and its mission card (MissionsPage.MissionCard) use
    /// besides themselves: the mission list and the status counter row.
    /// </summary>
    public partial class MissionsPage
    {
        private ListView ListViewEstado;

        private sealed partial class dx
        {
            internal MissionsPage root;

            /// <summary>
            /// The card's parents whose resources come before the application's: the page.
            /// </summary>
            private object[] parentValues => new object[] { root };
        }

        /// <summary>
        /// One status counter (count, state, a bar in the selection colour); tapping it filters
        /// the missions by that state.
        /// </summary>
        private sealed class dw
        {
            internal MissionsPage root;

            internal object LoadDataTemplate()
            {
                var count = new Label
                {
                    FontSize = 17,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = (Style)Application.Current.Resources["LabelBold"]
                };
                count.SetBinding(Label.TextProperty, "Cantidad");

                var state = new Label
                {
                    FontSize = 14,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = (Style)Application.Current.Resources["SmallBoldTextoGris"]
                };
                state.SetBinding(Label.TextProperty, "Estado");

                var bar = new Frame
                {
                    Margin = new Thickness(8, 0),
                    Padding = new Thickness(0),
                    CornerRadius = 5,
                    HasShadow = false,
                    HeightRequest = 10,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                bar.SetBinding(VisualElement.BackgroundColorProperty, "ColorSelect");

                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                tap.Tapped += root.TapGestureRecognizer_Tapped;

                var stack = new StackLayout
                {
                    Spacing = 2,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Children = { count, state, bar }
                };
                stack.GestureRecognizers.Add(tap);

                return new ViewCell { View = new ContentView { Padding = new Thickness(0), Content = stack } };
            }
        }
    }
}
