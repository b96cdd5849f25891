using System;
using SQLite;

namespace TigerNutrition
{
    /// <summary>
    /// One restaurant location, stored by Id and filled from the service's JSON.
    /// </summary>
    public class Restaurant : IDatabaseTableRow
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public DateTime? LastModified { get; set; }
        public bool Deleted { get; set; }

        /// <summary>
        /// Miles from the device, set when the chain's locations are listed.
        /// </summary>
        [Ignore]
        public double Distance { get; set; }

        /// <summary>
        /// A restaurant without a position has 0 for both Lat and Lon.
        /// </summary>
        public bool CanMap
        {
            get { return Lat != 0 || Lon != 0; }
        }

        public string CityStateWithDistance
        {
            get
            {
                return CanMap ? string.Format("{0}, {1} ({2:0.0} miles)", City, State, Distance) : City + ", " + State;
            }
        }
    }
}
