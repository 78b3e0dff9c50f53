/*
 * Holds the form state for one delivery request, checks it and turns it into a DeliveryRequest.
 * SetExpectedDeliveryFee loads a fee quote, fills the fee fields from it and keeps the quote
 * object. GetDeliveryRequest then copies the form values and that quote into the outgoing request.
 * Validate combines the data annotation checks with rules that depend on the pay method and on the
 * phone requirement flag. Clear resets the form for a new entry and drops the quote, while
 * ClearExpectedDeliveryFee drops only the quote.
 */
using System.Collections.Generic;
using ObleMex.Core.Domain.Model.Store;
using ObleMex.Core.Domain.Model.Store.DeliveryRequest;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model.Enums;
using System.ComponentModel.DataAnnotations;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Properties;
using System.Linq;

namespace ObleMex.Core.Presentation.Model
{
    // 배송요청 시 사용하는 모델
    public class DeliveryRequestManagement : ValidationModelBase
    {
        // 배송지 전화번호 필수 여부
        private bool _destPhoneRequired;
        /// <summary>
        /// Set from outside; when true, ValidateProperties also rejects a blank DestPhone, on top
        /// of the length rule below.
        /// </summary>
        public bool DestPhoneRequired { get => _destPhoneRequired; set => SetProperty(ref _destPhoneRequired, value); }
        // 배송지 전화번호
        private string _destPhone;
        /// <summary>
        /// Limits the phone to 7 through 12 characters; a blank phone is rejected separately in
        /// ValidateProperties when DestPhoneRequired is set.
        /// </summary>
        [AllowEmptyStringLength(12, MinimumLength = 7, ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = nameof(Resources.dest_phone_invalid_message))]
        public string DestPhone { get => _destPhone; set => SetProperty(ref _destPhone, value); }

        // 물품가격, 일회용품개수
        private int? _cargoPrice;
        /// <summary>
        /// Must be present and within 0 to 5,000,000; when the pay method is not prepaid,
        /// ValidateProperties further requires at least 1.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = nameof(Resources.msg_field_required))]
        [Range(0, 5000000, ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = nameof(Resources.cargo_price_max_invalid_message))]
        public int? CargoPrice { get => _cargoPrice; set => SetProperty(ref _cargoPrice, value); }
        private int? _disposableCupCount;
        /// <summary>
        /// The upper bound of 33333 keeps the derived deposit at most 33333 × 300 = 9,999,900.
        /// </summary>
        [Range(0, 33333, ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = nameof(Resources.disposable_cup_count_invalid_message))]
        public int? DisposableCupCount { get => _disposableCupCount; set { if (SetProperty(ref _disposableCupCount, value)) DisposableCupDepositAmount = _disposableCupCount.GetValueOrDefault() * 300; } }
        private int _disposableCupDepositAmount;
        /// <summary>
        /// Derived from DisposableCupCount and compared with CargoPrice in ValidateProperties.
        /// </summary>
        public int DisposableCupDepositAmount { get => _disposableCupDepositAmount; set => SetProperty(ref _disposableCupDepositAmount, value); }

        // 배달지 정보
        private StoreAddress _destAddress;
        [Required(ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = nameof(Resources.msg_field_required))]
        public StoreAddress DestAddress { get => _destAddress; set => SetProperty(ref _destAddress, value); }

        // 물품비 결제방법
        private StoreCargoPricePayMethod _cargoPricePayMethod;
        public StoreCargoPricePayMethod CargoPricePayMethod { get => _cargoPricePayMethod; set => SetProperty(ref _cargoPricePayMethod, value); }

        // 픽업 요청시간
        private int? _requestedPickUpIn;
        [Required(ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = nameof(Resources.msg_field_required))]
        public int? RequestedPickUpIn { get => _requestedPickUpIn; set => SetProperty(ref _requestedPickUpIn, value); }

        // 주문번호
        private string _applicantOrderNumber;
        public string ApplicantOrderNumber { get => _applicantOrderNumber; set => SetProperty(ref _applicantOrderNumber, value); }

        // 신청자 전달사항 
        private StoreApplicantNoteOption _applicantNotes;
        public StoreApplicantNoteOption ApplicantNotes { get => _applicantNotes; set => SetProperty(ref _applicantNotes, value); }
        private string _applicantCustomNotes;
        public string ApplicantCustomNotes { get => _applicantCustomNotes; set => SetProperty(ref _applicantCustomNotes, value); }

        // 주문플랫폼
        private StoreDeliverySource _Source;
        public StoreDeliverySource Source { get => _Source; set => SetProperty(ref _Source, value); }

        // 예상금액 변경시 초기화할 것
        private decimal? _baseFee;
        public decimal? BaseFee { get => _baseFee; set => SetProperty(ref _baseFee, value); }
        private List<ExtraFee> _extraFees;
        public List<ExtraFee> ExtraFees { get => _extraFees; set => SetProperty(ref _extraFees, value); }
        private decimal? _totalExtraFee;
        public decimal? TotalExtraFee { get => _totalExtraFee; set => SetProperty(ref _totalExtraFee, value); }
        private decimal? _totalFee;
        public decimal? TotalFee { get => _totalFee; set => SetProperty(ref _totalFee, value); }
        private double? _distance;
        public double? Distance { get => _distance; set => SetProperty(ref _distance, value); }

        // 배송견적 조회 시 반환되는 값 전체
        public ExpectedDeliveryFee ExpectedDeliveryFee { get; private set; }

        // 배송 견적 계산
        public void SetExpectedDeliveryFee(DeliveryQuotes quotes)
        {
            ExpectedDeliveryFee = quotes;
            BaseFee = (decimal)quotes.BaseFee;
            ExtraFees = quotes.ExtraFees;
            // The quote distance is divided by 1000 before it is stored here.
            Distance = quotes.Distance / 1000;

            // Missing extra fees sum to 0 rather than null, so TotalFee stays a number; for
            // example fees of 500 and 1,000 give 1,500, and with a base fee of 3,000 TotalFee
            // becomes 4,500.
            TotalExtraFee = (decimal?)ExtraFees?.Sum(f => f.Amount) ?? 0;
            TotalFee = BaseFee + TotalExtraFee;
        }

        // 배송요청
        public DeliveryRequest GetDeliveryRequest()
        {
            // Only the deposit amount goes into AdditionalInfo, not the cup count itself.
            var request = new DeliveryRequest
            {
                DestAddress = DestAddress,
                ExpectedDeliveryFee = ExpectedDeliveryFee,
                DestPhone = DestPhone,
                CargoPricePayMethod = CargoPricePayMethod,
                RequestedPickUpIn = RequestedPickUpIn,
                CargoPrice = CargoPrice,
                ApplicantOrderNumber = ApplicantOrderNumber,
                AdditionalInfo = new AdditionalInfo
                {
                    DisposableCupDepositAmount = DisposableCupDepositAmount,
                    Source = Source
                }
            };
            // The Empty option sends no note, CustomInput sends the typed text, and any other
            // option sends its own localized description.
            switch (ApplicantNotes)
            {
                case StoreApplicantNoteOption.Empty:
                    request.ApplicantNotes = null;
                    break;
                case StoreApplicantNoteOption.CustomInput:
                    request.ApplicantNotes = ApplicantCustomNotes;
                    break;
                default:
                    request.ApplicantNotes = ApplicantNotes.GetLocalizedDescription();
                    break;
            }
            return request;
        }

        /// <summary>
        /// Resets the form for a new request: pick-up time starts at the given minimum, the pay
        /// method at prepaid, and notes and source at Empty. DestPhoneRequired and
        /// ApplicantCustomNotes keep their values.
        /// </summary>
        public void Clear(int? MinPickUpRequestTime)
        {
            DestAddress = null;
            DestPhone = null;
            CargoPrice = null;
            // Going through the property also resets DisposableCupDepositAmount to 0 through its
            // setter, unless the count was already null.
            DisposableCupCount = null;
            ApplicantOrderNumber = null;
            CargoPricePayMethod = StoreCargoPricePayMethod.Prepaid;
            RequestedPickUpIn = MinPickUpRequestTime;
            ApplicantNotes = StoreApplicantNoteOption.Empty;
            Source = StoreDeliverySource.Empty;

            // The quote is dropped as well, so an earlier fee is not carried into the next
            // request.
            ClearExpectedDeliveryFee();
        }
        /// <summary>
        /// Drops the quote and every value derived from it, so the fee fields stay empty until
        /// SetExpectedDeliveryFee runs again.
        /// </summary>
        public void ClearExpectedDeliveryFee()
        {
            ExpectedDeliveryFee = null;
            BaseFee = null;
            ExtraFees = null;
            Distance = null;
            TotalExtraFee = null;
            TotalFee = null;
        }

        public override bool Validate()
        {
            // Old errors are removed first so each run reports only the current state.
            ClearValidationErrors();
            ValidateProperties();

            // Notifies for all properties at once after the errors are collected, then reports
            // success only when no error was added.
            RaiseAllErrorsChanged();
            return !HasErrors;
        }

        protected void ValidateProperties()
        {
            // This error is added whatever the length attribute decides, so a required but blank
            // phone always fails.
            if (DestPhoneRequired && string.IsNullOrWhiteSpace(DestPhone))
            {
                AddValidationError(nameof(DestPhone), Resources.dest_phone_invalid_message);
            }

            ValidateProperty(() => DestPhone);
            ValidateProperty(() => CargoPrice);
            ValidateProperty(() => DisposableCupCount);

            // 선납이 아닐 경우만 검증
            if (CargoPricePayMethod != StoreCargoPricePayMethod.Prepaid)
            {
                // A null CargoPrice makes both comparisons false, so a missing price is reported
                // only by the Required attribute.
                if (CargoPrice < 1)
                {
                    AddValidationError(nameof(CargoPrice), Resources.cargo_price_min_invalid_message);
                }
                // For example a price of 500 with 2 cups (deposit 600) fails; the error is
                // attached to DisposableCupDepositAmount, not to CargoPrice.
                if (CargoPrice < DisposableCupDepositAmount)
                {
                    AddValidationError(nameof(DisposableCupDepositAmount), Resources.disposable_cup_amount_invalid_message);
                }
            }

            ValidateProperty(() => DestAddress);
        }
    }
}
