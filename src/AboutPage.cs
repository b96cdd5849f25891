/*
 * Builds a static, scrollable about page: a header image, two bold-titled text blocks and a
 * platform-specific image between them, all stacked vertically inside a ScrollView. On Android the
 * page shows the title "About" while visible and switches it to "Wellness Kitchen" while hidden.
 */
using Xamarin.Forms;

namespace TigerNutrition
{	
	public class AboutPage : ContentPageWithTabsAndNavigation
	{	
		public AboutPage () : base(false)
		{
			// Overrides the false passed to the base constructor, so the base OnAppearing sets the
			// menu title icon on Android instead of the back icon.
			IsRoot = true;
			Title = "About";

			var stack = new StackLayout {
				Orientation = StackOrientation.Vertical,
				Spacing = 10,
				Children = {
					new Image { Source = ImageSource.FromFile ("WellnessKitchen.jpg"), Aspect = Aspect.AspectFit },
					new StackLayout {
						Padding = 10,
						Children = {
							new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, this), FontAttributes = FontAttributes.Bold, Text = "About Tiger Nutrition" },
							new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, this), Text = "Whether you are home or away, we believe how you eat will impact the way you feel, train, compete, and recover.  Use this app to help you make health and performance based choices in Auburn, around the Southeastern Conference, and at the Atlanta Airport.  The plates in the “healthy eating” section, give you a quick example of what your meals could look like depending on your goals and the season you are in.  Please contact your Sports Dietitian with any specific questions.", LineBreakMode = LineBreakMode.WordWrap }
						}
					}
				}
			};

			var image = new Image ();

			// Android loads a .jpg of this image name, other platforms a .png.
			if (Device.OS == TargetPlatform.Android) {
				image.Source = ImageSource.FromFile ("MeldaVia.jpg");
			} else {
				image.Source = ImageSource.FromFile ("MeldaVia.png");
			}

			image.Aspect = Aspect.AspectFit;

			// Added after the first text block, so this image sits between the two sections.
			stack.Children.Add (image);

			stack.Children.Add (
				new StackLayout {
					Padding = 10,
					Children = {
						new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, this), FontAttributes = FontAttributes.Bold, Text = "About Bluefield Digital Group" },
						new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, this), Text = "This app was developed by Bluefield Digital Group. Our team of experienced professionals, backed by top-notch student programmers, stands ready to help your department or office with creating, supporting and maintaining web and mobile applications to meet a wide variety of needs.", LineBreakMode = LineBreakMode.WordWrap }
					}
				});

			// The ScrollView lets the word-wrapped text run past the screen height.
			this.Content = new ScrollView {
				VerticalOptions = LayoutOptions.FillAndExpand,
				Content = stack
			};
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			// Restores the title that OnDisappearing replaces on Android.
			if (Device.OS == TargetPlatform.Android)
				Title = "About";
		}

		protected override void OnDisappearing ()
		{
			base.OnDisappearing ();

			// Only Android changes the title when the page is hidden; other platforms keep
			// "About".
			if (Device.OS == TargetPlatform.Android)
				Title = "Wellness Kitchen";
		}
	}
}
