/*
 * Fills MainGrid with a 4-row by 2-column layout of eight images, all loaded from one fixed URL,
 * and records the page in a static field.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    public partial class WidgetAllPage : ContentPage
    {
        /// <summary>
        /// Assigned at the end of the constructor, so it refers to the most recently built page and
        /// each new page replaces it.
        /// </summary>
        public static WidgetAllPage instance;

        public WidgetAllPage()
        {
            InitializeComponent();

            int column = 2;
            var uri = new Uri("https://pbs.twimg.com/media/DZ_B8cEU8AASnUI.jpg");

            // Each pass adds one 205-unit row and one image per column: 4 rows times 2 columns
            // gives 8 images.
            for (int i = 0; i < 4; i++)
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = 205 });

                for (int j = 0; j < column; j++)
                {
                    var image = new Image
                    {
                        Source = ImageSource.FromUri(uri),
                    };

                    Grid.SetRow(image, i);
                    Grid.SetColumn(image, j);

                    MainGrid.Children.Add(image);
                }
            }

            instance = this;
        }
    }
}
