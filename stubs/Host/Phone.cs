// Stand-in for the phone and its renderer: it starts the app, shows the page on screen as text and
// passes on a user's commands. No part of it is the app's.
using System.Globalization;
using System.Text;
using TigerNutrition;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Labs.Services.Geolocation;
using Xamarin.Forms.Maps;

namespace Host
{
    public class Phone
    {
        static Phone? current;
        static readonly object alerts = new object();

        static readonly Clipboard clipboard = new Clipboard();

        readonly MainThread mainThread = new MainThread();
        readonly StringBuilder output = new StringBuilder();
        readonly HashSet<VisualElement> hooked = new HashSet<VisualElement>();
        Page? shown;
        VisualElement? focused;

        static Phone()
        {
            Device.Info = new Screen();
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<IGeolocator>(new Geolocator());
            DependencyService.RegisterSingleton<IClipboard>(clipboard);
            // An alert is printed and takes its first button.
            MessagingCenter.Subscribe<Page, AlertArguments>(alerts, Page.AlertSignalName, (page, alert) =>
            {
                current!.output.AppendLine($"alert: {alert.Title}: {alert.Message} [{alert.Accept ?? alert.Cancel}]");
                // With an accept button the result is true, and with only a cancel button it is
                // false, as if that button were pressed; on a device the alert waits for the user
                // to choose.
                alert.SetResult(alert.Accept != null);
            });
        }

        /// <summary>
        /// Starts the app as "Android" or "iOS", its requests sent to the setting TIGERNUTRITION_SERVER
        /// (by default the stand-in server on 127.0.0.1).
        /// </summary>
        public Phone(string platform)
        {
            current = this;
            Device.PlatformServices = new PlatformServices(platform, mainThread);
            Remote.Server = Environment.GetEnvironmentVariable("TIGERNUTRITION_SERVER") ?? "http://127.0.0.1:5080";
            mainThread.Run(() => new App());
            Appear();
        }

        /// <summary>
        /// As a renderer does, tells the pages when the one on screen changes.
        /// </summary>
        void Appear()
        {
            while (shown != Page)
            {
                var previous = shown;
                shown = Page;
                mainThread.Run(() =>
                {
                    previous?.SendDisappearing();
                    // On a device the renderer sets IsPlatformEnabled when it builds the page's
                    // native view. Nothing is built here, so the flag is set by hand before
                    // Appearing is sent.
                    shown.IsPlatformEnabled = true;
                    shown.SendAppearing();
                });
            }
        }

        public Page Page => Leaf(Application.Current.MainPage);

        static Page Leaf(Page page) => page switch
        {
            MasterDetailPage container => Leaf(container.Detail),
            NavigationPage navigation => Leaf(navigation.CurrentPage),
            TabbedPage tabs => Leaf(tabs.CurrentPage),
            _ => page
        };

        /// <summary>
        /// Runs one command, then prints what it brought up and the page on screen.
        /// </summary>
        public string Send(string command)
        {
            var words = command.Split(' ', 2);
            var text = words.Length > 1 ? words[1] : "";
            try
            {
                mainThread.Run(() =>
                {
                    switch (words[0])
                    {
                        case "": break;
                        case "menu": Menu(text); break;
                        case "tap": Tap(text); break;
                        case "toolbar": ((IMenuItemController)Find(Page.ToolbarItems, x => x.Text == text)).Activate(); break;
                        case "pick": Pick(text); break;
                        case "back": Page.Navigation.PopAsync(); break;
                        default: output.AppendLine("commands: menu, tap, toolbar, pick, back, quit"); break;
                    }
                });
            }
            catch (NotOnScreen)
            {
                output.AppendLine("not on screen: " + command);
            }
            Appear();
            Show();
            var screen = output.ToString();
            output.Clear();
            return screen;
        }

        void Menu(string row)
        {
            if (Application.Current.MainPage is TabbedPage tabs)
                tabs.CurrentPage = Find(tabs.Children, x => x.Title == row);
            else if (!TapRow(Views(((MasterDetailPage)Application.Current.MainPage).Master).OfType<ListView>().First(), row))
                throw new NotOnScreen();
        }

        void Tap(string text)
        {
            foreach (var list in Views(Page).OfType<ListView>())
                if (TapRow(list, text))
                    return;
            Find(Views(Page).OfType<Map>().SelectMany(x => x.Pins), x => x.Label == text || x.Address == text).SendTap();
        }

        static bool TapRow(ListView list, string text)
        {
            ITemplatedItemsList<Cell> rows = list.TemplatedItems;
            for (int group = 0; group < (list.IsGroupingEnabled ? rows.Count : 1); group++)
            {
                var cells = rows.GetGroup(group);
                for (int row = 0; row < cells.Count; row++)
                    if (RowText(cells[row]) == text)
                    {
                        list.NotifyRowTapped(group, row, cells[row]);
                        return true;
                    }
            }
            return false;
        }

        static string? RowText(Cell cell) => cell is TextCell textCell ? textCell.Text : Views(((ViewCell)cell).View).OfType<Label>().Select(x => x.Text).FirstOrDefault();

        void Pick(string choice)
        {
            if (focused == null)
                throw new NotOnScreen();
            if (focused is Picker picker)
                picker.SelectedIndex = picker.Items.IndexOf(choice);
            else
                ((DatePicker)focused).Date = DateTime.ParseExact(choice, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            focused = null;
        }

        class NotOnScreen : Exception { }

        static T Find<T>(IEnumerable<T> items, Func<T, bool> match) => items.FirstOrDefault(match) ?? throw new NotOnScreen();

        static IEnumerable<Element> Views(Element element) =>
            new[] { element }.Concat(element is ListView ? Enumerable.Empty<Element>() : element.LogicalChildren.SelectMany(Views));

        void Show()
        {
            var main = Application.Current.MainPage;
            if (main is MasterDetailPage container)
                output.AppendLine($"menu ({container.Master.Title}): " + string.Join(" | ", Views(container.Master).OfType<ListView>().First().TemplatedItems.Select(RowText)));
            if (main is TabbedPage tabs)
                output.AppendLine("tabs: " + string.Join(" | ", tabs.Children.Select(x => x == tabs.CurrentPage ? $"[{x.Title}]" : x.Title)));
            var page = Page;
            output.AppendLine($"== {page.Title} ==");
            if (page.ToolbarItems.Count > 0)
                output.AppendLine("toolbar: " + string.Join(" ", page.ToolbarItems.Select(x => $"[{x.Text}]")));
            Show(page, "");
        }

        void Show(Element element, string indent)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            switch (element)
            {
                case Label label when label.FormattedText != null:
                    // Coloured spans stand in braces.
                    output.AppendLine(indent + string.Concat(label.FormattedText.Spans.Select(x => x.ForegroundColor == Color.Default ? x.Text : "{" + x.Text + "}")));
                    break;
                case Label label when !string.IsNullOrEmpty(label.Text):
                    output.AppendLine(indent + label.Text);
                    break;
                case Image image:
                    output.AppendLine(indent + "image: " + image.Source switch { FileImageSource file => file.File, UriImageSource uri => uri.Uri.ToString(), _ => "none" });
                    break;
                case Picker picker:
                    Hook(picker);
                    output.AppendLine($"{indent}picker {picker.Title}: {picker.SelectedItem}");
                    break;
                case DatePicker datePicker:
                    Hook(datePicker);
                    output.AppendLine($"{indent}date picker: {datePicker.Date:yyyy-MM-dd}");
                    break;
                case Map map:
                    output.AppendLine($"{indent}map centre: {map.VisibleRegion?.Center.Latitude:0.####}, {map.VisibleRegion?.Center.Longitude:0.####}");
                    foreach (var pin in map.Pins)
                        output.AppendLine($"{indent}pin: {pin.Label} | {pin.Address}");
                    break;
                case ListView list:
                    ITemplatedItemsList<Cell> rows = list.TemplatedItems;
                    for (int group = 0; group < (list.IsGroupingEnabled ? rows.Count : 1); group++)
                    {
                        if (list.IsGroupingEnabled)
                            output.AppendLine($"{indent}# {RowText(rows.GetGroup(group).HeaderContent)}");
                        foreach (var cell in rows.GetGroup(group))
                            if (cell is TextCell textCell)
                                output.AppendLine($"{indent}- {textCell.Text}" + (textCell.Detail == null ? "" : $" | {textCell.Detail}"));
                            else
                            {
                                output.AppendLine(indent + "-");
                                Show(((ViewCell)cell).View, indent + "  ");
                            }
                    }
                    break;
                default:
                    foreach (var child in element.LogicalChildren)
                        Show(child, indent);
                    break;
            }
        }

        /// <summary>
        /// A picker asks the renderer for focus, which opens it: the next "pick" chooses in it.
        /// </summary>
        void Hook(VisualElement picker)
        {
            if (hooked.Add(picker))
                picker.FocusChangeRequested += (sender, e) =>
                {
                    focused = picker;
                    e.Result = true;
                };
        }
    }
}
