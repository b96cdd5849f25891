/*
 * Holds fixed text constants and one ordered list of station and plate names as static members of
 * a single class, so they are read without creating an instance.
 */
using System.Collections.Generic;

namespace TigerNutrition
{
    public static class Strings
    {
        /// <summary>
        /// Verbatim string kept on one line; the double spaces after some sentences are part of the
        /// value.
        /// </summary>
        public const string AboutTigerNutritionDescription = @"Whether you are home or away, we believe how you eat will impact the way you feel, train, compete, and recover.  Use this app to help you make health and performance based choices in Northfield, around the Southeastern Conference, and at the Atlanta Airport.  The plates in the “healthy eating” section, give you a quick example of what your meals could look like depending on your goals and the season you are in.  Please contact your Sports Dietitian with any specific questions.";
        public const string AboutCampusWebSolutionsDescription = @"This app was developed by Northfield Digital Studio. Our team of experienced professionals, backed by top-notch student programmers, stands ready to help your department or office with creating, supporting and maintaining web and mobile applications to meet a wide variety of needs.";

        /// <summary>
        /// Fourteen names whose position in the list is the only order they carry; readonly fixes
        /// the reference, but callers can still add, remove or reorder entries in this one shared
        /// list.
        /// </summary>
        public static readonly List<string> WellnessKitchenSortOrder = new List<string>
        {
            "Deli",
            "Pizza",
            "Pasta Station",
            "The Grill",
            "Home Corner",
            "Action",
            "Chef's Feature",
            "Dessert",
            "Performance Plate 1",
            "Performance Plate 2",
            "Building Mass 1",
            "Building Mass 2",
            "Salty Sweater",
            "Injury Recovery"
        };
    }
}
