using System.Runtime.Serialization;
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Presentation.Model.Enums
{
    /// <summary>
    /// 재촉하기 요청 경로
    /// </summary>
    public enum StoreDeliverySource
    {
        /// <summary>
        /// 없음
        /// </summary>
        [LocalizedEnum("not_selected", NameResourceType = typeof(Properties.Resources))]
        [EnumMember(Value = "EMPTY")]
        Empty = 0,
        /// <summary>
        /// 전화
        /// </summary>
        [LocalizedEnum("phone_call", NameResourceType = typeof(Properties.Resources))]
        [EnumMember(Value = "PHONE_CALL")]
        Phone_call = 1,
        /// <summary>
        /// 배민
        /// </summary>
        [LocalizedEnum("baemin", NameResourceType = typeof(Properties.Resources))]
        [EnumMember(Value = "BAEMIN")]
        Baemin = 2,
        /// <summary>
        /// 요기요
        /// </summary>
        [LocalizedEnum("yogiyo", NameResourceType = typeof(Properties.Resources))]
        [EnumMember(Value = "YOGIYO")]
        Yogiyo = 3,
        /// <summary>
        /// 카카오
        /// </summary>
        [LocalizedEnum("kakao", NameResourceType = typeof(Properties.Resources))]
        [EnumMember(Value = "KAKAO")]
        Kakao = 4,
        /// <summary>
        /// 네이버
        /// </summary>
        [LocalizedEnum("naver", NameResourceType = typeof(Properties.Resources))]
        [EnumMember(Value = "NAVER")]
        Naver = 5
    }
}
