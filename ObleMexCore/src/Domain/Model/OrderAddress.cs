/*
 * Address of an order held as separate named parts for both address schemes, with coordinates and
 * zip code, plus one derived joined string.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObleMex.Core.Domain.Model
{
    public class OrderAddress
    {
        public string BaseAddress { get; set; }
        public string BunjiAddress { get; set; }
        public string BunjiNo { get; set; }
        public string CityDo { get; set; }
        public string EupMyunDong { get; set; }
        public string GuGun { get; set; }
        public LatLng LatLng { get; set; }
        public string Ri { get; set; }
        public string RoadAddress { get; set; }
        public string RoadName { get; set; }
        public string BuildingNo { get; set; }
        public string Zipcode { get; set; }

        /// <summary>
        /// Joins GuGun, EupMyunDong, Ri and BunjiNo with single spaces, skipping null or whitespace
        /// parts, so an empty Ri leaves no double space; all blank gives an empty string, never
        /// null.
        /// </summary>
        public string GuGunEupMyunDongRiBunji
        {
            get
            {
                var dataSource = new List<string>
                {
                    GuGun,
                    EupMyunDong,
                    Ri,
                    BunjiNo
                };

                return string.Join(" ", dataSource.Where(i => !string.IsNullOrWhiteSpace(i)));
            }
        }
    }

}
