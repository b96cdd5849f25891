/*
 * Defines one menu entry, stored as a row in the local SQLite table keyed by Id; rows with Deleted
 * set stay stored but are filtered out of the displayed menu.
 */
using System;
using SQLite;
using TigerNutrition.SQLite;
using Xamarin.Forms;

namespace TigerNutrition
{
    #region WellnessKitchenMenuItem
    public class WellnessKitchenMenuItem : IDatabaseTableRow
    {
        [PrimaryKey]
        public int Id { get; set; }
        public DateTime? MenuDate { get; set; }
        public string Meal { get; set; }
        public string Station { get; set; }
        public string Category { get; set; }
        public string Item { get; set; }
        public DateTime? LastModified { get; set; }
        public bool Deleted { get; set; }
    }
    #endregion
}
