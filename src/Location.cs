/*
 * Supplies the device position to distance calculations, caching the last successful fix for five
 * minutes in a static field shared by all callers. When the geolocator throws, the error is logged
 * and fixed fallback coordinates are returned without being cached, so the next call asks the
 * device again. Distances use a flat approximation that scales degree differences to miles.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Labs.Services.Geolocation;

namespace TigerNutrition
{
	public static class Location
	{
		/// <summary>
		/// Cache lifetime in minutes, compared against DateTime.Now.
		/// </summary>
		private const double POSITIONCACHEDURATION = 5.0;
		private static PositionCache LastKnownPosition;

		private class PositionCache
		{
			public Position Position { get; set; }
			public DateTime TimeStamp {	get; set; }
		}

		/// <summary>
		/// Returns a Position object with the latitude and longitude of the device.
		/// </summary>
		/// <returns></returns>
		public static async Task<Position> GetCurrentPosition ()
		{
			if (LastKnownPosition == null) // Add a new cache
				LastKnownPosition = new PositionCache ();

			// A fix stamped four minutes ago is reused; one stamped six minutes ago, or a
			// never-filled cache whose Position is still null, triggers a new lookup.
			if ((LastKnownPosition.Position != null) && (LastKnownPosition.TimeStamp > DateTime.Now.AddMinutes (-POSITIONCACHEDURATION))) // Return the current cache
				return LastKnownPosition.Position;

			try {
				CancellationTokenSource cts = new CancellationTokenSource ();
				var geolocator = DependencyService.Get<IGeolocator> ();
				geolocator.DesiredAccuracy = 1000;
				// Waits at most 10000 ms for a fix.
				var position = await geolocator.GetPositionAsync (timeout: 10000, token: cts.Token);
				LastKnownPosition.Position = position;
				LastKnownPosition.TimeStamp = DateTime.Now;
				return position;
			} catch (Exception ex) {
				var exceptionMessage = ex.Message + "\n" + ex.StackTrace;

				await Analytics.LogAnalytics ("Exception", "Geolocation Error", exceptionMessage);

				var position = new Position ();
				position.Latitude = 32.599397056877;
				position.Longitude = -85.4904985427856;
				return position;
			}
		}

		/// <summary>
		/// Returns a ditance in miles between the device and the closest restaurant supplied in the method's parameters.
		/// </summary>
		/// <returns>The distance to closest restaurant.</returns>
		public static async Task<double> FindDistanceToClosestRestaurant (IEnumerable<Restaurant> restaurants)
		{
			var position = await GetCurrentPosition ();

			// Stays double.MaxValue when the list is empty or no restaurant has CanMap set.
			double shortestDistance = double.MaxValue;

			foreach (var restaurant in restaurants)
				if (restaurant.CanMap) {
					double distance = FindDistance (position.Latitude, position.Longitude, restaurant.Lat, restaurant.Lon);
					if (distance < shortestDistance)
						shortestDistance = distance;
				}

			return shortestDistance;
		}

		public static async Task<double> FindDistanceToRestaurant (Restaurant restaurant)
		{
			var position = await GetCurrentPosition ();

			return FindDistance (position.Latitude, position.Longitude, restaurant.Lat, restaurant.Lon);
		}

		private static double FindDistance(double lat1, double lon1, double lat2, double lon2)
		{
			// 69.1 and 53 scale degree differences to miles; e.g. 0.1° north and 0.1° east give
			// 6.91 and 5.3, so sqrt(47.75 + 28.09) ≈ 8.71 miles.
			double mlat = 69.1 * (lat2 - lat1);
			double mlon = 53 * (lon2 - lon1);

			return Math.Sqrt(mlat*mlat+mlon*mlon);
		}
	}
}
