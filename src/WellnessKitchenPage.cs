/*
 * Builds a page that lists Wellness Kitchen menu items in groups, bound to a
 * WellnessKitchenViewModel that it creates as its own binding context. Two hidden pickers, one for
 * meal and one for date, are opened from two toolbar items. Choosing a value updates the view
 * model, runs SetCurrentMenuCommand and rewrites the matching toolbar item's text. Both handlers
 * find the toolbar items by position, so the meal item must stay at index 0 and the date item at
 * index 1. Menus load through LoadItemsCommand when the page appears, at most once every ten
 * minutes.
 */
namespace TigerNutrition
{
    using System;
    using System.Collections.Generic;

    using Xamarin.Forms;

    /// <summary>
    /// The view for the Wellness Kitchen menus.
    /// </summary>
    public class WellnessKitchenPage : ContentPageWithTabsAndNavigation
    {
        #region Constructors and Destructors

        /// <summary>
        /// The date and time that the menus were last updated.
        /// </summary>
        private DateTime lastUpdated;

        /// <summary>
        /// Initializes a new instance of the <see cref="WellnessKitchenPage"/> class.
        /// </summary>
        public WellnessKitchenPage()
            : base(false)
        {
            this.IsRoot = true;
            this.SetBinding(TitleProperty, new Binding("Title"));
            this.SetBinding(IconProperty, new Binding("Icon"));
            this.BindingContext = new WellnessKitchenViewModel();
            // MinValue is never later than ten minutes ago, so the first OnAppearing always loads.
            this.lastUpdated = DateTime.MinValue;

            var loading = new ActivityIndicator { Color = Color.Black, IsEnabled = true };
            // The indicator is visible and spinning only while the view model reports IsBusy.
            loading.SetBinding(IsVisibleProperty, "IsBusy");
            loading.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");

            // short-lasting view properties
            var MealPicker = new Picker { Title = "Meal", IsVisible = false };
            foreach (var item in this.ViewModel.MealOptions)
            {
                MealPicker.Items.Add(item);
            }

            // Preselects the view model's current meal; if that meal is not among the options,
            // IndexOf gives -1 and nothing is selected.
            MealPicker.SelectedIndex = this.ViewModel.MealOptions.IndexOf(this.ViewModel.Meal);
            MealPicker.SelectedIndexChanged += delegate
                {
                    // Skips -1, which the date handler can set when the view model's meal is not
                    // an option.
                    if (MealPicker.SelectedIndex >= 0)
                    {
                        this.ViewModel.Meal = MealPicker.Items[MealPicker.SelectedIndex];
                        this.ViewModel.SetCurrentMenuCommand.Execute(null);
                        // Index 0 is the meal toolbar item, because it is added before the date
                        // item.
                        if (this.ToolbarItems[0] != null)
                        {
                            var mealItem = this.ToolbarItems[0];
                            mealItem.Text = this.ViewModel.Meal;
                            this.ToolbarItems[0] = mealItem;
                            if (Device.OS == TargetPlatform.iOS)
                            {
                                // On iOS, publishes a "Move date" message from this page to any
                                // MessagingCenter subscribers.
                                MessagingCenter.Send(this, "Move date");
                            }
                        }
                    }
                };

            // Format "D" shows the long date pattern, and the bindings below keep the choice
            // between MinMenuDate and MaxMenuDate.
            var MenuDatePicker = new DatePicker { Format = "D", IsVisible = false };
            MenuDatePicker.SetBinding(DatePicker.DateProperty, "MenuDate");
            MenuDatePicker.SetBinding(DatePicker.MaximumDateProperty, "MaxMenuDate");
            MenuDatePicker.SetBinding(DatePicker.MinimumDateProperty, "MinMenuDate");
            MenuDatePicker.DateSelected += delegate
                {
                    // DatePicker.Date binds two-way by default, so MenuDate already holds the
                    // chosen date when the menu command runs.
                    this.ViewModel.SetCurrentMenuCommand.Execute(null);
                    // Re-syncs the meal picker with the view model's meal; IndexOf gives -1 when
                    // the meal is not an option, which the meal handler ignores.
                    MealPicker.SelectedIndex = this.ViewModel.MealOptions.IndexOf(this.ViewModel.Meal);
                    // Index 1 is the date toolbar item, the second one added.
                    if (this.ToolbarItems[1] != null)
                    {
                        var dateItem = this.ToolbarItems[1];
                        dateItem.Text = this.ViewModel.MenuDate.ToShortDateString();
                        this.ToolbarItems[1] = dateItem;
                        if (Device.OS == TargetPlatform.iOS)
                        {
                            MessagingCenter.Send(this, "Move date");
                        }
                    }
                };

            // menu list
            var list = new ListView { IsGroupingEnabled = true };
            list.SetBinding(ListView.ItemsSourceProperty, "WellnessKitchenSelectedMenu");
            list.ItemSelected += delegate(object sender, SelectedItemChangedEventArgs e)
                {
                    // Setting SelectedItem to null at the end of this handler raises ItemSelected
                    // again with null, and this return ends that second call.
                    if (list.SelectedItem == null)
                    {
                        return;
                    }

                    var item = list.SelectedItem as WellnessKitchenMenuItem;
                    if (item != null && Device.OS == TargetPlatform.iOS)
                    {
                        // Only iOS opens the details page; on other platforms a tap just clears
                        // the selection.
                        this.Navigation.PushAsync(new WellnessKitchenDetailsPage(item));
                    }

                    // Clearing the selection lets the same row be tapped again.
                    list.SelectedItem = null;
                };
            // iOS shows each group's Title as a plain header, while Android gets a TextCell header
            // template with primary blue text.
            if (Device.OS == TargetPlatform.iOS)
            {
                list.GroupDisplayBinding = new Binding("Title");
            }
            else if (Device.OS == TargetPlatform.Android)
            {
                DataTemplate headerCell = new DataTemplate(typeof(TextCell));
                headerCell.SetBinding(TextCell.TextProperty, "Title");
                headerCell.SetValue(TextCell.TextColorProperty, Colors.PrimaryBlue);

                list.GroupHeaderTemplate = headerCell;
            }

            DataTemplate cell = new DataTemplate(typeof(TextCell));
            // Each row shows the item's Item as its main text and its Category as the detail line.
            cell.SetBinding(TextCell.TextProperty, "Item");
            cell.SetBinding(TextCell.DetailProperty, "Category");
            cell.SetValue(TextCell.TextColorProperty, Color.Black);
            cell.SetValue(TextCell.DetailColorProperty, Colors.SecondaryBlue);
            list.ItemTemplate = cell;

            // pickers are for iOS
            var MealToolbar = new ToolbarItem(
                this.ViewModel.Meal, null, delegate { MealPicker.Focus(); }, ToolbarItemOrder.Primary, 0);

            // Added first so it is ToolbarItems[0], the index the meal handler rewrites.
            this.ToolbarItems.Add(MealToolbar);

            var DateToolbar = new ToolbarItem(
                this.ViewModel.MenuDate.ToShortDateString(), null, delegate { MenuDatePicker.Focus(); }, 
                ToolbarItemOrder.Primary, 0);
            // Added second so it is ToolbarItems[1], the index the date handler rewrites.
            this.ToolbarItems.Add(DateToolbar);

            // Children stack in this order, so the loading indicator sits above the hidden pickers
            // and the list.
            this.Stack.Children.Add(loading);
            this.Stack.Children.Add(MealPicker);
            this.Stack.Children.Add(MenuDatePicker);
            this.Stack.Children.Add(list);
            this.Content = this.Stack;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the view model for this page.
        /// </summary>
        /// <value>
        /// The view model for this page.
        /// </value>
        private WellnessKitchenViewModel ViewModel
        {
            get
            {
                // Gives null if BindingContext is not a WellnessKitchenViewModel; the constructor
                // sets one before any use.
                return this.BindingContext as WellnessKitchenViewModel;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reloads the menus when the page appears, at most every ten minutes.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Skips the reload while a load is running or if the last one was under ten minutes
            // ago. For example, a page shown seven minutes after a load returns here, and one
            // shown eleven minutes after it reloads.
            if (this.ViewModel.IsBusy || this.lastUpdated > DateTime.Now.AddMinutes(-10))
            {
                return;
            }

            this.ViewModel.LoadItemsCommand.Execute(null);
            // The time is recorded right after the command is executed, so the next ten-minute
            // window counts from that call.
            this.lastUpdated = DateTime.Now;
        }

        #endregion
    }
}
