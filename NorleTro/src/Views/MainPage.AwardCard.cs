/*
 * Builds the item template for the award cards on the main page. Each card is a bordered frame
 * holding a cached image, a name label and a points label, all bound to properties of the item. A
 * tap on the frame goes to the page's shared image-tap handler. Colors and styles come from
 * FindStaticResource, which checks the page's resources before the application's.
 */
using Prism;
using Prism.Unity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorleTro.Views;
using NorleTro.Helpers;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using NorleTro.Services;
using Newtonsoft.Json;
using System.Net.Http;
using System.Linq;
using Xamarin.Essentials;
using NorleTro.Renderers;
using NorleTro.Controls;
using Prism.Navigation;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms.Internals;
using Rg.Plugins.Popup.Services;
using CarouselView.FormsPlugin.Abstractions;

namespace NorleTro.Views
{
	public partial class MainPage : ContentPage
	{
		private DataTemplate CreatePremioItemTemplate()
		{
			// The factory runs once for each displayed item, so each card gets its own views and
			// tap recognizer, and its bindings resolve against that item.
			return new DataTemplate(() =>
			{
				var frame = new Frame
				{
					Margin = new Thickness(5),
					Padding = new Thickness(0),
					BorderColor = (Color)FindStaticResource("BordercolorFrameGray"),
					CornerRadius = 7f,
					HasShadow = false
				};

				var tap = new TapGestureRecognizer();
				// Binding the parameter to IDPremio lets the one shared handler tell which award
				// was tapped.
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("IDPremio"));
				tap.Tapped += TapGestureRecognizer_TappedImage;
				frame.GestureRecognizers.Add(tap);

				var stack = new StackLayout
				{
					Margin = new Thickness(0),
					Padding = new Thickness(0, 5, 0, 0),
					Spacing = 0
				};

				// The fixed 150x150 size plus DownsampleToViewSize decodes images at display size,
				// and CacheType.All keeps them in both memory and disk caches.
				var image = new CachedImage
				{
					Margin = new Thickness(1),
					Aspect = Aspect.AspectFit,
					CacheType = CacheType.All,
					DownsampleToViewSize = true,
					HeightRequest = 150,
					WidthRequest = 150
				};
				image.SetBinding(CachedImage.SourceProperty, new Binding("ImagenRutaAbs"));
				stack.Children.Add(image);

				var nombre = new Label
				{
					Margin = new Thickness(10, 0),
					FontSize = 18,
					HorizontalTextAlignment = TextAlignment.Start,
					MaxLines = 2,
					Style = (Style)FindStaticResource("LabelBold"),
					TextColor = (Color)FindStaticResource("ColorTextoGrisClaro")
				};
				nombre.SetBinding(Label.TextProperty, new Binding("Nombre"));
				stack.Children.Add(nombre);

				var puntos = new Label
				{
					Margin = new Thickness(10, 0, 0, 10),
					FontSize = 18,
					Style = (Style)FindStaticResource("LabelBold"),
					TextColor = (Color)FindStaticResource("PrimaryColor")
				};
				puntos.SetBinding(Label.TextProperty, new Binding("PuntosTexto"));
				stack.Children.Add(puntos);

				frame.Content = stack;
				return frame;
			});
		}

		private object FindStaticResource(string key)
		{
			// Keys defined on the page override application-level keys; if neither has the key,
			// the application dictionary's indexer fails.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			return Application.Current.Resources[key];
		}
	}
}
