/*
 * Shows one Wellness Kitchen menu item as a page titled by its station. Under the title it lists
 * the item name, then the category in smaller secondary-blue text. Each label is added only when
 * its text is non-empty. The labels go into the base class's padded Stack, which then becomes the
 * page content.
 */
using System;
using Xamarin.Forms;

namespace TigerNutrition
{
    public class WellnessKitchenDetailsPage : ContentPageWithTabsAndNavigation
    {
        /// <summary>
        /// Not a root page, so Android shows the back icon.
        /// </summary>
        public WellnessKitchenDetailsPage(WellnessKitchenMenuItem wkMenuItem) : base(false)
        {
            this.Title = wkMenuItem.Station;
            this.BindingContext = wkMenuItem;

            this.Stack.Padding = new Thickness(20);

            if (!String.IsNullOrEmpty(wkMenuItem.Item))
            {
                var label = new Label 
                { 
                    Text = wkMenuItem.Item 
                };

                this.Stack.Children.Add(label);
            }

            if (!String.IsNullOrEmpty(wkMenuItem.Category))
            {
                var label = new Label
                {
                    Text = wkMenuItem.Category,
                    TextColor = Colors.SecondaryBlue,
                    FontSize = Device.GetNamedSize(NamedSize.Small, this)
                };

                this.Stack.Children.Add(label);
            }

            // If both texts are empty, the page shows only padding under the title.
            this.Content = this.Stack;
        }
    }
}
