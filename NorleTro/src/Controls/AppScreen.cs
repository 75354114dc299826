using Xamarin.Forms;

namespace NorleTro.Controls
{
    /// <summary>
    /// Screen metrics the views read when a page is built. Screen and card sizes are App's; the
    /// other sizes follow from the screen size.
    /// </summary>
    public static class AppScreen
    {
        public static double ScreenWidth => App.ScreenWidth;
        public static double ScreenHeight => App.ScreenHeight;
        public static int WidthTarjeta => App.WidthTarjeta;
        public static int HeightTarjeta => App.HeightTarjeta;
        public static Thickness HeightTexto => App.HeightTexto;

        /// <summary>
        /// Logos sit in a header a quarter of the screen high: the app logo spans half the width,
        /// the recovery pictures most of the header or less.
        /// </summary>
        public static double HeightLogoSabor => ScreenWidth * 0.5;
        public static double HeightLogo => ScreenHeight * 0.2;
        public static double HeightLogoRecoverCode => ScreenHeight * 0.15;

        /// <summary>
        /// Home menu tiles, four to a row: a round frame with its icon at half size, and a row
        /// height that adds the frame's top margin (10), the spacing (2) and the two-line label (39).
        /// The benefits home shows at most eight tiles, so its menu is two rows high.
        /// </summary>
        public static double FrameItemsGridMenu => ScreenWidth / 4 - 20;
        public static double WidthILogotemsGridMenu => FrameItemsGridMenu / 2;
        public static float CornerRadiusItemsGridMenu => (float)(FrameItemsGridMenu / 2);
        public static double HeightItemsGridMenu => FrameItemsGridMenu + 51;
        public static double WidthItemsGridMenu => ScreenWidth / 4;
        public static double HeightGridMenu => HeightItemsGridMenu * 2;
    }
}
