/*
 * Syncs the local restaurant table with the server, then builds one RestaurantChain per restaurant
 * name from the stored rows, each with its distance to the nearest location. It publishes the
 * chains nearest first and all restaurants in chain order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TigerNutrition.Current;
using Xamarin.Forms;

namespace TigerNutrition
{
    /// <summary>
    /// The stored restaurants, synced with the server, and their chains nearest first.
    /// </summary>
    public class RestaurantMapViewModel : BaseViewModel
    {
        public RestaurantMapViewModel()
        {
            this.Title = "Map";
        }

        public ObservableCollection<Restaurant> Restaurants { get; } = new ObservableCollection<Restaurant>();
        public ObservableCollection<RestaurantChain> RestaurantChains { get; } = new ObservableCollection<RestaurantChain>();

        Command _LoadItemsCommand;
        public Command LoadItemsCommand
        {
            get
            {
                return _LoadItemsCommand ?? (_LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand()));
            }
        }

        async Task ExecuteLoadItemsCommand()
        {
            // As for menu items, asks for rows changed at least one second after the newest stored
            // change, or for all rows when none is stored.
            DateTime? lastUpdated = Database.GetRows<Restaurant>(x => true).Max(x => x.LastModified);
            // When the call fails, Remote gives null, the loop below does nothing and the stored
            // rows are used as they are.
            var syncedRestaurants = lastUpdated == null
                ? await Remote.CallRestAsync<List<Restaurant>>("https://api.example/tigernutrition/api/1.1/Restaurants")
                : await Remote.CallRestAsync<List<Restaurant>>(string.Format("https://api.example/tigernutrition/api/1.1/Restaurants?lastModified={0}", lastUpdated.Value.AddSeconds(1)));

            foreach (var restaurant in syncedRestaurants ?? new List<Restaurant>())
            {
                // A row the server marks Deleted is removed from the store by its Id and is not
                // stored again.
                if (restaurant.Deleted)
                    Database.DeleteRow<Restaurant>(restaurant.Id);
                else
                    Database.InsertOrReplaceRow(restaurant);
            }

            var chains = new List<RestaurantChain>();
            // Rows are read again after the sync so that deletions and new rows count. Grouping is
            // by Name, so locations with the same name form one chain.
            foreach (var chain in Database.GetRows<Restaurant>(x => true).GroupBy(x => x.Name))
                chains.Add(new RestaurantChain { Name = chain.Key, Restaurants = chain.ToList(), DistanceToClosestRestaurant = await Location.FindDistanceToClosestRestaurant(chain) });

            // Chains whose distance is equal keep their grouping order, as OrderBy is stable.
            CollectionUtilities.ReplaceRange(RestaurantChains, chains.OrderBy(x => x.DistanceToClosestRestaurant));
            // Filled last, as the map page rebuilds its pins on every change to Restaurants: once
            // for the Clear and once for each restaurant added.
            CollectionUtilities.ReplaceRange(Restaurants, chains.SelectMany(x => x.Restaurants));
        }
    }
}
