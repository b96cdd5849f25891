/*
 * Describes one restaurant menu item, stored as a SQLite row keyed by Id and read from or written
 * to JSON, with a computed flag for the list view.
 */
using System;
using Newtonsoft.Json;
using SQLite;
using TigerNutrition.SQLite;
using Xamarin.Forms;

namespace TigerNutrition
{
    public class RestaurantMenuItem : IDatabaseTableRow
    {
        public RestaurantMenuItem()
        {
        }

        [PrimaryKey]
        public int Id { get; set; }
        public string ItemName { get; set; }
        public int RestaurantID { get; set; }
        public string RestaurantName { get; set; }
        public string MenuType { get; set; }
        public string Portion { get; set; }
        public string Calories { get; set; }
        public string Description { get; set; }
        public DateTime? LastModified { get; set; }
        public bool Deleted { get; set; }

        /// <summary>
        /// Not part of the JSON; true when at least one of Description, Portion or Calories has
        /// non-whitespace text. For example, only Calories "250" gives true, and all three blank
        /// gives false.
        /// </summary>
        [JsonIgnore]
        public bool ShouldShowDisclosure
        {
            get
            {
                return !(string.IsNullOrWhiteSpace(Description) && string.IsNullOrWhiteSpace(Portion) && string.IsNullOrWhiteSpace(Calories));
            }
        }
    }
}
