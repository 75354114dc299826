/*
 * Builds a scrollable points page in code, binding a user card, toggle buttons, a points total,
 * missions and per-brand points to view-model properties by name.
 */
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SummaryPointsBrandPage : ContentPage
	{
		/// <summary>
		/// Builds the page in code; bindings resolve against the Prism-autowired view model.
		/// </summary>
		private void InitializeComponent()
		{
			SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
			ViewModelLocator.SetAutowireViewModel(this, true);
			BackgroundColor = GetResource<Color>("PrimaryColor");

			// Card header
			var cardBackground = new BoxView
			{
				CornerRadius = new CornerRadius(-100, -100, 100, 100),
				HeightRequest = NorleTro.Controls.AppScreen.HeightTarjeta,
				Color = GetResource<Color>("PrimaryColor")
			};
			AbsoluteLayout.SetLayoutBounds(cardBackground, new Rectangle(0, 0, 1, 0.5));
			AbsoluteLayout.SetLayoutFlags(cardBackground, AbsoluteLayoutFlags.SizeProportional);

			var cardImage = new FFImageLoading.Forms.CachedImage
			{
				Margin = new Thickness(0, 5, 0, 0),
				BackgroundColor = Color.Transparent,
				HeightRequest = 120,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Source = "Tarjeta.png",
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			AbsoluteLayout.SetLayoutBounds(cardImage, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(cardImage, AbsoluteLayoutFlags.SizeProportional);

			var userNameLabel = new Label
			{
				MaxLines = 1,
				Style = GetResource<Style>("LabelBold"),
				TextColor = Color.White
			};
			if (Device.RuntimePlatform == Device.iOS)
				userNameLabel.FontSize = Device.GetNamedSize(NamedSize.Header, typeof(Label));
			else if (Device.RuntimePlatform == Device.Android)
				userNameLabel.FontSize = Device.GetNamedSize(NamedSize.Subtitle, typeof(Label));
			userNameLabel.SetBinding(Label.TextProperty, "UserFullName");

			var accountLabel = new Label
			{
				Margin = new Thickness(0, 10, 0, 20),
				FontSize = 15,
				TextColor = Color.White
			};
			accountLabel.SetBinding(Label.TextProperty, "AccountId");

			var cardTextLayout = new StackLayout
			{
				Margin = new Thickness(108, 85),
				Padding = new Thickness(0, 0),
				Spacing = 0
			};
			AbsoluteLayout.SetLayoutBounds(cardTextLayout, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(cardTextLayout, AbsoluteLayoutFlags.SizeProportional);
			cardTextLayout.Children.Add(userNameLabel);
			cardTextLayout.Children.Add(accountLabel);

			var cardLayout = new AbsoluteLayout
			{
				Margin = new Thickness(0, 0, 0, 4),
				HeightRequest = NorleTro.Controls.AppScreen.HeightTarjeta,
				WidthRequest = NorleTro.Controls.AppScreen.WidthTarjeta
			};
			cardLayout.Children.Add(cardBackground);
			cardLayout.Children.Add(cardImage);
			cardLayout.Children.Add(cardTextLayout);

			var cardContainer = new StackLayout
			{
				HeightRequest = 200,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			cardContainer.Children.Add(cardLayout);

			// Available / expiring buttons
			var availableLabel = new Label
			{
				FontFamily = GetResource<string>("AvenirLight"),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				Text = "Disponibles",
				VerticalOptions = LayoutOptions.Center
			};
			availableLabel.SetBinding(VisualElement.StyleProperty, "EstiloLabelDisponible");

			var availableFrame = new Frame
			{
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				CornerRadius = 16,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			availableFrame.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleGrafica");
			availableFrame.SetBinding(VisualElement.StyleProperty, "EstiloButtonDisponible");
			var availableTap = new TapGestureRecognizer();
			availableTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnTappedBlueCommand");
			availableFrame.GestureRecognizers.Add(availableTap);
			availableFrame.Content = availableLabel;

			var expiringLabel = new Label
			{
				FontFamily = GetResource<string>("AvenirLight"),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				Text = "A Vencer",
				VerticalOptions = LayoutOptions.Center
			};
			expiringLabel.SetBinding(VisualElement.StyleProperty, "EstiloLabelAVencer");

			var expiringFrame = new Frame
			{
				Margin = new Thickness(0),
				CornerRadius = 16,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			expiringFrame.SetBinding(VisualElement.StyleProperty, "EstiloButtonAVencer");
			var expiringTap = new TapGestureRecognizer();
			expiringTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnTappedRedCommand");
			expiringFrame.GestureRecognizers.Add(expiringTap);
			expiringFrame.Content = expiringLabel;

			var buttonsRow = new StackLayout
			{
				Padding = new Thickness(10, 0, 10, 10),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Center
			};
			buttonsRow.Children.Add(availableFrame);
			buttonsRow.Children.Add(expiringFrame);

			var buttonsContainer = new StackLayout
			{
				Margin = new Thickness(0, 5, 0, 0),
				Padding = new Thickness(0),
				Spacing = 0
			};
			buttonsContainer.Children.Add(buttonsRow);

			// Points total
			var pointsLabel = new Label
			{
				FontFamily = GetResource<string>("AvenirBlack"),
				FontSize = 45,
				HorizontalOptions = LayoutOptions.Center
			};
			Grid.SetRow(pointsLabel, 3);
			Grid.SetColumn(pointsLabel, 0);
			Grid.SetColumnSpan(pointsLabel, 2);
			pointsLabel.SetBinding(Label.TextProperty, "Puntos");
			pointsLabel.SetBinding(Label.TextColorProperty, "PuntosColor");

			var pointsContainer = new StackLayout();
			pointsContainer.Children.Add(pointsLabel);

			var pointsCaptionLabel = new Label
			{
				FontFamily = GetResource<string>("AvenirLight"),
				FontSize = 14,
				HorizontalOptions = LayoutOptions.Center
			};
			Grid.SetRow(pointsCaptionLabel, 2);
			Grid.SetColumn(pointsCaptionLabel, 0);
			Grid.SetColumnSpan(pointsCaptionLabel, 2);
			pointsCaptionLabel.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("IsPuntosDisponibles", converter: new NorleTro.Helpers.InverseBoolConverter()));
			pointsCaptionLabel.SetBinding(Label.TextProperty, "LabelPuntos");

			var pointsCaptionRow = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Center,
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Center
			};
			pointsCaptionRow.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("IsPuntosDisponibles", converter: new NorleTro.Helpers.InverseBoolConverter()));
			pointsCaptionRow.Children.Add(pointsCaptionLabel);

			var pointsCaptionContainer = new StackLayout();
			pointsCaptionContainer.Children.Add(pointsCaptionRow);

			// Missions header
			var missionsGrid = new Grid
			{
				Margin = new Thickness(15, 0, 15, 10),
				ColumnSpacing = 0
			};
			missionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) });
			missionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) });

			var missionsTitleLabel = new Label
			{
				Margin = new Thickness(10, 0, 0, 0),
				Style = GetResource<Style>("LabelBold"),
				TextColor = Color.Black,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(missionsTitleLabel, 0);
			missionsTitleLabel.SetBinding(Label.TextProperty, "TusTittlePage");
			missionsGrid.Children.Add(missionsTitleLabel);

			var seeAllLabel = new Label
			{
				Padding = new Thickness(5),
				FontFamily = GetResource<string>("AvenirLight"),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				Text = "Ver todo",
				TextColor = Color.White,
				VerticalOptions = LayoutOptions.Center
			};

			var seeAllFrame = new Frame
			{
				Margin = new Thickness(10, 5),
				Padding = new Thickness(0),
				BackgroundColor = GetResource<Color>("PrimaryColor"),
				CornerRadius = 5,
				HasShadow = false,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			Grid.SetColumn(seeAllFrame, 1);
			var seeAllTap = new TapGestureRecognizer();
			seeAllTap.SetBinding(TapGestureRecognizer.CommandProperty, "CommandSummaryPointsPage");
			seeAllFrame.GestureRecognizers.Add(seeAllTap);
			seeAllFrame.Content = seeAllLabel;
			missionsGrid.Children.Add(seeAllFrame);

			// Missions list
			var missionsList = new CollectionView
			{
				Margin = new Thickness(0, 0, 0, 0),
				BackgroundColor = Color.Transparent,
				HeightRequest = 120,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
				ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem,
				VerticalOptions = LayoutOptions.FillAndExpand,
				ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Horizontal)
				{
					HorizontalItemSpacing = 20
				},
				ItemTemplate = new DataTemplate(LoadPointsMissionItem)
			};
			missionsList.SetBinding(ItemsView.ItemsSourceProperty, "PointsMisionsList");

			var missionsFrame = new Frame
			{
				Margin = new Thickness(10, 0, 10, 0),
				CornerRadius = 10,
				HeightRequest = 105,
				WidthRequest = 355,
				Content = missionsList
			};

			var missionsContainer = new StackLayout();
			missionsContainer.Children.Add(missionsFrame);

			var summaryLayout = new StackLayout
			{
				HeightRequest = 580,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			summaryLayout.Children.Add(cardContainer);
			summaryLayout.Children.Add(buttonsContainer);
			summaryLayout.Children.Add(pointsContainer);
			summaryLayout.Children.Add(pointsCaptionContainer);
			summaryLayout.Children.Add(missionsGrid);
			summaryLayout.Children.Add(missionsContainer);

			var summaryFrame = new Frame
			{
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				BackgroundColor = Color.White,
				HasShadow = false,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Content = summaryLayout
			};
			summaryFrame.SetBinding(VisualElement.IsVisibleProperty, "TieneResumenDePuntos");

			var summaryContainer = new StackLayout();
			summaryContainer.Children.Add(summaryFrame);

			// Points by brand
			var brandTitleLabel = new Label
			{
				Style = GetResource<Style>("LabelBold"),
				TextColor = Color.Black
			};
			brandTitleLabel.SetBinding(Label.TextProperty, "LblMarcaPuntos");

			var brandList = new DLToolkit.Forms.Controls.FlowListView
			{
				FlowColumnCount = 1,
				HasUnevenRows = true,
				SeparatorColor = new Color(0.8, 0.8, 0.8, 1),
				SeparatorVisibility = SeparatorVisibility.Default,
				FlowColumnTemplate = new DataTemplate(LoadBrandPointsItem)
			};
			brandList.SetBinding(DLToolkit.Forms.Controls.FlowListView.FlowItemsSourceProperty, "PuntosPorMarca");

			var brandListContainer = new StackLayout();
			brandListContainer.Children.Add(brandList);

			var brandLayout = new StackLayout
			{
				HeightRequest = 580,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 415
			};
			brandLayout.Children.Add(brandTitleLabel);
			brandLayout.Children.Add(brandListContainer);

			var brandFrame = new Frame
			{
				Margin = new Thickness(0, 10),
				BackgroundColor = GetResource<Color>("FondoListaProductos"),
				HasShadow = false,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Content = brandLayout
			};

			var mainLayout = new StackLayout
			{
				BackgroundColor = GetResource<Color>("FondoListaProductos"),
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			mainLayout.Children.Add(summaryContainer);
			mainLayout.Children.Add(brandFrame);

			Content = new ScrollView { Content = mainLayout };
		}

		/// <summary>
		/// Throws if the key is missing from application resources or has another type.
		/// </summary>
		private static T GetResource<T>(string key)
		{
			// Requires Application.Current to be set before the page is built.
			return (T)Application.Current.Resources[key];
		}
	}
}
