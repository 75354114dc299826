/*
 * Builds the app's main tab bar, trims tabs according to the current program's settings and
 * appends a help tab. It exposes itself through a static instance so other code can switch tabs or
 * refresh the cart badge. Tab switches requested from outside are run later on the main thread.
 * UpdateBadge sums the cart's item amounts and, when asked, swaps the cart tab for a new cart page
 * that carries that count. On every tab change the handler sets the page title from the tab's
 * title, reloads user data on the home tab and sends an analytics event.
 */
using System;
using System.Linq;
using NorleTro.Models;
using NorleTro.Services;
using Plugin.Badge.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace NorleTro.Views
{
    public partial class MainPage_Tabbed : TabbedPage
    {
        /// <summary>
        /// Points at the most recently constructed page; it is assigned in the constructor, so
        /// calls made through it before any page exists find null.
        /// </summary>
        public static MainPage_Tabbed instance;
        public Color BadgeColor { get; private set; }
        public Color BadgeTextColor { get; private set; }
        public string Count { get; private set; }
        /// <summary>
        /// Holds the cart page that UpdateBadge puts in place of TabCarrito; while it is null,
        /// TabCarrito itself is the cart tab.
        /// </summary>
        ShoppingCartPage NavigationPageCarroCompra;
        int _count;
        public MainPage_Tabbed()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            instance = this;
            BadgeColor = Color.Red;
            BadgeTextColor = (Color)App.Current.Resources["BadgeTextColor"];
            Count = "1";
            this.CurrentPageChanged += MainPage_Tabbed_CurrentPageChanged;
            // Exactly one of the two home tabs survives: the benefits tab when the program's
            // default home is benefits, the products tab otherwise.
            if (App.CurrentProgram.HomeDefault == "HOME_BENEFICIOS")
            {
                Children.Remove(TabProductos);
            }
            else
            {
                Children.Remove(TabBeneficios);
            }
            // A program with this id gets neither a cart tab nor a catalog tab.
            if (App.CurrentProgram.IdPrograma == 53)
            {
                Children.Remove(TabCarrito);
                Children.Remove(TabCatalogo);
            }
            // Removing a page that is already gone, as after the check above, leaves Children
            // unchanged.
            if (App.CurrentProgram.MostrarWelcomeKit)
            {
                Children.Remove(TabCatalogo);
            }
            NavigationPage.SetHasNavigationBar(this, false);
            // The help tab is added after all removals, so it always sits at the last index; its
            // Title matches the "Ayuda" case in the page-changed handler.
            MasPage callMeasMasPage = new MasPage()
            {
                IconImageSource = "question.png",
                Title = "Ayuda"
            };
            this.Children.Add(callMeasMasPage);
        }
        /// <summary>
        /// Task.Run followed by BeginInvokeOnMainThread means the switch happens later on the UI
        /// thread, not before this method returns.
        /// </summary>
        public void SwitchingTabedPagePrincipal()
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Index 0 is the first tab left after the constructor's removals.
                    CurrentPage = this.Children[0];
                });
            });
        }
        public void SwitchingTabedPageCategoriaCatalogo()
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Index 1 is the second remaining tab, so which page it is depends on which
                    // tabs the constructor removed.
                    CurrentPage = this.Children[1];
                });
            });
        }
        public void UpdateBadge(bool UpdateLIst)
        {
            /*
             * Borra los contadores de todas las pestañas y asigna el del carrito
             */
            for (int i = 0; i < this.Children.Count; i++)
            {
                // Badges are cleared on every tab first, so afterwards at most the cart tab shows
                // a count.
                TabBadge.SetBadgeText(this.Children[i], "");
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                // A missing or empty cart only leaves the badges cleared.
                if(App.Cart != null && App.Cart.Items != null && App.Cart.Items.Count > 0)
                {
                    // The badge counts units, not distinct items: two lines with amounts 2 and 3
                    // give "5".
                    int count = App.Cart.Items.Sum(P => P.Amount);
                    // After the first replacement TabCarrito is no longer in Children, so the
                    // lookup uses the replacement page; -1, when the constructor removed the cart
                    // tab, skips the update.
                    int cartIndex = this.Children.IndexOf(NavigationPageCarroCompra ?? TabCarrito);
                    // When UpdateLIst is false nothing is set here, so the badges stay as cleared
                    // by the loop above.
                    if (UpdateLIst && cartIndex >= 0)
                    {
                        NavigationPageCarroCompra = new ShoppingCartPage()
                        {
                            IconImageSource = "ShopCartGray.png",
                            Title = "Carrito"
                        };
                        // The cart tab is replaced by a fresh page, so the badge is set on
                        // the new page, not on TabCarrito.
                        this.Children[cartIndex] = NavigationPageCarroCompra;
                        TabBadge.SetBadgeTextColor(NavigationPageCarroCompra, BadgeTextColor);
                        // The badge color comes from the PrimaryColor resource, not from the
                        // BadgeColor property.
                        TabBadge.SetBadgeColor(NavigationPageCarroCompra, (Color)Application.Current.Resources["PrimaryColor"]);
                        TabBadge.SetBadgeText(NavigationPageCarroCompra, count.ToString());
                    }
                }
                else
                {
                    TabBadge.SetBadgeText(TabCarrito, "");
                }
            });
        }
        /// <summary>
        /// Because this is async void, exceptions from the awaited data calls or the tracking call
        /// are caught below instead of reaching the event's raiser.
        /// </summary>
        async void MainPage_Tabbed_CurrentPageChanged(object sender, EventArgs e)
        {
            try
            {
                TabbedPage tabbedPage = (TabbedPage)sender;
                string nametagueo = "";

                // Dispatch is by the visible tab title, so a tab whose title matches no case falls
                // to default and keeps the current page title.
                switch (tabbedPage.CurrentPage.Title)
                {
                    case "Inicio":
                        Title = Constants.AppName;
                        nametagueo = "inicio";
                        if (App.CurrentProgram.HomeDefault == "HOME_BENEFICIOS")
                        {
                             var VM = ViewModels.MainPage_HomeBeneficiosViewModel.Instance;
                            // The argument is 7 on iOS and 4 on other platforms.
                            await VM.GetDataUser(Device.RuntimePlatform == "iOS" ? 7 : 4);
                        }
                        else
                            await ViewModels.MainPageViewModel.Instance.TraerInfoUsuarioActualizar(Device.RuntimePlatform == "iOS" ? 7 : 4);
                        break;
                    case "Catálogo":
                        Title = "Catalogo";
                        nametagueo = "catalogo";
                        break;
                    case "Carrito":
                        Title = "Carrito de compras";
                        nametagueo = "carrito";
                        break;
                    case "Perfil":
                        Title = "Mi Perfíl";
                        nametagueo = "cuenta";
                        break;
                    case "Ayuda":
                        Title = "Ayuda";
                        nametagueo = "ayuda";
                        break;
                    default:
                        break;
                }
                // The event is sent on every tab change; a title with no matching case sends an
                // empty text.
                GasCall.Track_Event("select_content", new System.Collections.Generic.Dictionary<string, string>
                {
                    {"ParameterTarget", "home" },
                    {"ParameterLocation", "menu_principal" },
                    {"ParameterType", "btn" },
                    {"ParameterText", nametagueo },
                    {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                });
            }
            catch (Exception)
            {
                // A failure in the switch, the data reload or the tracking call only blanks the
                // title.
                this.Title = "";
            }
        }
    }
}
