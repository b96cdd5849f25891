using Xamarin.Forms;

namespace TigerNutrition
{
    /// <summary>
    /// The Twitter feed, a TweetCell a tweet.
    /// </summary>
    public class TwitterPage : ContentPageWithTabsAndNavigation
    {
        public TwitterPage() : base(true)
        {
            SetBinding(TitleProperty, new Binding("Title"));
            SetBinding(IconProperty, new Binding("Icon"));

            BindingContext = new TwitterViewModel();

            // Uneven rows, as each TweetCell sets its height from its text.
            Stack.Children.Add(new ListView { ItemsSource = ViewModel.Tweets, ItemTemplate = new DataTemplate(typeof(TweetCell)), HasUnevenRows = true });

            Content = Stack;
        }

        TwitterViewModel ViewModel {
            get { return this.BindingContext as TwitterViewModel; }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (ViewModel.IsBusy || ViewModel.Tweets.Count > 0)
                return;

            ViewModel.LoadItemsCommand.Execute(null);
        }
    }
}
