/*
 * Checks the Map section against served restaurant and menu rows. Chains are listed nearest first,
 * each by its closest located restaurant. A chain opens a list of its locations, and a location
 * opens its menu, grouped by menu type. The checks also show how deleted rows drop out on a later
 * sync and how a stored menu outlives the server.
 */
using Host;
using Xunit;

namespace TigerNutrition.Tests
{
    public class RestaurantTests : AppTest
    {
        /// <summary>
        /// A deleted row carries the current time and any other row midnight today, so a deleted
        /// row is always the newer of the two.
        /// </summary>
        static object Restaurant(int id, string name, string address, double lat, double lon, bool deleted = false) =>
            new { Id = id, Name = name, Address = address, City = "Northfield", State = "AL", Lat = lat, Lon = lon, LastModified = deleted ? DateTime.Now : DateTime.Today, Deleted = deleted };

        /// <summary>
        /// Calories are served only with a portion, so an item without one has neither.
        /// </summary>
        static object MenuItem(int id, int restaurantID, string menuType, string name, string portion = null, bool deleted = false) =>
            new { Id = id, RestaurantID = restaurantID, MenuType = menuType, ItemName = name, Portion = portion, Calories = portion == null ? null : "400", LastModified = deleted ? DateTime.Now : DateTime.Today, Deleted = deleted };

        // The phone is at 32.6, -85.49: a hundredth of a degree of latitude is 0.691 miles.
        [Fact]
        public void MapListsChainsNearestFirstOpensTheirLocationsAndARestaurantsMenu()
        {
            // Distances from 32.6: Bowl at 32.61 is 0.691 miles, shown as 0.7; Grill's nearest
            // location at 32.63 is 2.073 miles, shown as 2.1; 2 Far Rd at 33.6 is 69.1 miles.
            Serve("Restaurants", new[] { Restaurant(1, "Grill", "1 Main St", 32.63, -85.49), Restaurant(2, "Grill", "2 Far Rd", 33.6, -85.49), Restaurant(3, "Bowl", "3 Oak Ave", 32.61, -85.49) });
            Serve("MenuItems", new[] { MenuItem(1, 2, "Sides", "Fruit Cup"), MenuItem(2, 2, "Entrees", "Chicken Sandwich", "1 sandwich") });
            var phone = new Phone("Android");

            // Pins follow the served order, while the list ranks each chain by its nearest
            // location.
            Assert.EndsWith("map centre: 32.6, -85.49\npin: Grill | 1 Main St\npin: Grill | 2 Far Rd\npin: Bowl | 3 Oak Ave\n- Bowl | 0.7 miles\n- Grill | 2.1 miles\n", phone.Send(""));
            Assert.EndsWith("== Grill ==\n- 1 Main St | Northfield, AL (2.1 miles)\n- 2 Far Rd | Northfield, AL (69.1 miles)\n", phone.Send("tap Grill"));
            // Tapping a location in a chain's list goes back to the map, now centred on that
            // location.
            Assert.Contains("== Map ==\nmap centre: 33.6, -85.49\n", phone.Send("tap 2 Far Rd"));

            // Tapping the pin then opens its menu; the groups come out Entrees before Sides,
            // though Sides was served first.
            Assert.EndsWith("== Grill ==\n# Entrees\n- Chicken Sandwich\n# Sides\n- Fruit Cup\n", phone.Send("tap 2 Far Rd"));
            Assert.Equal("BackNavigation.png", Xamarin.Forms.NavigationPage.GetTitleIcon(phone.Page).File);
            Assert.StartsWith("alert: Chicken Sandwich: 1 sandwich\n400\n [OK]\n", phone.Send("tap Chicken Sandwich"));
            // An item without a portion shows no alert.
            Assert.DoesNotContain("alert", phone.Send("tap Fruit Cup"));
        }

        [Fact]
        public void ChainsGoByTheirNearestMappedLocationAndDeletedRestaurantsLeaveOnASync()
        {
            Serve("Restaurants", new[] { Restaurant(1, "Grill", "1 Main St", 32.61, -85.49), Restaurant(2, "Grill", "2 Far Rd", 40, -85.49),
                Restaurant(3, "Bowl", "3 Oak Ave", 32.63, -85.49), Restaurant(4, "Bowl", "No position", 0, 0) });
            // Grill's nearest location at 32.61 is 0.7 miles away and Bowl's at 32.63 is 2.1;
            // Bowl's 0,0 location gets no pin and doesn't count as nearest.
            Assert.EndsWith("pin: Grill | 1 Main St\npin: Grill | 2 Far Rd\npin: Bowl | 3 Oak Ave\n- Grill | 0.7 miles\n- Bowl | 2.1 miles\n", new Phone("Android").Send(""));

            Serve("Restaurants", new[] { Restaurant(1, "Grill", "1 Main St", 32.61, -85.49, deleted: true) });
            // After the sync drops 1 Main St, Grill goes by 2 Far Rd: 7.4 degrees × 69.1 = 511.34,
            // shown as 511.3 miles, so Grill now sorts after Bowl.
            Assert.EndsWith("pin: Grill | 2 Far Rd\npin: Bowl | 3 Oak Ave\n- Bowl | 2.1 miles\n- Grill | 511.3 miles\n", new Phone("Android").Send(""));
        }

        [Fact]
        public void ARestaurantsMenuHoldsNoneOfAnothersRowsAndDropsDeletedOnes()
        {
            Serve("Restaurants", new[] { Restaurant(1, "Grill", "1 Main St", 32.61, -85.49), Restaurant(2, "Bowl", "2 Oak Ave", 32.62, -85.49) });
            Serve("MenuItems", new[] { MenuItem(1, 1, "Entrees", "Burger"), MenuItem(2, 2, "Entrees", "Quinoa Bowl"), MenuItem(3, 1, "Entrees", "Wrap") });
            var phone = new Phone("Android");
            // Opens the other restaurant's menu first, so any rows left from it would show in
            // Grill's menu.
            phone.Send("tap 2 Oak Ave");
            phone.Send("back");

            Assert.EndsWith("# Entrees\n- Burger\n- Wrap\n", phone.Send("tap 1 Main St"));
            phone.Send("back");
            Serve("MenuItems", new[] { MenuItem(3, 1, "Entrees", "Wrap", deleted: true) });
            // Only the deleted Wrap row is served now, and the reload removes it from the stored
            // menu.
            Assert.EndsWith("# Entrees\n- Burger\n", phone.Send("tap 1 Main St"));
            phone.Send("back");
            StopServer();
            // With the server down, the menu still comes from the store.
            Assert.EndsWith("# Entrees\n- Burger\n", phone.Send("tap 1 Main St"));
        }
    }
}
