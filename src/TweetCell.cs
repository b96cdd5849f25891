/*
 * Builds a list cell that shows one Tweet in a three-column grid, binding its labels and image to
 * RealName, ProfilePicUrl, FuzzyTime and FormattedTweetText. When the binding context changes, it
 * sets the row height from an estimate based on the tweet's text length rather than from the
 * laid-out labels.
 */
using Xamarin.Forms;

namespace TigerNutrition
{
    public class TweetCell : ViewCell
    {
        public TweetCell()
        {
            var usernameLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, this),
                FontAttributes = FontAttributes.Bold
            };
            usernameLabel.SetBinding(Label.TextProperty, "RealName");

            // Icon.png is the source only until a binding context supplies ProfilePicUrl through
            // the binding on the next line.
            var profileImage = new Image {Source = new FileImageSource {File = "Icon.png"}, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.Start};
            profileImage.SetBinding(Image.SourceProperty, "ProfilePicUrl");

            var fuzzyTime = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, this),
                VerticalOptions = LayoutOptions.StartAndExpand,
                XAlign = TextAlignment.End,
            };
            fuzzyTime.SetBinding(Label.TextProperty, "FuzzyTime");

            var tweetLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, this),
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            tweetLabel.SetBinding(Label.FormattedTextProperty, "FormattedTweetText");

            // Columns split the width 1:4:1; both rows size to their content.
            var mainGrid = new Grid
            {
                Padding = new Thickness(5),
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(4, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                },
                RowDefinitions =
                {
                    new RowDefinition {Height = GridLength.Auto},
                    new RowDefinition {Height = GridLength.Auto}
                }
            };
            // Arguments are left, right, top, bottom: the image fills column 0 across both rows,
            // name and time share row 0, and the tweet text spans columns 1 and 2 in row 1.
            mainGrid.Children.Add(profileImage, 0, 1, 0, 2);
            mainGrid.Children.Add(usernameLabel, 1, 2, 0, 1);
            mainGrid.Children.Add(fuzzyTime, 2, 3, 0, 1);
            mainGrid.Children.Add(tweetLabel, 1, 3, 1, 2);

            View = mainGrid;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The cast requires every item bound to this cell to be a Tweet with non-null
            // TweetText; a null context, which the list sets when it lets the cell go, leaves the
            // height as it is.
            var tweet = (Tweet)BindingContext;
            if (tweet == null)
                return;

            // Assumes about 35 characters per line at 20 units each, plus 30. For example, 100
            // characters gives ceiling(2.86) = 3 lines, so the height is 90.
            double lineMultiplier = System.Math.Ceiling(tweet.TweetText.Length/35.0);

            Height = (lineMultiplier*20.0) + 30;

            // Floor for short tweets: 20 characters gives one line and a height of 50, which is
            // raised to 60.
            if (Height < 60.0)
            {
                Height = 60.0;
            }
        }
    }
}
