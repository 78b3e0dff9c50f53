/*
 * Holds an address in both lot-number (지번) and road-name (도로명) forms and builds display strings
 * from its parts. Addr, NewAddr and the Full* properties call the private builders each time they
 * are read, so they always reflect the current property values and nothing is cached. GetAddress
 * joins EupMyunDong, Ri and the lot number. GetNewAddress joins RoadName, the building number and
 * a bracketed Name. Both number builders use VerifyBunji, which treats blank parts and "0" as
 * absent.
 */
using System.Text;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Domain.Model
{
    public class Address
    {
        // 지번 주소
        public string BaseAddress { get; set; }     // 기본 주소
        public string BunjiAddress { get; set; }    // 지번 주소

        // 도로명 주소
        public string RoadAddress { get; set; }     // 주소
        
        public string CityDo                        // 도
        {
            get;
            set;
        }

        public string GuGun                         // 구
        {
            get;
            set;
        }

        public string EupMyunDong                   // 동
        {
            get;
            set;
        }

        public string Ri                            // 리
        {
            get;
            set;
        }

        public string BunjiFirstNo                 // 지번1
        {
            get;
            set;
        }

        public string BunjiSecondNo                 // 지번2
        {
            get;
            set;
        }

        public string RoadName                      // 로
        {
            get;
            set;
        }

        public string BuildingFirstNo               // 건물1
        {
            get;
            set;
        }

        public string BuildingSecondNo              // 건물2
        {
            get;
            set;
        }

        public LatLng LatLng { get; set; }
        public string DetailAddress { get; set; }     // 상세주소
        public string Name { get; set; }              // 건물명
        public bool? IsMountain { get; set; }         // 산
        public int? IsBasement { get; set; }        // 지하

        public string Addr => GetAddress();
        public string NewAddr => GetNewAddress();
        /// <summary>
        /// Blank parts are not checked here, so they leave extra spaces: CityDo null, GuGun "A" and
        /// Addr "B 1" give " A B 1".
        /// </summary>
        public string FullAddr => $"{CityDo} {GuGun} {Addr}";
        /// <summary>
        /// A null DetailAddress leaves a trailing space after FullAddr.
        /// </summary>
        public string FullDetailAddr => $"{FullAddr} {DetailAddress}";
        public string FullNewAddr => $"{CityDo} {GuGun} {NewAddr}";
        public string FullDetailNewAddr => $"{FullNewAddr} {DetailAddress}";
        public string FullBunji => GetFullBunji();
        public string FullBuilding => GetFullBuilding();
        public string GuDongBunji => $"{GuGun} {Addr}";
        public string AddressProvider { get; set; }

        private string GetAddress()
        {
            var sb = new StringBuilder();

            // A space follows a part only when that part was appended, so missing parts add no
            // double spaces. If FullBunji is empty the result still ends in a space: EupMyunDong
            // "X", Ri null and no lot number give "X ".
            if (AddAddress(ref sb, EupMyunDong))
                sb.Append(" ");

            if (AddAddress(ref sb, Ri))
                sb.Append(" ");

            sb.Append(FullBunji);

            return sb.ToString();
        }

        private string GetNewAddress()
        {
            var sb = new StringBuilder();

            if (AddAddress(ref sb, RoadName))
                sb.Append(" ");

            sb.Append(FullBuilding);

            // RoadName "R", building numbers "12" and "3", and Name "N" give "R 12-3 (N)".
            if (!string.IsNullOrWhiteSpace(Name))
                sb.Append($" ({Name})");

            return sb.ToString();
        }

        /// <summary>
        /// Appends str only when it has non-whitespace characters, and reports whether it did so
        /// that the caller adds a separator only after real content.
        /// </summary>
        private bool AddAddress(ref StringBuilder sb, string str)
        {
            if (!string.IsNullOrWhiteSpace(str))
            {
                sb.Append(str);
                return true;
            }

            return false;
        }

        private string GetFullBunji()
        {
            var sb = new StringBuilder();
            // Only an explicit true adds the mountain prefix; null and false are treated alike.
            // The prefix is added even when no valid lot number follows.
            if (IsMountain == true)
                sb.Append(Resources.mountain);

            // Appending null adds nothing. First "12" and second "0" give "12". First "0" and
            // second "5" give "", because the second number is ignored when the first is invalid.
            sb.Append(
                !VerifyBunji(BunjiFirstNo)
                    ? null
                    : !VerifyBunji(BunjiSecondNo)
                        ? BunjiFirstNo
                        : $"{BunjiFirstNo}-{BunjiSecondNo}"
            );

            return sb.ToString();
        }

        private string GetFullBuilding()
        {
            var str = !VerifyBunji(BuildingFirstNo)
                ? null
                : !VerifyBunji(BuildingSecondNo)
                    ? BuildingFirstNo
                    : $"{BuildingFirstNo}-{BuildingSecondNo}";

            // Only 1 and 2 select a basement prefix. With any other value, including null, str is
            // returned as is and may be null. With 1 or 2 and no building number, the result is
            // the prefix alone.
            switch (IsBasement)
            {
                case 1: return Resources.basement1 + str;
                case 2: return Resources.basement2 + str;
                default: return str;
            }
        }

        private bool VerifyBunji(string bunji)
        {
            // Null, whitespace and the literal "0" all count as no number.
            return !string.IsNullOrWhiteSpace(bunji) && bunji != "0";
        }
    }
}
