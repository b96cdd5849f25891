using System.Linq;
using Xamarin.Forms;

namespace TigerNutrition
{
    /// <summary>
    /// The healthy-eating plates, each with its name and its picture.
    /// </summary>
    public class HealthyEatingPage : ContentPageWithTabsAndNavigation
    {
        public HealthyEatingPage() : base(true)
        {
            Title = "Healthy Eating";

            var stack = new StackLayout {
                Orientation = StackOrientation.Vertical,
                Spacing = 10,
                Padding = 10
            };

            // The plates are the Wellness Kitchen's plate stations, from "Performance Plate 1" on;
            // each picture is named after its plate, without spaces.
            foreach (var plate in Strings.WellnessKitchenSortOrder.SkipWhile(x => x != "Performance Plate 1"))
            {
                stack.Children.Add(new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, this), FontAttributes = FontAttributes.Bold, Text = plate });
                stack.Children.Add(new Image { Source = ImageSource.FromFile(plate.Replace(" ", "") + ".png"), Aspect = Aspect.AspectFit });
            }

            this.Content = new ScrollView {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = stack
            };
        }
    }
}
