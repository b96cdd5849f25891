/*
 * Builds a grouped list bound to the view model's RestaurantMenuItemsList, with each group's Title
 * as its header and each item's ItemName as its row, and asks the view model to load when the page
 * appears and nothing is loaded yet. Tapping an item whose ShouldShowDisclosure is true shows its
 * portion, calories and description in an alert.
 */
using System;
using Xamarin.Forms;

namespace TigerNutrition
{
    /// <summary>
    /// One restaurant's menu, grouped by menu type; a tapped item with details shows them.
    /// </summary>
    public class RestaurantMenuItemsListPage : ContentPageWithTabsAndNavigation
    {
        public RestaurantMenuItemsListPage(Restaurant restaurant) : base(false)
        {
            SetBinding(TitleProperty, new Binding("Title"));
            SetBinding(IconProperty, new Binding("Icon"));

            // The Title and Icon bindings above take their values from this view model once it is
            // the context.
            BindingContext = new RestaurantMenuItemsListViewModel(restaurant);

            var list = new ListView { IsGroupingEnabled = true, ItemsSource = ViewModel.RestaurantMenuItemsList, GroupDisplayBinding = new Binding("Title") };

            var itemTemplate = new DataTemplate(typeof(TextCell));
            itemTemplate.SetBinding(TextCell.TextProperty, "ItemName");
            itemTemplate.SetValue(TextCell.TextColorProperty, Colors.PrimaryBlue);
            list.ItemTemplate = itemTemplate;

            list.ItemTapped += (sender, e) => {
                var item = (RestaurantMenuItem)e.Item;
                if (item.ShouldShowDisclosure)
                    DisplayAlert(item.ItemName, string.Join(Environment.NewLine, item.Portion, item.Calories, item.Description), "OK");
                // Clearing the selection keeps the tapped row from staying highlighted.
                list.SelectedItem = null;
            };

            Stack.Children.Add(list);

            Content = Stack;
        }

        RestaurantMenuItemsListViewModel ViewModel {
            get { return this.BindingContext as RestaurantMenuItemsListViewModel; }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // No load starts while one is running or once the list has groups, so coming back to
            // this page keeps the menu as it is.
            if (ViewModel.IsBusy || ViewModel.RestaurantMenuItemsList.Count > 0)
                return;

            ViewModel.LoadItemsCommand.Execute(null);
        }
    }
}
