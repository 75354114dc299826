/*
 * Turns a notification's Redirection value into a screen change, by two routes.
 * HandleNotificationOpened reads the payload of an opened push notification, stores it in
 * App.NotificationData when no user is logged in, and otherwise builds a page instance and hands
 * it to App.GotoPage. CrearObjetoRedireccion maps the same keys to a page name and navigates
 * through Prism's INavigationService. Both take the menu title from App.CurrentProgram.MenusAcceso
 * when a matching entry exists, and fall back to a fixed Spanish title.
 */
using Com.OneSignal.Abstractions;
using Microsoft.AppCenter.Crashes;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTro.Models;
using NorleTro.Models.Enums;
using NorleTro.Views;
using Xamarin.Forms;
namespace NorleTro.Util {
    public class NotificationRedirection {
        public Dictionary<string, object> NotificationData { get; set; }
        /// <summary>
        /// Any exception inside, including from a null payload or a null App.CurrentProgram, is
        /// reported to App Center Crashes instead of leaving this method.
        /// </summary>
        public void HandleNotificationOpened(OSNotificationOpenedResult result) {
            App app = Prism.PrismApplicationBase.Current as App;
            Console.WriteLine(Json.Serialize(result));
            try
            {
                Dictionary<string, object> additionalata = result.notification.payload.additionalData;
                if (additionalata != null && additionalata.Count > 0)
                {
                    // With no logged-in account the payload is only stored on App.NotificationData
                    // and no navigation happens.
                    if (App.CurrentUserAccount == null)
                    {
                        App.NotificationData = additionalata;
                    }
                    else
                    {
                        // A payload without a Redirection key is ignored.
                        if (!additionalata.TryGetValue("Redirection", out object notification))
                            return;
                        string TituloandAppMenu = "";
                        // Lower-casing makes the switch and the menu lookup case-insensitive, so
                        // "Misiones" and "misiones" both reach the misiones case.
                        string redirect = notification.ToString().ToLower();
                        if (App.CurrentProgram.MenusAcceso != null)
                        {
                            // Picks the text of the first access menu whose PageName, lower-cased,
                            // equals the redirect value; with no match it stays null and the case
                            // uses its own default title.
                            TituloandAppMenu = App.CurrentProgram.MenusAcceso.FirstOrDefault(a => a.PageName.ToLower() == redirect)?.MenuTexto;
                        }
                        ContentPage page = new ContentPage();
                        // validacion turns false only for unknown redirect values, so the
                        // placeholder ContentPage is never passed to GotoPage.
                        bool validacion = true;
                        switch (redirect)
                        {
                            case "misiones":
                                int ModelMission = 0;
                                // FirstValue carries the mission id; if it is missing or not an
                                // integer ModelMission ends at 0, e.g. "42" gives 42 and "abc"
                                // gives 0.
                                if (additionalata.TryGetValue("FirstValue", out object misionesId))
                                {
                                    int.TryParse(misionesId.ToString(), out ModelMission);
                                }
                                var ParamMissionsPage = new NavigationParameters {
                                        { "TitleMenu", string.IsNullOrEmpty(TituloandAppMenu) ? "Misiones" : TituloandAppMenu },
                                        { "IdMision", ModelMission }
                                    };
                                page = new MissionsPage(ParamMissionsPage);
                                break;
                            case "widgets":
                                string StrText = "";
                                if (additionalata.TryGetValue("FirstValue", out object notificationsFirstValue))
                                {
                                    StrText = notificationsFirstValue.ToString();
                                }
                                // Unlike the other cases, the widgets page always gets the fixed
                                // title and ignores the menu text.
                                var ParamNews2Page = new NavigationParameters {
                                        { "TitleMenu", "Nuevos servicios" },
                                        { "TitleWidgets", StrText }
                                    };
                                page = new NewsPageWidget2(ParamNews2Page);
                                break;
                            case "noticias":
                                string NewsTitle = "";
                                if (additionalata.TryGetValue("FirstValue", out object notifications))
                                {
                                    NewsTitle = notifications.ToString();
                                }
                                var ParamNewsPage = new NavigationParameters {
                                        { "TitleMenu", string.IsNullOrEmpty(TituloandAppMenu) ? "Noticias" : TituloandAppMenu },
                                        { "TitleNews", NewsTitle }
                                    };
                                page = new NewsPage(ParamNewsPage);
                                break;
                            case "catalogo":
                                // Catalog pushes no page: it sets the RedirectionNotification
                                // property flag, resets navigation to the category catalog through
                                // App.Instance and clears IsShowUpdatedLastVersion.
                                Xamarin.Forms.Application.Current.Properties["RedirectionNotification"] = true;
                                App.Instance.ClearNavigationToCategoryCatalog();
                                App.IsShowUpdatedLastVersion = false;
                                break;
                            case "facturas":
                                // Bills always open with Conceptos.OCR as the concept; the
                                // payload's FirstValue is not read.
                                var ParamBillsPaymentsPage = new NavigationParameters {
                                        { "TitleMenu", string.IsNullOrEmpty(TituloandAppMenu) ? "Facturas" : TituloandAppMenu },
                                        { "Concepto", Conceptos.OCR  }
                                    };
                                page = new BillsDetailPage(ParamBillsPaymentsPage);
                                break;
                            case "pedidos":
                                page = new ExpensesPage();
                                break;
                            default:
                                validacion = false;
                                break;
                        }
                        // Catalog has already navigated and unknown values must not show the empty
                        // page, so only the remaining cases reach GotoPage.
                        if (!redirect.Equals("catalogo") && validacion)
                        {
                            app.GotoPage(page);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Crashes.TrackError(err);
            }
        }
        /// <summary>
        /// Unlike the handler, redirection is matched case-sensitively, and the menu lookup
        /// compares PageName with the page name itself (for example "MissionsPage"), not with the
        /// redirection key. An unmatched value leaves pantalla and TitleMenu empty.
        /// </summary>
        public void CrearObjetoRedireccion(INavigationService navigationService, string redirection, string firstvalue) {
            string pantalla = "";
            string TitleMenu = "";
            NavigationParameters modelrediretion = new NavigationParameters();
            switch (redirection) {
                case "misiones":
                    pantalla = "MissionsPage";
                    TitleMenu = "Misiones";
                    if (!string.IsNullOrEmpty(firstvalue)) {
                        // int.Parse throws here for a non-numeric firstvalue, and nothing in this
                        // method catches it.
                        modelrediretion.Add("IdMision", int.Parse(firstvalue));
                    }
                    break;
                case "noticias":
                    pantalla = "NewsPage";
                    TitleMenu = "Noticias";
                    if (!string.IsNullOrEmpty(firstvalue)) {
                        modelrediretion.Add("TitleNews", firstvalue);
                    }
                    break;
                case "widgets":
                    pantalla = "NewsPageWidget2";
                    TitleMenu = "Wigets";
                    if (!string.IsNullOrEmpty(firstvalue)) {
                        modelrediretion.Add("TitleWidgets", firstvalue);
                    }
                    break;
                case "catalogo":
                    // Catalog sets no fallback title, so TitleMenu stays empty unless a menu entry
                    // named CategoryCatalogPage exists.
                    pantalla = "CategoryCatalogPage";
                    break;
                case "facturas":
                    pantalla = "BillsDetailPage";
                    TitleMenu = "Facturas";
                    modelrediretion.Add("Concepto", Conceptos.OCR);
                    break;
                case "pedidos":
                    pantalla = "ExpensesPage";
                    TitleMenu = "Mis pedidos";
                    break;
            }
            // MenusAcceso may be null; the null-conditional chain then yields null and the fixed
            // title is used.
            var TituloAndAppMenu = App.CurrentProgram.MenusAcceso?.FirstOrDefault(a => a.PageName == pantalla.ToString())?.MenuTexto;
            modelrediretion.Add("TitleMenu", string.IsNullOrEmpty(TituloAndAppMenu) ? TitleMenu : TituloAndAppMenu);
            // The navigation task is not awaited, so this method returns before navigation
            // completes.
            navigationService.NavigateAsync(pantalla, modelrediretion);
        }
    }
}
