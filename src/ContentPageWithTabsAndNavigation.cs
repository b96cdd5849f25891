using System;
using Xamarin.Forms;

namespace TigerNutrition
{
	/// <summary>
	/// Base page that sets the Android title icon, logs views and shows exception alerts sent by
	/// view models.
	/// </summary>
	public class ContentPageWithTabsAndNavigation : ContentPage
	{
		protected StackLayout Stack;
		public bool IsRoot;

		public ContentPageWithTabsAndNavigation (bool isRoot = false)
		{
			IsRoot = isRoot;
			Stack = new StackLayout ();
		}

		/// <summary>
		/// Async void, so the analytics call runs after the base call; the subscription comes before
		/// it, so a page that disappears while the call is pending is not left subscribed.
		/// </summary>
		protected override async void OnAppearing ()
		{
			base.OnAppearing ();

			if (Device.OS == TargetPlatform.Android) {
				if (IsRoot)
					NavigationPage.SetTitleIcon (this, "MenuNavigation.png");
				else
					NavigationPage.SetTitleIcon (this, "BackNavigation.png");
			}

			// Shows an alert whose title and message come from the tuple; it is removed in
			// OnDisappearing so hidden pages show no alerts.
			MessagingCenter.Subscribe<BaseViewModel, Tuple<string, string>> (this, "Exception", async (sender, arg) => {
				await DisplayAlert(arg.Item1, arg.Item2, "OK");
			});

			await Analytics.LogAnalytics ("View", this.Title, null);
		}

		protected override void OnDisappearing ()
		{
			if (Device.OS == TargetPlatform.Android)
				NavigationPage.SetTitleIcon (this, "MenuNavigation.png");

			MessagingCenter.Unsubscribe<BaseViewModel, Tuple<string, string>> (this, "Exception");
		}
	}
}
