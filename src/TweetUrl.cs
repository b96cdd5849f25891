namespace TigerNutrition
{
    /// <summary>
    /// A URL in a tweet, as its text shows it.
    /// </summary>
    public class TweetUrl
    {
        public string DisplayUrl { get; set; }
    }
}
