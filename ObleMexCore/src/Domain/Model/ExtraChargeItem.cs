namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// One line of an order's extra-charge breakdown.
    /// </summary>
    public class ExtraChargeItem
    {
        public string Title { get; set; }     // 고객에게 보이는 내용
        public double? Charge { get; set; }   // 할증금
    }
}
