/*
 * Builds the home page in code: a scrolling column of web widget, carousel, points summary, menu
 * and merchant list, bound by property name to an autowired view model.
 */
using CarouselView.FormsPlugin.Abstractions;
using Prism.Mvvm;
using Sharpnado.Presentation.Forms.RenderedViews;
using NorleTro.Behaviors;
using NorleTro.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    public partial class MainPage_HomeBeneficios: ContentPage
    {
        private void InitializeComponent()
        {
            root = this;
            this.SetBinding(TitleProperty, "Title");
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            ViewModelLocator.SetAutowireViewModel(this, true);

            var qrItem = new ToolbarItem
            {
                Name = "Qr",
                IconImageSource = "persona.png",
                Order = ToolbarItemOrder.Primary,
                Priority = 1
            };
            qrItem.SetBinding(MenuItem.CommandProperty, "NavigateToAccountCommand");
            ToolbarItems.Add(qrItem);

            var mainGrid = new Grid();
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var scrollView = new ScrollView { BackgroundColor = Color.White };
            var content = new StackLayout { BackgroundColor = Color.White, Spacing = 0 };

            // Web widget
            var widgetLayout = new StackLayout();
            widgetLayout.SetBinding(VisualElement.HeightRequestProperty, "HeightWidget0");
            widgetLayout.SetBinding(VisualElement.IsVisibleProperty, "VisibleWidget0");
            var widgetWebView = new WebView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            widgetWebView.SetBinding(WebView.SourceProperty, "UrlWidget0");
            widgetLayout.Children.Add(widgetWebView);
            content.Children.Add(widgetLayout);

            // Image carousel
            var carouselGrid = new Grid();
            carouselGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            carouselGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(140) });

            var carousel = new CarouselViewControl
            {
                Margin = new Thickness(0),
                HeightRequest = 140
            };
            Grid.SetRow(carousel, 0);
            Grid.SetColumn(carousel, 0);
            carousel.SetBinding(VisualElement.IsEnabledProperty, "IsVisibleCarousel");
            carousel.SetBinding(CarouselViewControl.ItemsSourceProperty, "SliderImages");
            carousel.SetBinding(CarouselViewControl.PositionProperty, "Posicion", BindingMode.TwoWay);
            var sliderTemplate = new SliderItemTemplate { root = this };
            carousel.SetValue(CarouselViewControl.ItemTemplateProperty, new DataTemplate(sliderTemplate.LoadDataTemplate));
            carouselGrid.Children.Add(carousel);

            var indicatorsFrame = new Frame
            {
                Margin = new Thickness(0, 0, 0, 8),
                Padding = new Thickness(6, 3, 6, 3),
                BackgroundColor = Color.FromRgb(112, 112, 112),
                CornerRadius = 6f,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetRow(indicatorsFrame, 0);
            Grid.SetColumn(indicatorsFrame, 0);
            var indicators = new CarouselIndicators
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            indicators.SetValue(CarouselIndicators.IndicatorHeightProperty, 6d);
            indicators.SetValue(CarouselIndicators.IndicatorWidthProperty, 6d);
            indicators.SetBinding(CarouselIndicators.ItemsSourceProperty, "SliderImages");
            indicators.SetBinding(CarouselIndicators.PositionProperty, "Posicion");
            indicators.SetValue(CarouselIndicators.SelectedIndicatorProperty, "puntoActivo.png");
            indicators.SetValue(CarouselIndicators.UnselectedIndicatorProperty, "puntoInactivo.png");
            indicatorsFrame.Content = indicators;
            carouselGrid.Children.Add(indicatorsFrame);
            content.Children.Add(carouselGrid);

            // Points summary
            var pointsLayout = new StackLayout { BackgroundColor = Color.White, Spacing = 0 };
            pointsLayout.SetBinding(VisualElement.IsVisibleProperty, "TieneResumenDePuntos");

            var pointsGrid = new Grid
            {
                Margin = new Thickness(15, 10, 15, 0),
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Center
            };
            pointsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(22) });
            pointsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pointsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(18) });
            pointsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            pointsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(22) });
            var availableColumn = new ColumnDefinition();
            availableColumn.SetBinding(ColumnDefinition.WidthProperty, "PuntosDisponiblesColumn");
            pointsGrid.ColumnDefinitions.Add(availableColumn);
            var expiringColumn = new ColumnDefinition();
            expiringColumn.SetBinding(ColumnDefinition.WidthProperty, "PuntosVencerColumn");
            pointsGrid.ColumnDefinitions.Add(expiringColumn);

            var chartTitleLabel = new Label
            {
                FontSize = 18,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["PanelTitleLabelStyle"]
            };
            chartTitleLabel.SetBinding(Label.TextProperty, "TituloGrafica");
            pointsGrid.Children.Add(chartTitleLabel, 0, 0);
            Grid.SetColumnSpan(chartTitleLabel, 2);

            var pointsLabel = new Label
            {
                FontSize = 50,
                HorizontalOptions = LayoutOptions.Center
            };
            pointsLabel.SetBinding(Label.TextProperty, "Puntos");
            pointsLabel.SetBinding(Label.TextColorProperty, "PuntosColor");
            pointsGrid.Children.Add(pointsLabel, 0, 1);
            Grid.SetColumnSpan(pointsLabel, 2);

            var availableLabel = new Label
            {
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Center
            };
            availableLabel.SetBinding(VisualElement.IsVisibleProperty, "IsPuntosDisponibles");
            availableLabel.SetBinding(Label.TextProperty, "LabelPuntos");
            pointsGrid.Children.Add(availableLabel, 0, 2);
            Grid.SetColumnSpan(availableLabel, 2);

            var expiringLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };
            expiringLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPuntosDisponibles", converter: new InverseBoolConverter()));
            var expiringPointsLabel = new Label
            {
                FontSize = 14,
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Center
            };
            expiringPointsLabel.SetBinding(Label.TextProperty, "LabelPuntosAVencer");
            expiringLayout.Children.Add(expiringPointsLabel);
            var expiringTextLabel = new Label
            {
                FontSize = 13,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center
            };
            expiringTextLabel.SetBinding(Label.TextProperty, "LabelPuntos");
            expiringLayout.Children.Add(expiringTextLabel);
            pointsGrid.Children.Add(expiringLayout, 0, 2);
            Grid.SetColumnSpan(expiringLayout, 2);

            var availableFrame = new Frame { Margin = new Thickness(0, 0, 10, 0) };
            availableFrame.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleGrafica");
            availableFrame.SetBinding(VisualElement.StyleProperty, "EstiloButtonDisponible");
            var availableTap = new TapGestureRecognizer();
            availableTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnTappedBlueCommand");
            availableFrame.GestureRecognizers.Add(availableTap);
            var availableButtonLabel = new Label
            {
                FontSize = 15,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "Disponibles",
                VerticalOptions = LayoutOptions.Center
            };
            availableButtonLabel.SetBinding(VisualElement.StyleProperty, "EstiloLabelDisponible");
            availableFrame.Content = availableButtonLabel;
            pointsGrid.Children.Add(availableFrame, 0, 3);

            var expiringFrame = new Frame { Margin = new Thickness(10, 0, 0, 0) };
            expiringFrame.SetBinding(VisualElement.StyleProperty, "EstiloButtonAVencer");
            var expiringTap = new TapGestureRecognizer();
            expiringTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnTappedRedCommand");
            expiringFrame.GestureRecognizers.Add(expiringTap);
            var expiringButtonLabel = new Label
            {
                FontSize = 15,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "A Vencer",
                VerticalOptions = LayoutOptions.Center
            };
            expiringButtonLabel.SetBinding(VisualElement.StyleProperty, "EstiloLabelAVencer");
            expiringFrame.Content = expiringButtonLabel;
            pointsGrid.Children.Add(expiringFrame, 1, 3);

            var detailLabel = new Label
            {
                FontSize = 13,
                HorizontalOptions = LayoutOptions.End,
                Style = (Style)Application.Current.Resources["ColorLabelStyle"],
                Text = "Ver detalle",
                TextColor = (Color)Application.Current.Resources["TextColor"]
            };
            var detailTap = new TapGestureRecognizer();
            detailTap.SetBinding(TapGestureRecognizer.CommandProperty, "ViewSummaryPointCommand");
            detailLabel.GestureRecognizers.Add(detailTap);
            pointsGrid.Children.Add(detailLabel, 0, 4);
            Grid.SetColumnSpan(detailLabel, 2);

            pointsLayout.Children.Add(pointsGrid);
            pointsLayout.Children.Add(new BoxView
            {
                BackgroundColor = Color.LightGray,
                HeightRequest = 4,
                HorizontalOptions = LayoutOptions.Fill
            });
            content.Children.Add(pointsLayout);

            // Menu grid
            var menuFrame = new Frame
            {
                Margin = new Thickness(20, 10),
                Padding = new Thickness(0),
                BackgroundColor = Color.White,
                BorderColor = (Color)Application.Current.Resources["BorderColorFrameProd"],
                CornerRadius = 13f,
                HasShadow = false,
                HeightRequest = Controls.AppScreen.HeightGridMenu
            };
            var menuListView = new HorizontalListView
            {
                EnableDragAndDrop = true,
                HeightRequest = Controls.AppScreen.HeightGridMenu
            };
            menuListView.SetValue(HorizontalListView.CollectionPaddingProperty, new Thickness(0));
            menuListView.SetBinding(VisualElement.IsVisibleProperty, "VisibleMenu");
            menuListView.SetValue(HorizontalListView.ItemHeightProperty, Controls.AppScreen.HeightItemsGridMenu);
            menuListView.SetValue(HorizontalListView.ItemSpacingProperty, 0);
            menuListView.SetValue(HorizontalListView.ItemWidthProperty, Controls.AppScreen.WidthItemsGridMenu);
            menuListView.SetBinding(HorizontalListView.ItemsSourceProperty, "ListMenu");
            menuListView.SetValue(HorizontalListView.ListLayoutProperty, HorizontalListViewLayout.Grid);
            var menuTemplate = new MenuItemTemplate { root = this };
            menuListView.SetValue(HorizontalListView.ItemTemplateProperty, new DataTemplate(menuTemplate.LoadDataTemplate));
            menuFrame.Content = menuListView;
            content.Children.Add(menuFrame);

            // Featured merchants
            var commerceLayout = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 0),
                Spacing = 0
            };
            var commerceListView = new ListView
            {
                Margin = new Thickness(0),
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };
            commerceListView.SetBinding(VisualElement.HeightRequestProperty, "HeightList");
            commerceListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "CommerceList");
            commerceListView.SetBinding(ListView.SelectedItemProperty, "CommerceSelected");
            var tappedBehavior = new EventToCommandBehavior();
            tappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "OnTappedCommerce");
            tappedBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "ItemTapped");
            commerceListView.Behaviors.Add(tappedBehavior);
            var commerceTemplate = new CommerceItemTemplate { root = this };
            commerceListView.ItemTemplate = new DataTemplate(commerceTemplate.LoadDataTemplate);
            commerceLayout.Children.Add(commerceListView);
            content.Children.Add(commerceLayout);

            scrollView.Content = content;
            mainGrid.Children.Add(scrollView);

            // Exchange points for money button
            var exchangeGrid = new Grid
            {
                Margin = new Thickness(120, 150, 0, 0),
                HeightRequest = 45,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 80
            };
            exchangeGrid.SetBinding(VisualElement.IsVisibleProperty, "HabilitarCanjePtsXDinero");
            exchangeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            exchangeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var exchangeTap = new TapGestureRecognizer();
            exchangeTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnTappedPuntosDinero");
            exchangeGrid.GestureRecognizers.Add(exchangeTap);
            var exchangeBackground = new BoxView
            {
                Margin = new Thickness(15, 0, -30, 0),
                BackgroundColor = (Color)Application.Current.Resources["PrimaryColor"],
                CornerRadius = 22
            };
            exchangeGrid.Children.Add(exchangeBackground, 0, 0);
            var exchangeImage = new Image
            {
                Margin = new Thickness(5, 0, 0, 0),
                HeightRequest = 28,
                HorizontalOptions = LayoutOptions.Center,
                Source = "ChangePoints.png",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 28
            };
            exchangeGrid.Children.Add(exchangeImage, 0, 0);
            mainGrid.Children.Add(exchangeGrid);

            Content = mainGrid;

            MyScrollView = scrollView;
            MyListView = menuListView;
            ListViewProductosDestacados = commerceListView;
        }

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
            // Skips zero-height passes so the scroll view keeps its last real height.
            if (height > 0)
            {
                MyScrollView.HeightRequest = height;
            }
		}
	}
}
