/*
 * Builds the Android shell: a slide-out menu of five labelled entries with icon names picks the
 * page shown in the detail area. The five pages are created once, up front. Selecting an entry
 * reuses the detail page cached under its label, or wraps the matching page, caches it and shows
 * it. The map is shown first and is cached under "Map" from the start. After each selection the
 * menu closes and its selection is cleared.
 */
using System.Collections.Generic;

using Xamarin.Forms;

namespace TigerNutrition
{
    public class AndroidContainer : MasterDetailPage
    {
        public AndroidContainer()
        {
            var map = new RestaurantMapPage(isMapSidebarPage: true);
            var twitterFeed = new TwitterPage();
            var wellnessKitchen = new WellnessKitchenPage();
            var healthyEating = new HealthyEatingPage();
            var about = new AboutPage();

            // Keyed by menu label, so each section's detail page is built at most once and keeps
            // its navigation state when the user switches away and back.
            var pageCache = new Dictionary<string, Page>();

            // Each Key is both the visible label and the lookup key for the cache and the switch
            // below, so keys must match those cases exactly; each Value is bound as the cell's
            // image source name.
            var data = new Dictionary<string, string>
            {
                {"Map",              "MapSidebar"},
                {"Twitter",          "TwitterSidebar"},
                {"Wellness Kitchen", "WellnessKitchenSidebar"},
                {"Healthy Eating",   "HealthyEatingSidebar"},
                {"About",            "AboutSidebar"}
            };

            var menu = new ListView
            {
                ItemsSource = data,
                ItemTemplate = new DataTemplate(typeof(ImageCell))
                {
                    Bindings =
                    {
                        { TextCell.TextProperty,  new Binding("Key") },
                        { ImageCell.ImageSourceProperty, new Binding("Value") }
                    },
                    Values =
                    {
                        { TextCell.TextColorProperty, Colors.PrimaryBlue }
                    }
                }
            };

            this.Master = new ContentPage
            {
                Title = "Tiger Nutrition",
                Content = new StackLayout
                {
                    Children = { menu }
                }
            };

            this.Detail = new NavigationPage(map);
            // Pre-caching under "Map" means selecting Map reuses this same NavigationPage instead
            // of wrapping the map page a second time.
            pageCache.Add("Map", Detail);

            menu.ItemSelected += (sender, e) =>
            {
                // Clearing SelectedItem at the end of this handler raises ItemSelected again with
                // a null item, and this return ignores that second event.
                if (e.SelectedItem == null) return;

                // The cast holds because ItemsSource is the dictionary, whose items are
                // KeyValuePair<string, string>.
                var selectedItem = (KeyValuePair<string, string>)e.SelectedItem;

                this.Master.Title = selectedItem.Key;

                if (pageCache.ContainsKey(selectedItem.Key))
                {
                    this.Detail = pageCache[selectedItem.Key];
                }
                else
                {
                    Page page;

                    switch (selectedItem.Key)
                    {
                        case "Map":
                            page = new NavigationPage(map);
                            break;
                        case "Twitter":
                            page = new NavigationPage(twitterFeed);
                            break;
                        case "Wellness Kitchen":
                            page = wellnessKitchen;
                            break;
                        case "Healthy Eating":
                            page = new NavigationPage(healthyEating);
                            break;
                        case "About":
                           page = new NavigationPage(about);
                            break;
                        default:
                            page = map;
                            break;
                    }

                    this.Detail = page;
                    pageCache.Add(selectedItem.Key, page);
                }

                this.IsPresented = false;
                // Clearing the selection lets the same entry be tapped again to fire the handler.
                menu.SelectedItem = null;
            };
        }
    }
}
