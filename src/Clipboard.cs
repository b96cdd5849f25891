using Xamarin.Forms;

namespace TigerNutrition
{
    /// <summary>
    /// The phone's clipboard, which each platform registers with the DependencyService.
    /// </summary>
    public interface IClipboard
    {
        void SetText(string text);
    }

    public static class Clipboard
    {
        public static void SetText(string text)
        {
            DependencyService.Get<IClipboard>().SetText(text);
        }
    }
}
