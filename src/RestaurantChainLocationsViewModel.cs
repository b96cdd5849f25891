/*
 * Holds one chain and, each time LoadItemsCommand runs, sets every restaurant's Distance from the
 * device, then refills RestaurantsInChain sorted by that distance, which the bound list follows.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TigerNutrition
{
    /// <summary>
    /// The locations of one chain, nearest first.
    /// </summary>
    public class RestaurantChainLocationsViewModel : BaseViewModel
    {
        private readonly RestaurantChain _Chain;

        public RestaurantChainLocationsViewModel(RestaurantChain chain)
        {
            this.Title = chain.Name;
            _Chain = chain;
        }

        public ObservableCollection<Restaurant> RestaurantsInChain { get; } = new ObservableCollection<Restaurant>();

        Command _LoadItemsCommand;
        public Command LoadItemsCommand
        {
            get
            {
                return _LoadItemsCommand ?? (_LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand()));
            }
        }

        /// <summary>
        /// Distance is written on the chain's own Restaurant objects, so any other list holding
        /// those objects sees the new values.
        /// </summary>
        async Task ExecuteLoadItemsCommand()
        {
            // A location without a position has no distance and goes last.
            foreach (var restaurant in _Chain.Restaurants)
                restaurant.Distance = restaurant.CanMap ? await Location.FindDistanceToRestaurant(restaurant) : double.MaxValue;

            // OrderBy is stable, so the locations without a position, all at double.MaxValue, keep
            // the chain's own order at the end.
            CollectionUtilities.ReplaceRange(RestaurantsInChain, _Chain.Restaurants.OrderBy(x => x.Distance));
        }
    }
}
