// Stand-in for Xamarin.Forms.Labs' geolocation service, which is not served: only the members that
// the app calls. The phone (here the stand-in host) registers the IGeolocator.
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms.Labs.Services.Geolocation
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        Task<Position> GetPositionAsync(int timeout, CancellationToken token);
    }
}
