/*
 * Builds the mission activity page in code: a rounded header with status, name, instructions and
 * action buttons, then image, audio and video lists and an empty-state panel, all inside a scroll
 * view. Displayed text and each visibility flag are bound to paths on the autowired view model.
 * Helpers create the repeated buttons and two-column lists, read styles and colors from
 * application resources, and pick the icon font per platform.
 */
using DLToolkit.Forms.Controls;
using FFImageLoading.Svg.Forms;
using Prism.Mvvm;
using NorleTro.Controls;
using NorleTro.Models;
using Xamarin.Forms;

namespace NorleTro.Views
{
	public partial class MissionActivityPage : ContentPage
	{
		/// <summary>
		/// Bindings set here resolve only once the autowired view model becomes the BindingContext.
		/// The header frame's background follows the activity's state style, so its color changes
		/// with status.
		/// </summary>
		private void InitializeComponent()
		{
			SetBinding(TitleProperty, new Binding("Title"));
			SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
			ViewModelLocator.SetAutowireViewModel(this, true);

			var statusLabel = new Label
			{
				FontSize = 12,
				Style = GetResource<Style>("LabelBold"),
				TextColor = GetResource<Color>("TextColorTimepoMisiones"),
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			statusLabel.SetBinding(Label.TextProperty, new Binding("CurrentMissionActivity.CuentaActividadEstado"));

			var statusRow = new StackLayout
			{
				Margin = new Thickness(0, 5, 0, 5),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Orientation = StackOrientation.Horizontal
			};
			statusRow.Children.Add(statusLabel);

			var statusPanel = new StackLayout
			{
				Padding = new Thickness(26, 5, 26, 0),
				Orientation = StackOrientation.Vertical,
				Spacing = 0
			};
			statusPanel.Children.Add(statusRow);

			var nameLabel = new Label
			{
				Margin = new Thickness(0, 10, 0, 0),
				Padding = new Thickness(0, 8, 0, 0),
				FontSize = 26,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				LineHeight = 0.68,
				Style = GetResource<Style>("PanelTitleLabelStyle")
			};
			nameLabel.SetBinding(Label.TextProperty, new Binding("CurrentMissionActivity.Nombre"));

			var instructionsTitleLabel = new Label
			{
				Margin = new Thickness(0, 0, 0, 0),
				FontSize = 16,
				Style = GetResource<Style>("PanelTitleLabelStyle")
			};
			instructionsTitleLabel.SetBinding(Label.TextProperty, new Binding("CurrentMissionActivity.TituloInstrucciones"));

			var descriptionLabel = new Label
			{
				Margin = new Thickness(0)
			};
			descriptionLabel.SetDynamicResource(StyleProperty, "MediumRegular");
			descriptionLabel.SetBinding(Label.TextProperty, new Binding("CurrentMissionActivity.DescripcionParaUsuario"));

			var actionsRow = new StackLayout
			{
				Margin = new Thickness(10),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Orientation = StackOrientation.Horizontal,
				Spacing = 33
			};
			actionsRow.Children.Add(CreateActionButton("VisibleCamara", "GotoTakeCommand", "\uE97E"));
			actionsRow.Children.Add(CreateActionButton("VisibleGaleria", "GotoGalleryCommand", "\uE99D"));
			actionsRow.Children.Add(CreateActionButton("VisibleMicrofono", "GotoRecordCommand", "\uE998"));

			var detailPanel = new StackLayout
			{
				Padding = new Thickness(26, 0),
				BackgroundColor = Color.White,
				Spacing = 10
			};
			detailPanel.Children.Add(nameLabel);
			detailPanel.Children.Add(instructionsTitleLabel);
			detailPanel.Children.Add(descriptionLabel);
			detailPanel.Children.Add(actionsRow);

			var headerContent = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Vertical,
				Spacing = 0
			};
			headerContent.Children.Add(statusPanel);
			headerContent.Children.Add(detailPanel);

			var headerFrame = new Frame
			{
				Margin = new Thickness(0, 0, 0, 0),
				Padding = new Thickness(0),
				CornerRadius = 30f,
				HasShadow = false,
				Content = headerContent
			};
			headerFrame.SetBinding(BackgroundColorProperty, new Binding("CurrentMissionActivity.MisionActivityEstadoStyle"));

			var imagesList = CreateFlowList("VisibleImagenes", new DataTemplate(LoadImageTemplate));

			LstAudios = new ListView
			{
				Margin = new Thickness(0, 20, 0, 0),
				HasUnevenRows = true,
				SeparatorColor = Color.FromHex("#D8D8D8"),
				ItemTemplate = new DataTemplate(LoadAudioTemplate)
			};
			LstAudios.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.ScrollView.ShouldDelayContentTouchesProperty, false);
			LstAudios.SetBinding(IsVisibleProperty, new Binding("VisibleAudios"));
			LstAudios.ItemSelected += LstAudios_ItemSelected;
			LstAudios.SetBinding(ListView.ItemsSourceProperty, new Binding("Gallery"));

			var videosList = CreateFlowList("VisibleVideos", new DataTemplate(LoadVideoTemplate));

			var summaryLabel = new Label
			{
				Margin = new Thickness(25, 0),
				FontSize = 18,
				Style = GetResource<Style>("LabelBold"),
				Text = "Resúmen de la actividad",
				TextColor = Color.FromHex("#727272")
			};

			var noFilesLabel = new Label
			{
				Margin = new Thickness(25, 0),
				FontSize = 14,
				Text = "Aún no tienes archivos cargados en esta actividad."
			};

			var noFilesImage = new SvgCachedImage
			{
				HeightRequest = AppScreen.HeightLogoSabor,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Source = "SVGLupa.svg",
				VerticalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = AppScreen.HeightLogoSabor
			};

			var noFilesPanel = new StackLayout
			{
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			noFilesPanel.SetBinding(IsVisibleProperty, new Binding("NotFiles"));
			noFilesPanel.Children.Add(summaryLabel);
			noFilesPanel.Children.Add(noFilesLabel);
			noFilesPanel.Children.Add(noFilesImage);

			var rootLayout = new StackLayout
			{
				Padding = new Thickness(0, 45, 0, 0),
				BackgroundColor = Color.FromHex("#F4F4F4")
			};
			rootLayout.Children.Add(headerFrame);
			rootLayout.Children.Add(imagesList);
			rootLayout.Children.Add(LstAudios);
			rootLayout.Children.Add(videosList);
			rootLayout.Children.Add(noFilesPanel);

			Content = new ScrollView
			{
				Content = rootLayout
			};
		}

		/// <summary>
		/// The 60 by 60 frame with corner radius 30 renders as a circle. Frame has no Command
		/// property, so the bound command is carried by a tap recognizer.
		/// </summary>
		private Frame CreateActionButton(string visiblePath, string commandPath, string glyph)
		{
			var tap = new TapGestureRecognizer();
			tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath));

			var button = new Frame
			{
				Padding = new Thickness(0),
				BackgroundColor = GetResource<Color>("PrimaryColor"),
				CornerRadius = 30f,
				HasShadow = false,
				HeightRequest = 60,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 60,
				Content = new Image
				{
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					Source = new FontImageSource
					{
						FontFamily = IconFontFamily,
						Glyph = glyph,
						Size = 33,
						Color = GetResource<Color>("ColorQRBarCode")
					}
				}
			};
			button.SetBinding(IsVisibleProperty, new Binding(visiblePath));
			button.GestureRecognizers.Add(tap);
			return button;
		}

		/// <summary>
		/// The image and video lists share source, tap command, last-tapped item and height
		/// bindings. Only the visibility path and column template differ.
		/// </summary>
		private static FlowListView CreateFlowList(string visiblePath, DataTemplate columnTemplate)
		{
			var list = new FlowListView
			{
				Margin = new Thickness(0, 20, 0, 0),
				FlowColumnCount = 2,
				HasUnevenRows = true,
				SeparatorVisibility = SeparatorVisibility.None,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			list.SetBinding(FlowListView.FlowItemTappedCommandProperty, new Binding("ItemTappedCommand"));
			list.SetBinding(FlowListView.FlowItemsSourceProperty, new Binding("Gallery"));
			list.SetBinding(FlowListView.FlowLastTappedItemProperty, new Binding("LastTappedItem"));
			list.SetBinding(HeightRequestProperty, new Binding("HPhotos"));
			list.SetBinding(IsVisibleProperty, new Binding(visiblePath));
			list.SetValue(FlowListView.FlowColumnTemplateProperty, columnTemplate);
			return list;
		}

		/// <summary>
		/// Platforms other than iOS and Android get null.
		/// </summary>
		private static string IconFontFamily
		{
			get
			{
				switch (Device.RuntimePlatform)
				{
					case Device.iOS:
						return "Cyrivikicon";
					case Device.Android:
						return "Cyrivikicons.ttf#";
					default:
						return null;
				}
			}
		}

		/// <summary>
		/// The direct cast throws InvalidCastException when the stored value has another type.
		/// </summary>
		private static T GetResource<T>(string key)
		{
			return (T)Application.Current.Resources[key];
		}
	}
}
