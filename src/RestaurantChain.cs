/*
 * Groups restaurants under one chain name, with the nearest one's distance.
 */
using System.Collections.Generic;

namespace TigerNutrition
{
	public class RestaurantChain
	{
		public string Name { get; set; }
		public double DistanceToClosestRestaurant { get; set; }
		public List<Restaurant> Restaurants { get; set; }
	}
}
