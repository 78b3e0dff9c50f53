using ObleMex.Core.Presentation.Model.Enums;

namespace ObleMex.Core.Domain.Model.Store.DeliveryRequest
{
    /// <summary>
    /// A store's delivery request, sent with the quote it was priced at.
    /// </summary>
    public class DeliveryRequest
    {
        public StoreAddress DestAddress { get; set; }   // 배송지
        public ExpectedDeliveryFee ExpectedDeliveryFee { get; set; }   // 예상 배송비
        public string DestPhone { get; set; }   // 배송지 전화번호
        public StoreCargoPricePayMethod CargoPricePayMethod { get; set; }   // 물품비 결제 방법
        public int? RequestedPickUpIn { get; set; }   // 픽업 요청 시간 (분)
        public int? CargoPrice { get; set; }   // 물품 가격
        public string ApplicantOrderNumber { get; set; }   // 주문번호
        public string ApplicantNotes { get; set; }   // 전달사항
        public AdditionalInfo AdditionalInfo { get; set; }
    }
}
