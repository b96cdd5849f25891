/*
 * Shows one chain's locations in a list bound to a view model, with a spinner tied to its IsBusy
 * flag, and loads them on first appearance. Tapping a location returns to the root page and
 * broadcasts that restaurant through MessagingCenter under "MoveToRestaurant".
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace TigerNutrition
{
	public static class Colors {
		/// <summary>
		/// Components are divided by 255 to give the 0–1 range Color expects, e.g. 221/255 ≈ 0.867.
		/// </summary>
		public static readonly Color PrimaryOrange = new Color (221d/255d, 85d/255d, 12d/255d);
		public static readonly Color PrimaryBlue = new Color (3d/255d, 36d/255d, 77d/255d);
		public static readonly Color SecondaryOrange = new Color (246d/255d, 128d/255d, 38d/255d);
		public static readonly Color SecondaryBlue = new Color (73/255d, 110/255d, 156d/255d);
	}

	public class RestaurantChainLocationsPage : ContentPageWithTabsAndNavigation
	{
		public RestaurantChainLocationsPage (RestaurantChain chain) : base(false)
		{
			// Title and Icon come from the view model set as BindingContext just below.
			SetBinding (TitleProperty, new Binding ("Title"));
			SetBinding (IconProperty, new Binding ("Icon"));

			BindingContext = new RestaurantChainLocationsViewModel(chain);

			var activityIndicator = new ActivityIndicator {
				Color = Color.Black,
				IsEnabled = true,
			};

			activityIndicator.SetBinding (IsVisibleProperty, "IsBusy");
			activityIndicator.SetBinding (ActivityIndicator.IsRunningProperty, "IsBusy");

			var listOfChainLocations = new ListView ();
			listOfChainLocations.ItemsSource = ViewModel.RestaurantsInChain;

			var itemTemplate = new DataTemplate (typeof(TextCell));
			itemTemplate.SetBinding (TextCell.TextProperty, "Address");
			itemTemplate.SetBinding (TextCell.DetailProperty, "CityStateWithDistance");
			itemTemplate.SetValue (TextCell.TextColorProperty, Colors.PrimaryBlue);
			listOfChainLocations.ItemTemplate = itemTemplate;

			listOfChainLocations.ItemTapped += (sender, e) => {
				if (listOfChainLocations.SelectedItem == null)
					return;

				Navigation.PopToRootAsync ();
				// Receivers get null if the selected item is not a Restaurant, because of the as
				// cast.
				MessagingCenter.Send<RestaurantChainLocationsPage, Restaurant> (this, "MoveToRestaurant", listOfChainLocations.SelectedItem as Restaurant);
				// Clearing the selection leaves no row highlighted when the page is shown again.
				listOfChainLocations.SelectedItem = null;
			};

			Stack.Children.Add (activityIndicator);
			Stack.Children.Add (listOfChainLocations);

			Content = Stack;
		}

		RestaurantChainLocationsViewModel ViewModel { 
			get { return this.BindingContext as RestaurantChainLocationsViewModel;}
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			// Loads only when no load is running and the list is still empty, so returning to this
			// page does not reload it.
			if (ViewModel.IsBusy || ViewModel.RestaurantsInChain.Count > 0)
				return;

			ViewModel.LoadItemsCommand.Execute (null);
		}
	}
}
