using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace TigerNutrition
{
    /// <summary>
    /// The restaurants on a map, and their chains listed nearest first; a chain opens its
    /// locations and a pin opens that restaurant's menu.
    /// </summary>
    public class RestaurantMapPage : ContentPageWithTabsAndNavigation
    {
        private readonly Map map = new Map { HeightRequest = 300 };

        public RestaurantMapPage(bool isMapSidebarPage) : base(isMapSidebarPage)
        {
            SetBinding(TitleProperty, new Binding("Title"));
            SetBinding(IconProperty, new Binding("Icon"));

            BindingContext = new RestaurantMapViewModel();

            // The pins follow the restaurants that the view model loads.
            ViewModel.Restaurants.CollectionChanged += (sender, e) => {
                map.Pins.Clear();
                foreach (var restaurant in ViewModel.Restaurants.Where(x => x.CanMap))
                {
                    var pin = new Pin { Label = restaurant.Name, Address = restaurant.Address, Position = new Position(restaurant.Lat, restaurant.Lon) };
                    pin.Clicked += (s, args) => Navigation.PushAsync(new RestaurantMenuItemsListPage(restaurant));
                    map.Pins.Add(pin);
                }
            };

            var listOfChains = new ListView { ItemsSource = ViewModel.RestaurantChains };

            var itemTemplate = new DataTemplate(typeof(TextCell));
            itemTemplate.SetBinding(TextCell.TextProperty, "Name");
            itemTemplate.SetBinding(TextCell.DetailProperty, new Binding("DistanceToClosestRestaurant", stringFormat: "{0:0.0} miles"));
            itemTemplate.SetValue(TextCell.TextColorProperty, Colors.PrimaryBlue);
            listOfChains.ItemTemplate = itemTemplate;

            listOfChains.ItemTapped += (sender, e) => {
                Navigation.PushAsync(new RestaurantChainLocationsPage((RestaurantChain)e.Item));
                listOfChains.SelectedItem = null;
            };

            // Sent by RestaurantChainLocationsPage when one of a chain's locations is tapped.
            MessagingCenter.Subscribe<RestaurantChainLocationsPage, Restaurant>(this, "MoveToRestaurant", (sender, restaurant) => MoveTo(restaurant.Lat, restaurant.Lon));

            Stack.Children.Add(map);
            Stack.Children.Add(listOfChains);

            Content = Stack;
        }

        RestaurantMapViewModel ViewModel {
            get { return this.BindingContext as RestaurantMapViewModel; }
        }

        void MoveTo(double latitude, double longitude)
        {
            map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(latitude, longitude), Distance.FromMiles(1)));
        }

        /// <summary>
        /// Centres the map on the device and loads the restaurants once, so that coming back from
        /// a chain's locations keeps the map where the tapped location moved it.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (ViewModel.IsBusy || ViewModel.Restaurants.Count > 0)
                return;

            var position = await Location.GetCurrentPosition();
            MoveTo(position.Latitude, position.Longitude);

            ViewModel.LoadItemsCommand.Execute(null);
        }
    }
}
