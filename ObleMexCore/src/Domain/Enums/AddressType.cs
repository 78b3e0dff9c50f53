namespace ObleMex.Core.Domain.Enums
{
    /// <summary>
    /// 배달 상세 주소 타입
    /// </summary>
    public enum AddressType
    {
        /// <summary>
        /// Tells whether a detailed address is a lot-number form or a road-name form.
        /// </summary>
        BUNJI,
        ROAD
    }
}
