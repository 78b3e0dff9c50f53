/*
 * Latitude and longitude pair whose parts may be null.
 */
namespace ObleMex.Core.Domain.Model
{
    public class LatLng
    {
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }

        /// <summary>
        /// Null or zero in either part makes it invalid, so (0, 127) is invalid.
        /// </summary>
        public bool IsValid => (Latitude ?? 0) != 0 && (Longitude ?? 0) != 0;
    }
}
