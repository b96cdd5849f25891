// Stand-in for the app's web API, which can't be reached here: it serves the app's lists from JSON
// files in a data folder, bound to 127.0.0.1.
// `dotnet run --project stubs/Server -- <data folder> [url, by default http://127.0.0.1:5080]`
using System.Text.Json.Nodes;

public static class Server
{
    public static void Main(string[] args)
    {
        var app = Start(args[0], args.Length > 1 ? args[1] : "http://127.0.0.1:5080");
        Console.WriteLine($"Serving {args[0]} at {app.Urls.First()}");
        app.WaitForShutdown();
    }

    /// <summary>
    /// GET /tigernutrition/api/1.1/{list} serves the rows of {list}.json: restaurantID keeps that
    /// restaurant's rows, and lastModified, in the form the app sends it, the rows changed at or after it.
    /// </summary>
    public static WebApplication Start(string dataFolder, string url)
    {
        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        var app = builder.Build();
        app.MapGet("/tigernutrition/api/1.1/{list}", (string list, int? restaurantID, string? lastModified) =>
        {
            var file = Path.Combine(dataFolder, list + ".json");
            if (!File.Exists(file))
                return Results.NotFound();
            var rows = JsonNode.Parse(File.ReadAllText(file))!.AsArray().Where(row =>
                (restaurantID == null || (int?)row?["RestaurantID"] == restaurantID) &&
                (lastModified == null || (DateTime?)row?["LastModified"] >= DateTime.Parse(lastModified)));
            return Results.Text(new JsonArray(rows.Select(row => row?.DeepClone()).ToArray()).ToJsonString(), "application/json");
        });
        app.Urls.Add(url);
        app.Start();
        return app;
    }
}
