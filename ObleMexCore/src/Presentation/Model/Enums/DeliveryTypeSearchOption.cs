using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Presentation.Model.Enums
{
    /// <summary>
    /// 배송 유형 검색 조건; DirectDelivery searches orders delivered directly (한집배달).
    /// </summary>
    public enum DeliveryTypeSearchOption
    {
        [LocalizedEnum("normal_delivery", NameResourceType = typeof(Properties.Resources))]
        Normal,
        [LocalizedEnum("direct_delivery", NameResourceType = typeof(Properties.Resources))]
        DirectDelivery
    }
}
