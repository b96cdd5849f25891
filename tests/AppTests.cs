using Host;
using Xamarin.Forms;
using Xunit;

namespace TigerNutrition.Tests
{
    public class AppTests : AppTest
    {
        [Fact]
        public void AndroidMenuShowsAPickedSectionReusesItAndTakesItsTitle()
        {
            var phone = new Phone("Android");
            var container = (MasterDetailPage)Application.Current.MainPage;
            // The app opens on the Map section.
            Assert.Contains("== Map ==", phone.Send(""));

            // The menu line names the current section in brackets, then every section in order.
            Assert.Contains("menu (About): Map | Twitter | Wellness Kitchen | Healthy Eating | About", phone.Send("menu About"));
            // Keeps About's detail so that picking it again can be checked for reuse.
            var about = container.Detail;
            Assert.IsType<AboutPage>(((NavigationPage)about).CurrentPage);

            phone.Send("menu Wellness Kitchen");
            // Wellness Kitchen stands as the detail itself, not wrapped in a NavigationPage as
            // About is.
            Assert.IsType<WellnessKitchenPage>(container.Detail);

            Assert.Contains("menu (About)", phone.Send("menu About"));
            // Coming back to About gives the very same detail instance, not a new one.
            Assert.Same(about, container.Detail);
            Assert.Contains("menu (Map)", phone.Send("menu Map"));
        }

        [Fact]
        public void IOSTabsHoldEachSectionInItsOwnNavigationPage()
        {
            var phone = new Phone("iOS");
            var tabs = (TabbedPage)Application.Current.MainPage;

            Assert.Equal(new[] { "Map", "Twitter", "Wellness Kitchen", "Healthy Eating", "About" }, tabs.Children.Select(x => x.Title));
            // Each of the five tabs is a NavigationPage, so a section can push its own pages.
            Assert.All(tabs.Children, x => Assert.IsType<NavigationPage>(x));
            // The menu command also reaches a tab on iOS.
            Assert.Contains("== About ==", phone.Send("menu About"));
        }

        [Fact]
        public void AboutShowsItsTextsAndImagesAndSwitchesItsTitleOnAndroid()
        {
            var phone = new Phone("Android");
            var screen = phone.Send("menu About");
            var about = phone.Page;

            Assert.Matches("(?s)image: WellnessKitchen.jpg\nAbout Tiger Nutrition\nWhether you are home.*image: MeldaVia.jpg\nAbout Bluefield Digital Group\nThis app was developed", screen);
            phone.Send("menu Map");
            // Once the user leaves, the About page's title reads Wellness Kitchen, and it turns
            // back to About when the page is shown again.
            Assert.Equal("Wellness Kitchen", about.Title);
            phone.Send("menu About");
            Assert.Equal("About", about.Title);

            // The second image is a jpg on Android but a png on iOS.
            Assert.Contains("image: MeldaVia.png", new Phone("iOS").Send("menu About"));
        }

        [Fact]
        public void HealthyEatingShowsEveryPlateWithItsImage()
        {
            var screen = new Phone("Android").Send("menu Healthy Eating");

            // All six plates appear in this order, each with its title followed by its image.
            Assert.Contains("== Healthy Eating ==\nPerformance Plate 1\nimage: PerformancePlate1.png\nPerformance Plate 2\nimage: PerformancePlate2.png\n" +
                "Building Mass 1\nimage: BuildingMass1.png\nBuilding Mass 2\nimage: BuildingMass2.png\nSalty Sweater\nimage: SaltySweater.png\nInjury Recovery\nimage: InjuryRecovery.png\n", screen);
        }

        [Fact]
        public void APageShowsItsViewModelsErrorsAndLogsItsView()
        {
            // A null row makes the menu fail to build, which the view model reports.
            Serve("WellnessKitchenMenu", new object?[] { null });
            var phone = new Phone("Android");

            // With the menu failing to build, the page shows the view model's error as an alert.
            Assert.Contains("alert: Menu Error: Whoops!", phone.Send("menu Wellness Kitchen"));
            // The page view goes to the console, which AppTest redirected into Log.
            Assert.Contains("Analytics: View | Wellness Kitchen |", Log.ToString());
            Assert.Equal("MenuNavigation.png", NavigationPage.GetTitleIcon(phone.Page).File);
        }

        [Fact]
        public async Task RemoteReturnsNullAndLogsWhenTheServerIsDown()
        {
            // With the server stopped, any call to it fails.
            StopServer();
            // Points Remote at the server that was just stopped, as the environment variable set
            // by AppTest gives it.
            Remote.Server = Environment.GetEnvironmentVariable("TIGERNUTRITION_SERVER");

            Assert.Null(await Remote.CallRestAsync<List<Tweet>>("https://api.example/tigernutrition/api/1.1/Tweets"));
            // The logged URL holds Remote.Server in place of the host that the call named, so the
            // request went to the stopped server.
            Assert.Contains("Analytics: Exception | Remote Error | " + Remote.Server + "/tigernutrition/api/1.1/Tweets", Log.ToString());
        }

        [Fact]
        public async Task LocationFallsBackWhenTheGeolocatorFailsThenCachesItsPosition()
        {
            Environment.SetEnvironmentVariable("TIGERNUTRITION_POSITION", null);
            new Phone("Android");

            var fallback = await Location.GetCurrentPosition();
            // When the geolocator fails, Location returns this fixed fallback point and logs the
            // error.
            Assert.Equal((32.599397056877, -85.4904985427856), (fallback.Latitude, fallback.Longitude));
            Assert.Contains("Analytics: Exception | Geolocation Error | No position fix", Log.ToString());

            Environment.SetEnvironmentVariable("TIGERNUTRITION_POSITION", "33,-84");
            // A real fix replaces the fallback, so the fallback is not kept as the cache.
            Assert.Equal(33, (await Location.GetCurrentPosition()).Latitude);
            Environment.SetEnvironmentVariable("TIGERNUTRITION_POSITION", "40,-80");
            // The first real fix is cached, so a changed setting no longer moves the position.
            Assert.Equal(33, (await Location.GetCurrentPosition()).Latitude);

            var near = new Restaurant { Lat = 34, Lon = -83 };
            // The phone is at 33,-84 and the restaurant one degree off on each axis: sqrt(69.1² +
            // 53²) ≈ 87.09 miles.
            Assert.Equal(Math.Sqrt(69.1 * 69.1 + 53 * 53), await Location.FindDistanceToRestaurant(near), 6);
            // The restaurant at 34,-84 is only a degree of latitude away, so it is 69.1 miles off;
            // the default restaurant at 0,0 does not win.
            Assert.Equal(69.1, await Location.FindDistanceToClosestRestaurant(new[] { near, new Restaurant { Lat = 34, Lon = -84 }, new Restaurant() }), 6);
            // A restaurant at 0,0 counts as unplaced, so a list of only such restaurants gives
            // double.MaxValue.
            Assert.Equal(double.MaxValue, await Location.FindDistanceToClosestRestaurant(new[] { new Restaurant() }));
        }
    }
}
