// Stands in for the page renderers of Xamarin.Forms.Platform.Android: it follows which pages are on
// screen (main page, navigation stacks, modals, tabs, flyout, popups), sends them Appearing and
// Disappearing as they come and go, drops the modal stack when the main page is replaced, marks
// pages platform-enabled (Page.DisplayAlert waits for it), takes the alerts and action sheets
// pages send, opens a picker asked for focus and scrolls a carousel asked to.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace NorleTro.Platform
{
    sealed class Pages
    {
        static readonly ConditionalWeakTable<VisualElement, object> hooked = new ConditionalWeakTable<VisualElement, object>();

        List<Page> shown = new List<Page>();

        public Pages(Application app)
        {
            App = app;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (_, args) => Show(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (_, args) => Show(args));
            // As on Android, a new main page comes without the modal pages shown over the old one.
            app.PropertyChanged += (_, args) =>
            {
                if (args.PropertyName == nameof(Application.MainPage))
                {
                    for (int i = App.NavigationProxy.ModalStack.Count; i > 0; i--)
                    {
                        App.NavigationProxy.PopModalAsync(false);
                    }
                }
            };
        }

        public Application App { get; }

        /// <summary>Alerts and action sheets waiting for an answer, the last one on top.</summary>
        public List<object> Dialogs { get; } = new List<object>();

        /// <summary>A picker whose list of options is open (it was asked for focus).</summary>
        public Picker OpenPicker { get; private set; }

        /// <summary>The page filling the screen: the top modal, else the main page.</summary>
        public Page Root => App.NavigationProxy.ModalStack.LastOrDefault() ?? App.MainPage;

        /// <summary>The root and the pages shown inside it, down to the innermost one.</summary>
        public static List<Page> Chain(Page page)
        {
            var chain = new List<Page>();
            while (page != null)
            {
                chain.Add(page);
                page = page is IPageContainer<Page> container ? container.CurrentPage
                    : page is FlyoutPage flyout ? flyout.Detail
                    : page is MasterDetailPage master ? master.Detail
                    : null;
            }
            return chain;
        }

        /// <summary>The flyout (menu) page of the chain when it is open.</summary>
        public static Page OpenMenu(List<Page> chain)
        {
            foreach (var page in chain)
            {
                if (page is FlyoutPage flyout && flyout.IsPresented)
                {
                    return flyout.Flyout;
                }
                if (page is MasterDetailPage master && master.IsPresented)
                {
                    return master.Master;
                }
            }
            return null;
        }

        public static IEnumerable<Page> Popups() => PopupNavigation.Instance.PopupStack;

        // A dialog asked for from another thread shows on the UI thread.
        void Show(object dialog)
        {
            if (Device.IsInvokeRequired)
            {
                Device.BeginInvokeOnMainThread(() => Dialogs.Add(dialog));
            }
            else
            {
                Dialogs.Add(dialog);
            }
        }

        public void Close()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
        }

        /// <summary>
        /// Runs after each piece of UI work: pages that left the screen get Disappearing, pages that
        /// came get platform-enabled (which releases their queued alerts) and Appearing.
        /// </summary>
        public void Sync()
        {
            if (App.MainPage == null)
            {
                return;
            }
            Enable(App.MainPage);
            foreach (var modal in App.NavigationProxy.ModalStack)
            {
                Enable(modal);
            }
            var chain = Chain(Root);
            var visible = new List<Page>(chain);
            var menu = OpenMenu(chain);
            if (menu != null)
            {
                visible.Add(menu);
            }
            foreach (var popup in Popups())
            {
                Enable(popup);
                visible.Add(popup);
            }
            foreach (var page in Enumerable.Reverse(shown).Where(p => !visible.Contains(p)))
            {
                page.SendDisappearing();
            }
            foreach (var page in visible.Where(p => !shown.Contains(p)))
            {
                Hook(page);
                page.SendAppearing();
            }
            shown = visible;
            if (OpenPicker != null && !visible.Contains(PageOf(OpenPicker)))
            {
                ClosePicker();
            }
        }

        /// <summary>Sets IsFocused as the platform does, which raises Focused or Unfocused.</summary>
        public static void SetFocused(VisualElement element, bool focused)
        {
            if (element.IsFocused != focused)
            {
                element.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, focused);
            }
        }

        public void ClosePicker()
        {
            var picker = OpenPicker;
            OpenPicker = null;
            if (picker != null)
            {
                SetFocused(picker, false);
            }
        }

        /// <summary>
        /// Answers focus requests of the views under the element (a picker opens) and scroll
        /// requests of carousels (the position follows; an index out of range changes nothing).
        /// </summary>
        public void Hook(Element element)
        {
            if (element is VisualElement visual && !hooked.TryGetValue(visual, out _))
            {
                hooked.Add(visual, null);
                if (visual is Xamarin.Forms.CarouselView carousel)
                {
                    carousel.ScrollToRequested += (sender, args) =>
                    {
                        if (args.Mode == ScrollToMode.Position && args.Index >= 0 && args.Index < (carousel.ItemsSource?.Cast<object>().Count() ?? 0))
                        {
                            carousel.SetValueFromRenderer(Xamarin.Forms.CarouselView.PositionProperty, args.Index);
                        }
                    };
                }
                visual.FocusChangeRequested += (sender, args) =>
                {
                    var view = (VisualElement)sender;
                    SetFocused(view, args.Focus);
                    args.Result = true;
                    if (view is Picker picker)
                    {
                        if (args.Focus)
                        {
                            OpenPicker = picker;
                        }
                        else if (OpenPicker == picker)
                        {
                            OpenPicker = null;
                        }
                    }
                };
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (!(child is Page))
                {
                    Hook(child);
                }
            }
        }

        static Page PageOf(Element element)
        {
            while (element != null && !(element is Page))
            {
                element = element.Parent;
            }
            return (Page)element;
        }

        // A phone's renderer exists for every page in the app's stacks, tabs and flyouts.
        static void Enable(Page page)
        {
            page.IsPlatformEnabled = true;
            foreach (var child in ((IElementController)page).LogicalChildren.OfType<Page>())
            {
                Enable(child);
            }
            if (page is FlyoutPage flyout && flyout.Flyout != null)
            {
                Enable(flyout.Flyout);
            }
            if (page is MasterDetailPage master && master.Master != null)
            {
                Enable(master.Master);
            }
        }
    }
}
