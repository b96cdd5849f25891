/*
 * Checks the Wellness Kitchen menu. It opens on the meal chosen by the hour and today's date,
 * grouped by station with each item's category. The meal and date pickers change what is shown. A
 * later load merges changed, new and deleted rows without losing the picked meal, and a stored
 * menu still shows when the server is down.
 */
using System.Reflection;
using Host;
using Xunit;

namespace TigerNutrition.Tests
{
    public class WellnessKitchenTests : AppTest
    {
        /// <summary>
        /// Rows that are not deleted are stamped yesterday and deleted ones the current time, so a
        /// deletion is always newer.
        /// </summary>
        static readonly DateTime Yesterday = DateTime.Today.AddDays(-1);

        // The meal that the menu opens on, as the view model picks it from the hour.
        static readonly string Meal = DateTime.Now.Hour < 10 ? "Breakfast" : DateTime.Now.Hour < 15 ? "Lunch" : "Dinner";

        /// <summary>
        /// Each row defaults to today and the hour's meal, and its category is the station name
        /// plus " dish".
        /// </summary>
        static object Item(int id, string station, string item, string meal = null, DateTime? date = null, bool deleted = false) =>
            new { Id = id, MenuDate = date ?? DateTime.Today, Meal = meal ?? Meal, Station = station, Category = station + " dish", Item = item, LastModified = deleted ? DateTime.Now : Yesterday, Deleted = deleted };

        [Fact]
        public void MenuShowsTheHoursMealByStationFollowsThePickersAndOpensDetailsOnIOS()
        {
            // Any meal other than the hour's meal, so its rows must stay hidden until it is
            // picked.
            var other = Meal == "Breakfast" ? "Dinner" : "Breakfast";
            var tomorrow = DateTime.Today.AddDays(1);
            Serve("WellnessKitchenMenu", new[] {
                Item(1, "Dessert", "Parfait"), Item(2, "Deli", "Turkey on Rye"), Item(3, "Pizza", "Flatbread", other),
                Item(4, "The Grill", "Salmon", other, tomorrow), Item(5, "Deli", "Bagel", other, tomorrow) });
            var phone = new Phone("iOS");

            var screen = phone.Send("menu Wellness Kitchen");
            Assert.Contains($"toolbar: [{Meal}] [{DateTime.Today.ToShortDateString()}]", screen);
            // Only today's rows for the hour's meal show: Deli comes before Dessert, though
            // Dessert was served first.
            Assert.Matches("# Deli\n- Turkey on Rye \\| Deli dish\n# Dessert\n- Parfait \\| Dessert dish\n$", screen);

            phone.Send("toolbar " + Meal);
            // Tapping the meal in the toolbar opens the picker; picking the other meal shows only
            // its row for today.
            Assert.EndsWith("# Pizza\n- Flatbread | Pizza dish\n", phone.Send("pick " + other));
            phone.Send("toolbar " + DateTime.Today.ToShortDateString());
            // The date is picked in year-month-day form, while the toolbar shows the short date.
            screen = phone.Send("pick " + tomorrow.ToString("yyyy-MM-dd"));
            Assert.Contains($"toolbar: [{other}] [{tomorrow.ToShortDateString()}]", screen);
            // The picked meal carries over to the new date, so tomorrow's rows for that meal show.
            Assert.EndsWith("# Deli\n- Bagel | Deli dish\n# The Grill\n- Salmon | The Grill dish\n", screen);

            // On iOS, tapping an item opens a detail page titled with its station.
            Assert.EndsWith("== Deli ==\nBagel\nDeli dish\n", phone.Send("tap Bagel"));
        }

        [Fact]
        public void ALaterLoadMergesChangedNewAndDeletedItemsAndKeepsThePickedMeal()
        {
            var other = Meal == "Breakfast" ? "Dinner" : "Breakfast";
            Serve("WellnessKitchenMenu", new[] { Item(1, "Deli", "Turkey on Rye"), Item(2, "Pizza", "Flatbread"), Item(3, "Dessert", "Parfait"), Item(5, "Deli", "Bagel", other) });
            var phone = new Phone("Android");
            phone.Send("menu Wellness Kitchen");
            var page = phone.Page;
            phone.Send("toolbar " + Meal);
            phone.Send("pick " + other);

            // Row 1 changes, row 2 is deleted, row 4 is new, row 5 changes and row 3 is no longer
            // served.
            Serve("WellnessKitchenMenu", new[] { Item(1, "Deli", "Ham on Rye"), Item(2, "Pizza", "Flatbread", deleted: true), Item(4, "Home Corner", "Chili"), Item(5, "Deli", "Toast", other) });
            phone.Send("menu About");
            // Backdates the page's last load by 11 minutes, so showing the page again loads once
            // more.
            typeof(WellnessKitchenPage).GetField("lastUpdated", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(page, DateTime.Now.AddMinutes(-11));
            var screen = phone.Send("menu Wellness Kitchen");
            Assert.Contains($"toolbar: [{other}]", screen);
            // The picked meal survives the reload, and Bagel is replaced by Toast.
            Assert.EndsWith("# Deli\n- Toast | Deli dish\n", screen);

            phone.Send("toolbar " + other);
            // The merge updates row 1, adds Chili, drops the deleted Flatbread and keeps Parfait,
            // though the later list left it out.
            Assert.EndsWith("# Deli\n- Ham on Rye | Deli dish\n# Home Corner\n- Chili | Home Corner dish\n# Dessert\n- Parfait | Dessert dish\n", phone.Send("pick " + Meal));

            // A new start takes the full list, where the deleted item stands, marked.
            Assert.EndsWith("# Deli\n- Ham on Rye | Deli dish\n# Home Corner\n- Chili | Home Corner dish\n", new Phone("Android").Send("menu Wellness Kitchen"));
        }

        [Fact]
        public void ANewStartShowsTheStoredMenuWhileTheServerIsDown()
        {
            Serve("WellnessKitchenMenu", new[] { Item(1, "Deli", "Turkey on Rye") });
            new Phone("Android").Send("menu Wellness Kitchen");
            StopServer();

            // The first start stored the menu, so a second start shows it with the server stopped.
            Assert.EndsWith("# Deli\n- Turkey on Rye | Deli dish\n", new Phone("Android").Send("menu Wellness Kitchen"));
        }
    }
}
