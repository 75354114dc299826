// Stands in for the phone's display: reads what is on screen (page, menu, popups, open picker,
// alert) into plain text, an image of a file or resource as its file name, and notes every element a
// user could act on (a Target) for the commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;
using DLToolkit.Forms.Controls;
using LabelHtml.Forms.Plugin.Abstractions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace NorleTro.Platform
{
    /// <summary>Something on screen a command can act on.</summary>
    sealed class Target
    {
        public string Kind;
        public string Label;
        public List<string> Names = new List<string>();
        public List<string> Texts = new List<string>();
        public int Item;
        public object Source;
        public bool Enabled = true;
        public bool Hidden;
        public Action Tap;
        public Action<string> Type;
        public int Count;
        public Action<int> Pick;
    }

    /// <summary>One part of the screen (page, menu, popup, picker, alert) and its targets.</summary>
    sealed class Layer
    {
        public string Kind;
        public object Source;
        public List<Target> Targets = new List<Target>();
    }

    sealed class Reader
    {
        static readonly ConditionalWeakTable<Element, Dictionary<object, View>> itemViews = new ConditionalWeakTable<Element, Dictionary<object, View>>();

        readonly StringBuilder text = new StringBuilder();
        readonly List<string> parts = new List<string>();
        readonly List<List<string>> sinks = new List<List<string>>();
        Layer layer;
        int item;
        int tapDepth;
        bool hidden;
        // The text of the last plain label read: an input with no placeholder or name is known by it.
        string lastLabel;

        public List<Layer> Layers { get; } = new List<Layer>();

        public string Text => text.ToString();

        public static Reader Read(Pages pages)
        {
            var reader = new Reader();
            var root = pages.Root;
            if (root == null)
            {
                reader.Layers.Add(new Layer { Kind = "page" });
                reader.text.AppendLine("== (no page) ==");
                return reader;
            }
            var chain = Pages.Chain(root);
            reader.ReadPage(chain);
            var menu = Pages.OpenMenu(chain);
            if (menu != null)
            {
                reader.ReadLayer("menu", menu);
            }
            foreach (var popup in Pages.Popups())
            {
                reader.ReadLayer("popup", popup);
            }
            if (pages.OpenPicker != null)
            {
                reader.ReadPicker(pages.OpenPicker);
            }
            if (pages.Dialogs.Count > 0)
            {
                reader.ReadDialog(pages.Dialogs[pages.Dialogs.Count - 1]);
            }
            return reader;
        }

        public static string Clean(string value) => value == null ? null : Regex.Replace(value.Trim(), @"\s*\n\s*", " / ");

        static string Heading(string kind, Page page) => "== " + kind + " " + Name(page) + (string.IsNullOrWhiteSpace(page.Title) ? "" : ": " + Clean(page.Title)) + " ==";

        // A page's class, or for a plain ContentPage holding a view of the app (a Prism dialog), the view's.
        static string Name(Page page)
        {
            var content = (page as ContentPage)?.Content;
            return page.GetType() == typeof(ContentPage) && content != null && content.GetType().Assembly != typeof(View).Assembly ? content.GetType().Name : page.GetType().Name;
        }

        void ReadPage(List<Page> chain)
        {
            var leaf = chain[chain.Count - 1];
            var titled = chain.LastOrDefault(p => !string.IsNullOrWhiteSpace(p.Title)) ?? leaf;
            layer = new Layer { Kind = "page", Source = leaf };
            Layers.Add(layer);
            text.AppendLine("== " + Name(leaf) + (string.IsNullOrWhiteSpace(titled.Title) ? "" : ": " + Clean(titled.Title)) + " ==");
            foreach (var tabbed in chain.OfType<TabbedPage>())
            {
                var tabs = new List<string>();
                foreach (var child in tabbed.Children)
                {
                    var title = Clean(child.Title) ?? child.GetType().Name;
                    var badge = Badges.Of(child);
                    tabs.Add((child == tabbed.CurrentPage ? "[" + title + "]" : title) + (string.IsNullOrEmpty(badge) ? "" : " (" + badge + ")"));
                    var page = child;
                    Add(new Target { Kind = "tab", Label = title, Names = { title }, Tap = () => tabbed.CurrentPage = page });
                }
                text.AppendLine("tabs: " + string.Join(" | ", tabs));
            }
            foreach (var page in chain)
            {
                if ((page is FlyoutPage || page is MasterDetailPage) && Pages.OpenMenu(chain) == null)
                {
                    Emit(Add(new Target { Kind = "tool", Label = "menu", Names = { "menu" }, Tap = () => page.SetValue(page is FlyoutPage ? FlyoutPage.IsPresentedProperty : MasterDetailPage.IsPresentedProperty, true) }));
                }
            }
            foreach (var tool in chain.SelectMany(p => p.ToolbarItems).Distinct())
            {
                var icon = FileOf(tool.IconImageSource);
                var name = Clean(tool.Text) ?? (IsGlyph(icon) ? null : icon) ?? tool.StyleId ?? CommandName(tool.Command, tool.BindingContext) ?? icon ?? "tool";
                var badge = Badges.Of(tool);
                var target = new Target { Kind = "tool", Label = name, Enabled = tool.IsEnabled, Tap = () => ((IMenuItemController)tool).Activate() };
                target.Names.AddRange(new[] { name, tool.StyleId, tool.AutomationId, FileOf(tool.IconImageSource) });
                Emit(Add(target) + (string.IsNullOrEmpty(badge) ? "" : " " + badge));
            }
            if (leaf.IsBusy)
            {
                Emit("(busy)");
            }
            Body(leaf);
        }

        void ReadLayer(string kind, Page page)
        {
            layer = new Layer { Kind = kind, Source = page };
            Layers.Add(layer);
            text.AppendLine(Heading(kind, page));
            if (page is PopupPage popup)
            {
                layer.Targets.Add(new Target { Kind = "tap", Label = "background", Names = { "background" }, Tap = () => popup.SendBackgroundClick() });
            }
            Body(page);
        }

        void Body(Page page)
        {
            foreach (var child in ((IElementController)page).LogicalChildren)
            {
                if (!(child is Page))
                {
                    Walk(child);
                }
            }
            Flush();
        }

        void ReadPicker(Picker picker)
        {
            layer = new Layer { Kind = "picker", Source = picker };
            Layers.Add(layer);
            text.AppendLine("== picker " + PickerName(picker) + " ==");
            for (int i = 0; i < picker.Items.Count; i++)
            {
                text.AppendLine((i == picker.SelectedIndex ? "> " : "  ") + (i + 1) + ". " + Clean(picker.Items[i]));
            }
        }

        void ReadDialog(object dialog)
        {
            layer = new Layer { Kind = "dialog", Source = dialog };
            Layers.Add(layer);
            IEnumerable<string> buttons;
            switch (dialog)
            {
                case AlertArguments alert:
                    text.AppendLine("== alert" + (string.IsNullOrWhiteSpace(alert.Title) ? "" : ": " + Clean(alert.Title)) + " ==");
                    AppendIf(alert.Message);
                    buttons = new[] { alert.Accept, alert.Cancel };
                    break;
                default:
                    var sheet = (ActionSheetArguments)dialog;
                    text.AppendLine("== sheet" + (string.IsNullOrWhiteSpace(sheet.Title) ? "" : ": " + Clean(sheet.Title)) + " ==");
                    buttons = Buttons(sheet);
                    break;
            }
            text.AppendLine("answer: " + string.Join(" ", buttons.Where(b => !string.IsNullOrEmpty(b)).Select(b => "[" + Clean(b) + "]")));
        }

        public static IEnumerable<string> Buttons(ActionSheetArguments sheet) => (sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { sheet.Destruction, sheet.Cancel });

        void AppendIf(string line)
        {
            if (!string.IsNullOrWhiteSpace(line))
            {
                text.AppendLine(Clean(line));
            }
        }

        // Parts of the screen: one per line, or joined on one line inside a list item.
        void Emit(string part)
        {
            if (!hidden && !string.IsNullOrWhiteSpace(part))
            {
                parts.Add(part);
            }
        }

        void Flush()
        {
            foreach (var part in parts)
            {
                text.AppendLine(part);
            }
            parts.Clear();
        }

        string Add(Target target)
        {
            target.Item = item;
            target.Hidden = hidden;
            target.Names.Add(target.Label);
            target.Names.RemoveAll(string.IsNullOrWhiteSpace);
            layer.Targets.Add(target);
            return "[" + target.Kind + " " + target.Label + "]" + (target.Enabled ? "" : " (disabled)");
        }

        void Walk(Element element)
        {
            var wasHidden = hidden;
            // An invisible element is still walked, so its targets are recorded with Hidden set
            // but are not printed. On a device an invisible view takes no taps at all.
            if (element is VisualElement visual && !visual.IsVisible)
            {
                hidden = true;
            }
            try
            {
                Visit(element);
            }
            finally
            {
                hidden = wasHidden;
            }
        }

        void Visit(Element element)
        {
            switch (element)
            {
                case Picker picker:
                    ReadPicker(picker, hidden);
                    return;
                case Label label:
                    ReadLabel(label);
                    return;
                case InputView input:
                    ReadInput(input);
                    return;
                case Button button:
                    Emit(Add(Named(new Target { Kind = "button", Enabled = button.IsEnabled, Tap = button.SendClicked }, button, Clean(button.Text), button.Command)));
                    return;
                case ImageButton imageButton:
                    Emit(Add(Named(new Target { Kind = "button", Enabled = imageButton.IsEnabled, Tap = imageButton.SendClicked }, imageButton, null, imageButton.Command)));
                    return;
                case Switch toggle:
                    Emit(Add(Named(new Target { Kind = "switch", Enabled = toggle.IsEnabled, Tap = () => toggle.IsToggled = !toggle.IsToggled }, toggle, null, null)) + (toggle.IsToggled ? " on" : " off"));
                    return;
                case Slider slider:
                    Emit(Add(Named(new Target { Kind = "slider", Enabled = slider.IsEnabled, Type = v => slider.Value = double.Parse(v, System.Globalization.CultureInfo.InvariantCulture) }, slider, null, null))
                        + " " + slider.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    return;
                case CheckBox check:
                    Emit(Add(Named(new Target { Kind = "check", Enabled = check.IsEnabled, Tap = () => check.IsChecked = !check.IsChecked }, check, null, null)) + (check.IsChecked ? " on" : " off"));
                    return;
                case ZXing.Net.Mobile.Forms.ZXingBarcodeImageView code:
                    Emit("[" + code.BarcodeFormat + " " + code.BarcodeValue + "]");
                    return;
                case WebView web:
                    // A page of markup shows the address of the frame it plays (a video's iframe), if any.
                    var frame = Regex.Match((web.Source as HtmlWebViewSource)?.Html ?? "", "<iframe[^>]* src='([^']*)'").Groups[1].Value;
                    // No page is rendered, unlike a device's web view. Only the URL of a URL
                    // source is shown, or for inline HTML the src of its first single-quoted
                    // iframe, or "page".
                    Emit("[web " + ((web.Source as UrlWebViewSource)?.Url ?? (frame == "" ? "page" : "page " + frame)) + "]");
                    return;
                case Xamarin.Forms.Maps.Map map:
                    // No map is drawn, unlike a device. Only a marker line is shown, followed by
                    // one line per pin label.
                    Emit("[map]");
                    foreach (var pin in map.Pins)
                    {
                        Emit("pin " + Clean(pin.Label));
                    }
                    return;
                case ActivityIndicator indicator:
                    Emit(indicator.IsRunning ? "(busy)" : null);
                    return;
            }
            if (hidden)
            {
                Children(element);
                return;
            }
            if (element is ListView listView)
            {
                ReadListView(listView);
                return;
            }
            if (element is ItemsView itemsView)
            {
                ReadItemsView(itemsView);
                return;
            }
            if (element is Layout<View> layout && BindableLayout.GetItemsSource(layout) != null)
            {
                ReadList(layout, layout.Children.Cast<object>().ToList(), -1, (n, content) => ReadContent(content), n =>
                {
                    var tap = TapOf(layout.Children[n]);
                    if (tap == null)
                    {
                        throw new CommandException("the items of this list are not selectable");
                    }
                    tap.SendTapped(layout.Children[n]);
                });
                return;
            }
            var gesture = TapOf(element);
            if (gesture != null)
            {
                ReadTappable((View)element, gesture);
                return;
            }
            if (element is Image image && ImageFile(image.Source) is string file)
            {
                Emit(tapDepth == 0 ? "[image " + file + "]" : null);
                return;
            }
            Children(element);
        }

        // The name of an image's file or embedded resource ("resource://NorleTro.Images.RecaptchaNum_4.png"
        // is RecaptchaNum_4.png); a web image has none.
        static string ImageFile(ImageSource source)
        {
            var path = (source as FileImageSource)?.File ?? (source is UriImageSource uri && uri.Uri != null && !uri.Uri.Scheme.StartsWith("http") ? uri.Uri.OriginalString : null);
            return string.IsNullOrEmpty(path) ? null : Regex.Match(path, @"[^./\\:]+(\.[^./\\]+)?$").Value;
        }

        void Children(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                Walk(child);
            }
        }

        static string TextOf(Label label)
        {
            var value = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
            if (label is HtmlLabel && value != null)
            {
                value = WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(value, @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase), "<[^>]*>", ""));
            }
            return Clean(value);
        }

        void ReadLabel(Label label)
        {
            var value = TextOf(label);
            if (string.IsNullOrEmpty(value) || hidden)
            {
                return;
            }
            var gesture = TapOf(label);
            if (gesture != null)
            {
                ReadTappable(label, gesture);
                return;
            }
            foreach (var sink in sinks)
            {
                sink.Add(value);
            }
            if (tapDepth == 0)
            {
                Emit(value);
            }
            lastLabel = value;
        }

        void ReadInput(InputView input)
        {
            var entry = input as Entry;
            var target = new Target { Kind = entry != null ? "entry" : "editor", Enabled = input.IsEnabled && !input.IsReadOnly };
            target.Label = Clean(input.Placeholder) ?? input.StyleId ?? input.AutomationId ?? lastLabel ?? target.Kind;
            target.Names.AddRange(new[] { Clean(input.Placeholder), input.StyleId, input.AutomationId, target.Kind });
            lastLabel = null;
            // As a keyboard does: the field is cleared, then gets one character at a time (each
            // raising TextChanged), up to its MaxLength.
            target.Type = value =>
            {
                Pages.SetFocused(input, true);
                if (!string.IsNullOrEmpty(input.Text))
                {
                    input.Text = "";
                }
                // Characters are appended one at a time and any beyond MaxLength are dropped, so
                // typing "abcde" into a field with MaxLength 3 leaves "abc". Each append raises
                // TextChanged with the text so far.
                foreach (var c in value)
                {
                    if ((input.Text ?? "").Length < input.MaxLength)
                    {
                        input.Text += c;
                    }
                }
                // Completed is sent only when the entry has a ReturnCommand or a Completed
                // handler, which is read by reflection from the entry's private field. On a
                // device, pressing return raises it either way, but with no listener nothing
                // observable differs.
                if (entry != null && (entry.ReturnCommand != null || typeof(Entry).GetField("Completed", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(entry) != null))
                {
                    entry.SendCompleted();
                }
                Pages.SetFocused(input, false);
            };
            var value = input.Text ?? "";
            Emit(Add(target) + (value.Length == 0 ? "" : " " + (entry != null && entry.IsPassword ? new string('*', value.Length) : Clean(value))));
        }

        void ReadPicker(Picker picker, bool isHidden)
        {
            var target = new Target { Kind = "picker", Source = picker, Label = PickerName(picker), Enabled = picker.IsEnabled, Count = picker.Items.Count };
            target.Names.AddRange(new[] { Clean(picker.Title), picker.StyleId, picker.AutomationId });
            target.Pick = n => picker.SelectedIndex = n;
            var shown = Add(target);
            if (!isHidden)
            {
                var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? " " + Clean(picker.Items[picker.SelectedIndex]) : "";
                Emit(shown + selected);
            }
        }

        static string PickerName(Picker picker) => Clean(picker.Title) ?? picker.StyleId ?? picker.AutomationId ?? "picker";

        void ReadTappable(View view, TapGestureRecognizer gesture)
        {
            var target = new Target { Kind = "tap", Enabled = view.IsEnabled, Tap = () => gesture.SendTapped(view) };
            var index = parts.Count;
            parts.Add(null);
            sinks.Add(target.Texts);
            tapDepth++;
            if (view is Label label)
            {
                var value = TextOf(label);
                foreach (var sink in sinks)
                {
                    sink.Add(value);
                }
            }
            else
            {
                Children(view);
            }
            tapDepth--;
            sinks.Remove(target.Texts);
            Named(target, view, target.Texts.Count > 0 ? string.Join(" ", target.Texts) : null, gesture.Command, gesture.BindingContext);
            parts[index] = Add(target);
        }

        static Target Named(Target target, VisualElement element, string text, ICommand command, object context = null)
        {
            // An icon font's glyph (private use area) tells a reader nothing: the name goes first, the glyph stays a name.
            var shown = IsGlyph(text) ? null : text;
            var file = FileOf(element.GetType().GetProperty("Source")?.GetValue(element)) ?? FirstImage(element);
            target.Label = shown ?? element.StyleId ?? element.AutomationId ?? (IsGlyph(file) ? null : file)
                ?? CommandName(command, context ?? element.BindingContext) ?? text ?? file ?? target.Kind;
            target.Names.AddRange(new[] { element.StyleId, element.AutomationId, text, file });
            return target;
        }

        static bool IsGlyph(string text) => !string.IsNullOrWhiteSpace(text) && text.All(c => char.IsWhiteSpace(c) || (c >= '\uE000' && c <= '\uF8FF'));

        static string FirstImage(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                var file = FileOf(child.GetType().GetProperty("Source")?.GetValue(child)) ?? FirstImage(child);
                if (file != null)
                {
                    return file;
                }
            }
            return null;
        }

        static string FileOf(object source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return System.IO.Path.GetFileNameWithoutExtension(file.File);
                case UriImageSource uri:
                    return uri.Uri == null ? null : System.IO.Path.GetFileNameWithoutExtension(uri.Uri.AbsolutePath);
                case FontImageSource font:
                    return font.Glyph;
                case string name:
                    return System.IO.Path.GetFileNameWithoutExtension(name);
                default:
                    return null;
            }
        }

        static string CommandName(ICommand command, object context)
        {
            if (command == null || context == null)
            {
                return null;
            }
            var property = context.GetType().GetProperties().FirstOrDefault(p => typeof(ICommand).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0 && ReferenceEquals(p.GetValue(context), command));
            return property?.Name;
        }

        static TapGestureRecognizer TapOf(Element element) => (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();

        void ReadListView(ListView listView)
        {
            var cells = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
            if (listView is FlowListView flow)
            {
                // Rows of FlowColumnCount items: each item's view is a list item.
                var views = Enumerable.Range(0, cells.Count).SelectMany(i => ((IElementController)((ViewCell)cells[i]).View)?.LogicalChildren ?? (IEnumerable<Element>)Array.Empty<Element>()).Cast<object>().ToList();
                ReadList(flow, views, -1, (n, view) => ReadContent(view), n => flow.FlowPerformTap(views[n], ((View)views[n]).BindingContext));
                return;
            }
            var count = cells.Count;
            if (listView.HeaderElement != null)
            {
                Walk(listView.HeaderElement);
            }
            // Every cell of the list is read, including rows a device would keep scrolled out of
            // view.
            var rows = Enumerable.Range(0, count).Select(i => (object)cells[i]).ToList();
            var selected = rows.FindIndex(c => ((Cell)c).BindingContext != null && ((Cell)c).BindingContext == listView.SelectedItem);
            ReadList(listView, rows, selected, (n, cell) => ReadCell((Cell)cell), n => listView.NotifyRowTapped(n, (Cell)rows[n]));
            if (listView.FooterElement != null)
            {
                Walk(listView.FooterElement);
            }
        }

        void ReadCell(Cell cell)
        {
            switch (cell)
            {
                case ViewCell viewCell:
                    Walk(viewCell.View);
                    break;
                case TextCell textCell:
                    ReadText(textCell.Text);
                    ReadText(textCell.Detail);
                    break;
                case SwitchCell switchCell:
                    ReadText(switchCell.Text);
                    Emit(Add(new Target { Kind = "switch", Label = Clean(switchCell.Text) ?? "switch", Tap = () => switchCell.On = !switchCell.On }) + (switchCell.On ? " on" : " off"));
                    break;
                case EntryCell entryCell:
                    Emit(Add(new Target { Kind = "entry", Label = Clean(entryCell.Label ?? entryCell.Placeholder) ?? "entry", Type = value => entryCell.Text = value }) + " " + entryCell.Text);
                    break;
            }
        }

        void ReadText(string value)
        {
            value = Clean(value);
            if (!string.IsNullOrEmpty(value))
            {
                foreach (var sink in sinks)
                {
                    sink.Add(value);
                }
                Emit(value);
            }
        }

        void ReadItemsView(ItemsView itemsView)
        {
            var items = (itemsView.ItemsSource ?? Enumerable.Empty<object>()).Cast<object>().ToList();
            var views = ItemViews(itemsView, items, itemsView.ItemTemplate, itemsView.AddLogicalChild, itemsView.RemoveLogicalChild);
            int selected = -1;
            Action<int> pick;
            if (itemsView is Xamarin.Forms.CarouselView carousel)
            {
                selected = carousel.Position;
                pick = n => carousel.Position = n;
            }
            else if (itemsView is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None)
            {
                selected = items.IndexOf(selectable.SelectedItem);
                pick = n =>
                {
                    if (selectable.SelectionMode == SelectionMode.Multiple)
                    {
                        selectable.SelectedItems.Add(items[n]);
                    }
                    else
                    {
                        selectable.SelectedItem = items[n];
                    }
                };
            }
            else
            {
                pick = n => throw new CommandException("the items of this list are not selectable");
            }
            if (items.Count == 0 && itemsView.EmptyView != null)
            {
                var list = Add(new Target { Kind = "list", Label = ListName(itemsView), Count = items.Count });
                if (itemsView.EmptyView is View empty)
                {
                    Emit(list);
                    Walk(empty);
                }
                else
                {
                    Emit(list + " " + Clean(itemsView.EmptyView.ToString()));
                }
                return;
            }
            ReadList(itemsView, items, selected, (n, value) => ReadContent(views[n]), pick);
        }

        /// <summary>
        /// The view shown for each item: made once from the template (or its selector) with the item
        /// as binding context, parented to the list, and kept while the item stays in the list.
        /// </summary>
        public static List<Element> ItemViews(Element list, List<object> items, DataTemplate template, Action<Element> adopt, Action<Element> drop)
        {
            // Views are cached per list and keyed by the item itself, using the dictionary's
            // default equality, with a null item keyed by the list. Items that compare equal
            // therefore share one view. Android's CollectionView instead reuses a small set of
            // views as items scroll.
            var cache = itemViews.GetOrCreateValue(list);
            var views = new List<Element>();
            foreach (var value in items)
            {
                var key = value ?? list;
                if (!cache.TryGetValue(key, out var view))
                {
                    var chosen = template is DataTemplateSelector selector ? selector.SelectTemplate(value, list) : template;
                    var content = chosen?.CreateContent();
                    view = content is ViewCell cell ? cell.View : content as View ?? new Label { Text = value?.ToString() };
                    view.BindingContext = value;
                    adopt(view);
                    cache[key] = view;
                }
                views.Add(view);
            }
            foreach (var gone in cache.Where(p => !views.Contains(p.Value)).ToList())
            {
                cache.Remove(gone.Key);
                drop(gone.Value);
            }
            return views;
        }

        void ReadContent(object content)
        {
            if (content is Element element)
            {
                Walk(element);
            }
            else
            {
                ReadText(content?.ToString());
            }
        }

        static string ListName(VisualElement list) => list.StyleId ?? list.AutomationId;

        /// <summary>
        /// A numbered list: a line for the list, then a line per item with its parts joined by " | "
        /// ("> " marks the selected or current item). Inside an item, a list's items are just parts.
        /// </summary>
        void ReadList(VisualElement list, IList rows, int selected, Action<int, object> readItem, Action<int> pick)
        {
            if (item > 0 || tapDepth > 0)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    readItem(i, rows[i]);
                }
                return;
            }
            var number = layer.Targets.Count(t => t.Kind == "list") + 1;
            var target = new Target { Kind = "list", Label = ListName(list) ?? number.ToString(), Count = rows.Count, Enabled = list.IsEnabled, Pick = pick };
            target.Names.Add(number.ToString());
            Emit(Add(target) + (rows.Count == 0 ? " (empty)" : ""));
            Flush();
            for (int i = 0; i < rows.Count; i++)
            {
                item = i + 1;
                var row = new Target { Kind = "row", Label = item.ToString(), Enabled = list.IsEnabled };
                var n = i;
                row.Tap = () => pick(n);
                Add(row);
                sinks.Add(row.Texts);
                readItem(i, rows[i]);
                sinks.Remove(row.Texts);
                text.AppendLine((i == selected ? "> " : "  ") + item + ". " + string.Join(" | ", parts));
                parts.Clear();
            }
            item = 0;
        }
    }

    /// <summary>A command the screen could not carry out (unknown target, disabled, out of range).</summary>
    public sealed class CommandException : Exception
    {
        public CommandException(string message) : base(message)
        {
        }
    }
}
