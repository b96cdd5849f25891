/*
 * Loads one restaurant's menu and groups it by menu type for display. The load command finds the
 * newest LastModified among the stored rows and asks the remote service for items after it, or for
 * all items when none are stored. It applies the returned changes to the local database and then
 * rebuilds the grouped list from the database. The restaurant ID set in the constructor filters
 * every query and request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TigerNutrition.Current;
using TigerNutrition.SQLite;
using Xamarin.Forms;

namespace TigerNutrition
{
    public class RestaurantMenuItemsListViewModel : BaseViewModel
    {
        private readonly int _RestaurantID;

        public RestaurantMenuItemsListViewModel(Restaurant restaurant)
        {
            this.Title = restaurant.Name;
            _RestaurantID = restaurant.Id;
        }

        private ObservableCollection<ObservableCollectionWithTitle<RestaurantMenuItem>> _RestaurantMenuItemsList = new ObservableCollection<ObservableCollectionWithTitle<RestaurantMenuItem>>();
        public ObservableCollection<ObservableCollectionWithTitle<RestaurantMenuItem>> RestaurantMenuItemsList
        {
            get { return _RestaurantMenuItemsList; }
            set
            {
                _RestaurantMenuItemsList = value;
                OnPropertyChanged("RestaurantMenuItemsList");
            }
        }

        Command _LoadItemsCommand;
        public Command LoadItemsCommand
        {
            get
            {
                // Created on first access and then cached, so every binding gets the same command
                // instance.
                return _LoadItemsCommand ?? (_LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand()));
            }
        }
        async Task ExecuteLoadItemsCommand()
        {

            var syncedItems = new List<RestaurantMenuItem>();
            try
            {
                var menuItems = Database.GetRows<RestaurantMenuItem>(MenuItem => MenuItem.RestaurantID == _RestaurantID);

                DateTime? lastUpdated = null;
                if (menuItems.Any())
                {
                    // Max over nullable dates skips nulls. If every stored row has a null
                    // LastModified, the result is null and the full list is requested.
                    lastUpdated = menuItems.Max(x => x.LastModified);

                    syncedItems = await SyncWithRemoteDatabase(lastUpdated);
                }
                else
                    syncedItems = await SyncWithRemoteDatabase();

            }
            catch (Exception e)
            {
            }

            // If the sync threw or failed, there are no synced rows, so only rows already stored
            // are shown.
            foreach (var menuItem in syncedItems ?? new List<RestaurantMenuItem>())
            {
                // Items marked Deleted by the remote are removed locally by Id, not stored. Every
                // other item overwrites any stored row with the same Id.
                if (menuItem.Deleted)
                {
                    Database.DeleteRow<RestaurantMenuItem>(menuItem.Id);
                    continue;
                }
                Database.InsertOrReplaceRow(menuItem);
            }

            // The collection is cleared and refilled in place rather than replaced, so the
            // property setter's notification is not raised. Observers depend on the collection's
            // own change events.
            RestaurantMenuItemsList.Clear();

            var menuTypesThatAreAvailable = Database.GetRows<RestaurantMenuItem>(x => x.RestaurantID == _RestaurantID)
                .Select(x => x.MenuType)
                .Distinct()
                .OrderBy(x => x)
                .ToList();


            foreach (var menuType in menuTypesThatAreAvailable)
            {
                // Each group holds the stored rows of one type, and the type string becomes the
                // section title.
                var menuItems = Database.GetRows<RestaurantMenuItem>(x => x.RestaurantID == _RestaurantID && x.MenuType == menuType).ToList();

                if (menuItems.Any())
                    RestaurantMenuItemsList.Add(new ObservableCollectionWithTitle<RestaurantMenuItem>(menuItems, menuType));
            }
        }
        
        async Task<List<RestaurantMenuItem>> SyncWithRemoteDatabase(DateTime? lastUpdated = null)
        {
            // Without a date, every item of the restaurant is fetched. With a date, that date plus
            // one second is sent. For example, a newest stored row at 10:00:00 sends 10:00:01, so
            // the query starts just after that row.
            return lastUpdated == null
                ? await Remote.CallRestAsync<List<RestaurantMenuItem>>(string.Format("https://api.example/tigernutrition/api/1.1/MenuItems?restaurantID={0}", _RestaurantID))
                : await Remote.CallRestAsync<List<RestaurantMenuItem>>(string.Format("https://api.example/tigernutrition/api/1.1/MenuItems?restaurantID={0}&lastModified={1}", _RestaurantID, lastUpdated.Value.AddSeconds(1)));
        }
    }
}
