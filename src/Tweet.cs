/*
 * Models a tweet as a SQLite table row and derives two display values from its stored fields on
 * every read. FormattedTweetText splits TweetText into spans and colours each display URL it
 * finds, searching in list order. FuzzyTime turns LastModified into a short age such as 5m or 2d.
 */
using System;
using System.Collections.Generic;
using SQLite;
using TigerNutrition.SQLite;
using Xamarin.Forms;

namespace TigerNutrition
{
    public class Tweet : IDatabaseTableRow
    {
        /// <summary>
        /// One instance is reused: each read of FormattedTweetText clears and refills it, so a
        /// previously returned reference changes too.
        /// </summary>
        private readonly FormattedString _FormattedTweetText = new FormattedString();

        [PrimaryKey]
        public int Id { get; set; }

        public string ScreenName { get; set; }
        public string RealName { get; set; }

        public string TweetText { get; set; }

        public bool HasUrls { get; set; }

        /// <summary>
        /// Excluded from the table, so URL colouring depends on this list being set after a row is
        /// read.
        /// </summary>
        [Ignore]
        public List<TweetUrl> UrlsInTweet { get; set; }

        public string ProfilePicUrl { get; set; }

        public DateTime? LastModified { get; set; }

        [Ignore]
        public ImageSource ProfilePicImageSource { get; set; }

        public FormattedString FormattedTweetText
        {
            get
            {
                _FormattedTweetText.Spans.Clear();

                if (UrlsInTweet == null || UrlsInTweet.Count == 0)
                {
                    _FormattedTweetText.Spans.Add(new Span { Text = TweetText });
                    return _FormattedTweetText;
                }

                // Search cursor: each URL is looked for only after the end of the previous match,
                // so URLs must be listed in text order. For "see a.co now" with DisplayUrl "a.co",
                // the match is at 4, giving spans "see " and "a.co", the cursor moves to 8, and
                // the tail " now" follows.
                int lastIndexOf = 0;
                foreach (TweetUrl tweetUrl in UrlsInTweet)
                {
                    int indexOf = TweetText.IndexOf(tweetUrl.DisplayUrl, lastIndexOf, StringComparison.Ordinal);

                    if (indexOf == -1)
                    {
                        continue;
                    }

                    _FormattedTweetText.Spans.Add(new Span { Text = TweetText.Substring(lastIndexOf, indexOf - lastIndexOf) });
                    _FormattedTweetText.Spans.Add(new Span { Text = TweetText.Substring(indexOf, tweetUrl.DisplayUrl.Length), ForegroundColor = Colors.SecondaryBlue });

                    lastIndexOf = indexOf + tweetUrl.DisplayUrl.Length;
                }

                if (lastIndexOf < TweetText.Length)
                {
                    _FormattedTweetText.Spans.Add(new Span { Text = TweetText.Substring(lastIndexOf, TweetText.Length - lastIndexOf)});
                }

                return _FormattedTweetText;
            }
        }

        public string FuzzyTime
        {
            get
            {
                if (LastModified == null)
                {
                    return string.Empty;
                }

                TimeSpan ts = DateTime.Now - LastModified.Value;

                // TimeSpan Minutes, Hours and Days are components, not totals. So 90 seconds gives
                // Minutes 1 and Hours 0, which yields "1m", and 25 hours gives Days 1, which
                // yields "1d".
                if (ts.Minutes < 1 && ts.Hours < 1 && ts.Days < 1)
                {
                    return string.Format("{0}s", ts.Seconds);
                }

                if (ts.Hours < 1 && ts.Days < 1)
                {
                    return string.Format("{0}m", ts.Minutes);
                }

                if (ts.Days < 1)
                {
                    return string.Format("{0}h", ts.Hours);
                }

                return string.Format("{0}d", ts.Days);
            }
        }
    }
}
