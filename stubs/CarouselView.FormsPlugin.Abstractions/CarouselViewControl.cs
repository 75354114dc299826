// Stand-in for the CarouselView plugin's CarouselViewControl (CarouselView.FormsPlugin.Abstractions):
// a Xamarin.Forms CarouselView (ItemsSource, ItemTemplate, Position) that runs
// PositionSelectedCommand when the shown position changes.
using System.Windows.Input;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public enum CarouselViewOrientation
    {
        Horizontal
    }

    public class CarouselViewControl : Xamarin.Forms.CarouselView
    {
        public static readonly BindableProperty PositionSelectedCommandProperty =
            BindableProperty.Create(nameof(PositionSelectedCommand), typeof(ICommand), typeof(CarouselViewControl), null);

        public ICommand PositionSelectedCommand
        {
            get { return (ICommand)GetValue(PositionSelectedCommandProperty); }
            set { SetValue(PositionSelectedCommandProperty, value); }
        }

        /// <summary>
        /// Nothing here reads InterPageSpacing or Orientation, while the plugin spaces and lays out
        /// its pages by them.
        /// </summary>
        public int InterPageSpacing { get; set; }

        public CarouselViewOrientation Orientation { get; set; }

        protected override void OnPositionChanged(PositionChangedEventArgs args)
        {
            base.OnPositionChanged(args);
            var command = PositionSelectedCommand;
            if (command != null && command.CanExecute(args.CurrentPosition))
            {
                command.Execute(args.CurrentPosition);
            }
        }
    }
}
