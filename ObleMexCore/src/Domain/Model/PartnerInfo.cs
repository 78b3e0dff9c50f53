/*
 * Holds one partner record with contact, owner and region fields, and orders records only by
 * PartnerId; the non-generic CompareTo and the four relational operators all delegate to
 * CompareTo(PartnerInfo).
 */
using System;

namespace ObleMex.Core.Domain.Model
{
    public class PartnerInfo : IComparable<PartnerInfo>, IComparable
    {
        public long PartnerId { get; set; }

        public string PartnerNumber { get; set; }

        public string PartnerName { get; set; }

        public string Phone1 { get; set; }

        public long UserId { get; set; }

        public string UserName { get; set; }

        public string CeoName { get; set; }

        public DateTime CreatedAt { get; set; }
        public string CityDo { get; set; }
        public string GuGun { get; set; }
        public string EupMyunDong { get; set; }

        public bool? IsAiDispatchEnabled { get; set; }

        public int CompareTo(PartnerInfo other)
        {
            // All other fields are ignored, so two records with equal PartnerId compare as 0;
            // other must be non-null because its PartnerId is read directly.
            return this.PartnerId.CompareTo(other.PartnerId);
        }

        int IComparable.CompareTo(object obj)
        {
            // A null obj also fails this cast and so throws ArgumentException, as does an object
            // of any other type.
            PartnerInfo partnerInfo = obj as PartnerInfo;
            if (partnerInfo != null)
            {
                return this.CompareTo(partnerInfo);
            }
            else
                throw new ArgumentException(typeof(PartnerInfo).Name + " 객체가 아닙니다.", "obj");
        }

        /// <summary>
        /// left must be non-null; == is not overloaded, so it still compares references rather than
        /// PartnerId.
        /// </summary>
        public static bool operator <(PartnerInfo left, PartnerInfo right)
        {
            return left.CompareTo(right) < 0;
        }

        public static bool operator <=(PartnerInfo left, PartnerInfo right)
        {
            return left.CompareTo(right) <= 0;
        }

        public static bool operator >(PartnerInfo left, PartnerInfo right)
        {
            return left.CompareTo(right) > 0;
        }

        public static bool operator >=(PartnerInfo left, PartnerInfo right)
        {
            return left.CompareTo(right) >= 0;
        }
    }
}
