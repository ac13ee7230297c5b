// Stand-in for System.Device.Location.GeoCoordinate (System.Device), which Mono lacks and no served
// package holds: only the members NgoController calls.
using System;

namespace System.Device.Location
{
    public class GeoCoordinate
    {
        const double EarthRadius = 6376500.0;
        readonly double latitude, longitude;

        /// <summary>
        /// Unlike System.Device, out-of-range coordinates don't throw here.
        /// </summary>
        public GeoCoordinate(double latitude, double longitude)
        {
            this.latitude = latitude;
            this.longitude = longitude;
        }

        // Great-circle distance in metres (haversine).
        public double GetDistanceTo(GeoCoordinate other)
        {
            double toRad = Math.PI / 180;
            double dLat = (other.latitude - latitude) * toRad, dLon = (other.longitude - longitude) * toRad;
            double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(latitude * toRad) * Math.Cos(other.latitude * toRad) * Math.Pow(Math.Sin(dLon / 2), 2);
            return EarthRadius * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }
}
