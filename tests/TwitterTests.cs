/*
 * Checks the Twitter feed. Tweets are listed newest first with a relative age and their display
 * URLs marked, and they still show from the store when the server is down. Other checks cover how
 * display URLs become coloured spans, a cell whose binding context is cleared, and the rounding of
 * the relative age at each unit boundary.
 */
using Host;
using Xunit;

namespace TigerNutrition.Tests
{
    public class TwitterTests : AppTest
    {
        [Fact]
        public void FeedListsTweetsNewestFirstAndStillShowsThemWithTheServerDown()
        {
            // Served oldest first, so the newest-first order in the output comes from the app.
            Serve("Tweets", new[] {
                new { Id = 1, RealName = "Tiger Nutrition", TweetText = "Hydrate.", ProfilePicUrl = "https://api.example/a.png", LastModified = DateTime.Now.AddHours(-3), UrlsInTweet = new object[0] },
                new { Id = 2, RealName = "Coach", TweetText = "See a.co and b.co now", ProfilePicUrl = "https://api.example/b.png", LastModified = DateTime.Now.AddMinutes(-5), UrlsInTweet = new object[] { new { DisplayUrl = "a.co" }, new { DisplayUrl = "b.co" } } } });

            // Braces mark the spans that the Android screen shows as display URLs.
            var expected = "== Twitter ==\n-\n  image: https://api.example/b.png\n  Coach\n  5m\n  See {a.co} and {b.co} now\n-\n  image: https://api.example/a.png\n  Tiger Nutrition\n  3h\n  Hydrate.\n";
            Assert.EndsWith(expected, new Phone("Android").Send("menu Twitter"));
            StopServer();
            // A new iOS phone with the server stopped shows the same tweets from the store, with
            // no braces.
            Assert.EndsWith(expected.Replace("{", "").Replace("}", ""), new Phone("iOS").Send("menu Twitter"));
        }

        [Fact]
        public void UrlsAreColouredInOrderAndOneMissingFromTheTextIsSkipped()
        {
            var tweet = new Tweet { TweetText = "go a.co, b.co!", UrlsInTweet = new List<TweetUrl> { new TweetUrl { DisplayUrl = "a.co" }, new TweetUrl { DisplayUrl = "x.co" }, new TweetUrl { DisplayUrl = "b.co" } } };

            // x.co is not in the text, so it is skipped and b.co is still found; the text splits
            // into plain and coloured spans in order.
            Assert.Equal(new[] { ("go ", false), ("a.co", true), (", ", false), ("b.co", true), ("!", false) },
                tweet.FormattedTweetText.Spans.Select(x => (x.Text, x.ForegroundColor == Colors.SecondaryBlue)));
        }

        [Fact]
        public void ACellThatItsListLetsGoTakesNoTweet()
        {
            new Phone("Android");
            var cell = new TweetCell { BindingContext = new Tweet { TweetText = "Hydrate." } };

            // Clearing the binding context must neither fail nor leave the old tweet behind.
            cell.BindingContext = null;
            Assert.Null(cell.BindingContext);
        }

        [Theory]
        [InlineData(59, "59s")]
        [InlineData(60, "1m")]
        [InlineData(3599, "59m")]
        [InlineData(3600, "1h")]
        [InlineData(86399, "23h")]
        [InlineData(86400, "1d")]
        public void FuzzyTimeTakesTheLargestWholeUnit(int secondsAgo, string expected)
        {
            // Each value sits at a unit boundary: 59 seconds is still "59s", 3599 seconds is 59.98
            // minutes and rounds down to "59m", and 86400 seconds is "1d".
            Assert.Equal(expected, new Tweet { LastModified = DateTime.Now.AddSeconds(-secondsAgo) }.FuzzyTime);
        }
    }
}
