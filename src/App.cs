using Xamarin.Forms;

namespace TigerNutrition
{
    /// <summary>
    /// The class the phone loads: a side menu on Android, tabs on iOS.
    /// </summary>
    public class App : Application
    {
        public App()
        {
            MainPage = Device.OS == TargetPlatform.Android ? (Page)new AndroidContainer() : new iOSContainer();
        }
    }
}
