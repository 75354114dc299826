/*
 * A popup page that asks the security questions in App.Questions one at a time and decides whether
 * identity validation passed. OnAppearing resets the recorded answers and shows the first
 * question. Each button press stores the selected answer in _securityAnswers and shows the next
 * question. After the last question, the number of true answers is compared with the program's
 * minimum, and completeValidate is raised. Taps and clicks depend on OnAppearing having loaded a
 * question, because that sets PreguntaCargada and _securityAnswers.
 */
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NorleTro.Models.Rest;
using NorleTro.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SecurityPage : PopupPage, IPopupNavigation
    {
        List<AccountSecurityQuestion> _questions;
        List<Respuesta> _securityAnswers;
        private PopupPage _self;

        /// <summary>
        /// Minimum count of correct answers needed to pass, read once from App.CurrentProgram at
        /// construction.
        /// </summary>
        private readonly int _minimumValid;

        public event EventHandler<bool> completeValidate;

        public SecurityPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // Validation starts as failed; only OnButtonClicked sets it to true, after the last
            // question.
            App.PassedValidation = false;
            _minimumValid = App.CurrentProgram.ValidacionIdentidadNoMinimoRptasCorrectas;
            _self = this;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _questions = App.Questions;
            // A fresh list on each appearance means any earlier answers are discarded. With no
            // questions, nothing is loaded.
            _securityAnswers = new List<Respuesta>();
            if (_questions.Count > 0)
            {
                CargarLista(0, _questions);
            }
        }

        /// <summary>
        /// Index into _questions of the question on screen; it stays null until CargarLista first
        /// runs.
        /// </summary>
        int? PreguntaCargada = null;
        public void CargarLista(int Pregunta, List<AccountSecurityQuestion> ListPreguntas)
        {
            StackLayout header = new StackLayout
            {
                Children =
                    {
                        new Label {
                            Text = _questions[Pregunta].TextoPregunta,
                            FontSize = 14,
                            FontAttributes = FontAttributes.Bold,
                            HorizontalOptions = LayoutOptions.Center,
                            Margin = new Thickness(0,10,0,10)
                        }

                    }
            };
            MyListView0.Header = header;
            // Resets every answer to white so a highlight from an earlier tap does not carry over.
            _questions[Pregunta].Respuestas.ForEach(p => p.Background = Color.White);
            MyListView0.ItemsSource = _questions[Pregunta].Respuestas;
            PreguntaCargada = Pregunta;
        }

        #region PopupNavigation stuffs
        /// <summary>
        /// Builds a new empty list on each read.
        /// </summary>
        public IReadOnlyList<PopupPage> PopupStack => new List<PopupPage>();
        public event EventHandler<Rg.Plugins.Popup.Events.PopupNavigationEventArgs> Pushing;
        public event EventHandler<Rg.Plugins.Popup.Events.PopupNavigationEventArgs> Pushed;
        public event EventHandler<Rg.Plugins.Popup.Events.PopupNavigationEventArgs> Popping;
        public event EventHandler<Rg.Plugins.Popup.Events.PopupNavigationEventArgs> Popped;
        #endregion

        private async void Handle_ItemTapped0(object sender, ItemTappedEventArgs e)
        {
            if (e.Item != null)
            {
                // Clears all answers of the current question, then shades only the tapped one.
                _questions[PreguntaCargada.Value].Respuestas.ForEach(p => p.Background = Color.White);
                _questions[PreguntaCargada.Value].Respuestas.FirstOrDefault(p => p == (Respuesta)e.Item).Background = Color.FromRgb(249, 249, 249);
            }
        }

        private async void OnButtonClicked(object sender, EventArgs e)
        {
            // With nothing selected, the press is ignored and no answer is recorded.
            if (MyListView0.SelectedItem != null)
            {
                _securityAnswers.Add((Respuesta)MyListView0.SelectedItem);
                // The end is detected by ID: the answer's Question must match the IDPregunta of
                // the final question.
                if (_securityAnswers.LastOrDefault().Question == _questions.LastOrDefault().IDPregunta)
                {

                    // For example, with a minimum of 2 and answers true, false, true, the count is
                    // 2, so the check passes.
                    if (_securityAnswers.Where(p => p.EsVerdadera).Count() >= _minimumValid)
                    {
                        App.PassedValidation = true;
                    }

                    // Raised with true whether or not the check passed; the result itself is in
                    // App.PassedValidation.
                    completeValidate?.Invoke(null, true);
                }
                else
                {
                    // Finds the position of the question just answered by matching its ID, then
                    // shows the one after it.
                    var Index = _questions.IndexOf(_questions.FirstOrDefault(p => p.IDPregunta == _securityAnswers.LastOrDefault().Question));
                    CargarLista(Index + 1, _questions);
                    // When the question now shown is the last one, the button label changes for
                    // the final submit.
                    if (_questions[Index + 1] == _questions.LastOrDefault())
                    {
                        BtnValidar.Text = "Validar Respuestas";
                    }
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back button, so the popup cannot be dismissed
            // that way.
            return true;
        }
        protected override bool OnBackgroundClicked()
        {
            return base.OnBackgroundClicked();
        }


        #region PopupNavigation members
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            return null;
        }

        public Task PopAsync(bool animate = true)
        {
            return null;
        }

        public Task PopAllAsync(bool animate = true)
        {
            return null;
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            return null;
        }
        #endregion

    }
}
