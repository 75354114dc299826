using Xamarin.Forms;

namespace NorleTro.Views
{
    /// <summary>
    /// What the code-built page (DetailBillsPage.xaml.cs) uses besides itself: its constructor,
    /// the list of the state's reasons, its handler and its row loader.
    /// </summary>
    public partial class DetailBillsPage
    {
        private ListView ListViewEstado;

        public DetailBillsPage()
        {
            InitializeComponent();
        }

        private void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // A reason is only read, so a tapped row does not stay selected.
            if (e.SelectedItem != null)
            {
                ((ListView)sender).SelectedItem = null;
            }
        }

        /// <summary>
        /// One reason of the state, as the row template of DetailBillsPage.StateReasonRow shows it.
        /// </summary>
        private sealed class cn
        {
            internal object[] parentValues;
            internal DetailBillsPage root;

            internal object LoadDataTemplate() => root.CreateEstadoItemTemplate().CreateContent();
        }
    }
}
