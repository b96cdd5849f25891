/*
 * Reads the stored tweets and asks the server for tweets changed since the newest stored
 * LastModified, or for all of them when none is stored. Each returned tweet is stored and takes
 * the place of any tweet with the same Id, and the list is then shown newest first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TigerNutrition.Current;
using Xamarin.Forms;

namespace TigerNutrition
{
    /// <summary>
    /// The stored tweets, synced with the server, newest first.
    /// </summary>
    public class TwitterViewModel : BaseViewModel
    {
        public TwitterViewModel()
        {
            this.Title = "Twitter";
        }

        public ObservableCollection<Tweet> Tweets { get; } = new ObservableCollection<Tweet>();

        Command _LoadItemsCommand;
        public Command LoadItemsCommand
        {
            get
            {
                return _LoadItemsCommand ?? (_LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand()));
            }
        }

        async Task ExecuteLoadItemsCommand()
        {
            // This list is what gets shown; when the server call fails it is shown as it is.
            var tweets = Database.GetRows<Tweet>(x => true);

            DateTime? lastUpdated = tweets.Max(x => x.LastModified);
            var syncedTweets = lastUpdated == null
                ? await Remote.CallRestAsync<List<Tweet>>("https://api.example/tigernutrition/api/1.1/Tweets")
                : await Remote.CallRestAsync<List<Tweet>>(string.Format("https://api.example/tigernutrition/api/1.1/Tweets?lastModified={0}", lastUpdated.Value));

            // A synced tweet takes its stored copy's place and keeps its URLs, which the store
            // does not hold.
            foreach (var tweet in syncedTweets ?? new List<Tweet>())
            {
                Database.InsertOrReplaceRow(tweet);
                tweets.RemoveAll(x => x.Id == tweet.Id);
                tweets.Add(tweet);
            }

            // A null LastModified sorts below every date, so such tweets come last.
            CollectionUtilities.ReplaceRange(Tweets, tweets.OrderByDescending(x => x.LastModified));
        }
    }
}
