using System.Reflection;
using Host;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using SQLite;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TigerNutrition.Tests
{
    /// <summary>
    /// Each test starts the app in the stand-in phone, on an empty store, against a stand-in server
    /// of its own that serves what the test puts in its data folder.
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        /// <summary>
        /// Static, so every test finds the same store file under it; the constructor empties its
        /// tables rather than starting a new folder.
        /// </summary>
        static readonly string Home = Directory.CreateTempSubdirectory().FullName;
        protected readonly StringWriter Log = new StringWriter();
        readonly string data = Directory.CreateTempSubdirectory().FullName;
        readonly WebApplication server;

        static AppTest()
        {
            Environment.SetEnvironmentVariable("HOME", Home);
            Directory.CreateDirectory(Path.Combine(Home, "Documents"));
        }

        protected AppTest()
        {
            Console.SetOut(Log);
            // Port 0 lets the system pick a free port, so each test's server stands alone; the
            // started server's first URL carries that port.
            server = Server.Start(data, "http://127.0.0.1:0");
            Environment.SetEnvironmentVariable("TIGERNUTRITION_SERVER", server.Urls.First());
            Environment.SetEnvironmentVariable("TIGERNUTRITION_POSITION", "32.6,-85.49");
            // Clears the position that Location caches in a static field, so a fix from one test
            // never answers for the next.
            typeof(Location).GetField("LastKnownPosition", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, null);
            using var store = new SQLiteConnection(Path.Combine(Home, "Documents", "TigerNutrition.db3"));
            // Table names come from sqlite_master and are quoted, so every table is emptied,
            // whatever its name.
            foreach (var table in store.QueryScalars<string>("select name from sqlite_master where type = 'table'"))
                store.Execute($"delete from \"{table}\"");
        }

        /// <summary>
        /// The server reads the file again on each request, so a test can change what is served
        /// between two loads.
        /// </summary>
        protected void Serve(string list, object rows) => File.WriteAllText(Path.Combine(data, list + ".json"), JsonConvert.SerializeObject(rows));

        protected void StopServer() => server.StopAsync().Wait();

        public void Dispose() => StopServer();
    }
}
