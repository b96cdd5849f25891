using System;
using System.Threading.Tasks;

namespace TigerNutrition
{
    public static class Analytics
    {
        /// <summary>
        /// No analytics service is reached: each event is written as one line of the app's output.
        /// </summary>
        public static Task LogAnalytics(string category, string action, string label)
        {
            Console.WriteLine("Analytics: {0} | {1} | {2}", category, action, label);
            return Task.FromResult(0);
        }
    }
}
