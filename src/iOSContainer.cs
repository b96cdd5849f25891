/*
 * Builds the iOS tab shell from five pages, created up front: Map, Twitter, Wellness Kitchen,
 * Healthy Eating and About. Each page is wrapped in a navigation page with a primary-blue bar and
 * white bar text, so each tab keeps its own navigation stack.
 */
using Xamarin.Forms;

namespace TigerNutrition
{
    public class iOSContainer : TabbedPage
    {
        public iOSContainer()
        {
            // True is passed as isMapSidebarPage, as in the Android container.
            var map = new RestaurantMapPage(true);
            var twitterPage = new TwitterPage();
            var wellnessKitchenPage = new WellnessKitchenPage();
            var healthyEatingPage = new HealthyEatingPage();
            var aboutPage = new AboutPage();

            this.Children.Add(new NavigationPage(map) { BarBackgroundColor = Colors.PrimaryBlue, BarTextColor = Color.White });
            // Title and icon are set by index into Children, so each index must match the order of
            // the Add calls; the icon values are image file names.
            this.Children[0].Title = "Map";
            this.Children[0].Icon = "TabMap.png";

            this.Children.Add(new NavigationPage(twitterPage) { BarBackgroundColor = Colors.PrimaryBlue, BarTextColor = Color.White });
            this.Children[1].Title = "Twitter";
            this.Children[1].Icon = "TabTwitter.png";

            this.Children.Add(new NavigationPage(wellnessKitchenPage) { BarBackgroundColor = Colors.PrimaryBlue, BarTextColor = Color.White });
            this.Children[2].Title = "Wellness Kitchen";
            this.Children[2].Icon = "TabWellnessKitchen.png";

            this.Children.Add(new NavigationPage(healthyEatingPage) { BarBackgroundColor = Colors.PrimaryBlue, BarTextColor = Color.White });
            this.Children[3].Title = "Healthy Eating";
            this.Children[3].Icon = "TabTip.png";

            this.Children.Add(new NavigationPage(aboutPage) { BarBackgroundColor = Colors.PrimaryBlue, BarTextColor = Color.White });
            this.Children[4].Title = "About";
            this.Children[4].Icon = "TabInfo.png";
        }
    }
}
