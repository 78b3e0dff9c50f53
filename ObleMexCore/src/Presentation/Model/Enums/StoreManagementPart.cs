namespace ObleMex.Core.Presentation.Model.Enums
{
    /// <summary>
    /// 가게 관리뷰 섹션 구분
    /// </summary>
    public enum StoreManagementPart
    {
        /// <summary>
        /// Values run 0 to 2 in declaration order.
        /// </summary>
        Basic,
        Pricing,
        Region
    }
}
