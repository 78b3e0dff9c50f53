/*
 * Holds the editable state of a partner form, including contact, bank and business details, and
 * maps it to a PartnerUpdateInfo. Validate always runs a single rule set: it clears previous
 * errors, checks ID confirmation and, when CanEditPassword is set, the password pair, then the
 * required and pattern-checked fields, and finally raises ErrorsChanged for all properties and
 * returns whether no error remains. Changing UserId clears IsConfirmedUserId, so confirmation
 * always refers to the latest ID. GetPartnerUpdateInfo sends the username and the password only
 * when they carry new values.
 */
using System.ComponentModel.DataAnnotations;

using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.Model
{
    /// <summary>
    /// 파트너 정보를 관리하는 모델.
    /// 새로운 파트너 정보를 저장하거나, 기존 파트너 정보를 업데이트하는 데 사용됩니다.
    /// </summary>
    public class PartnerManagement : ValidationModelBase
    {
        /// <summary>
        /// Copied to PartnerId in the payload. No validation reads it.
        /// </summary>
        public long? Id { get; set; }
        /// <summary>
        /// 번호, admin/#.
        /// </summary>
        private string _number;
        /// <summary>
        /// Neither validated nor copied into PartnerUpdateInfo.
        /// </summary>
        public string Number
        {
            get => _number;
            set => SetProperty(ref _number, value);
        }

        /// <summary>
        /// 파트너의 지역 코드.
        /// 선택적으로 제공됩니다.(없으면 국내상사)
        /// </summary>
        private ZoneCode _zoneCode;
        /// <summary>
        /// Not included in the payload built by GetPartnerUpdateInfo.
        /// </summary>
        public ZoneCode ZoneCode
        {
            get => _zoneCode;
            set => SetProperty(ref _zoneCode, value);
        }

        /// <summary>
        /// 파트너 닉네임.
        /// </summary>        
        private string _name;
        /// <summary>
        /// Sent as PartnerName, while UserName below is sent as Name. Keep this cross-mapping in
        /// mind when changing either property.
        /// </summary>
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        /// <summary>
        /// 파트너 이름(법인명?).
        /// </summary>
        private string _userName;
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        /// <summary>
        /// 파트너 ID.
        /// </summary>
        private string _userId;

        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public string UserId
        {
            get => _userId;
            set
            {
                // The flag is reset only when SetProperty returns true. Reassigning the identical
                // ID keeps an earlier confirmation.
                if (SetProperty(ref _userId, value))
                {
                    IsConfirmedUserId = false; // ID 변경되면 다시 체크해
                }
            }
        }
        /// <summary>
        /// 정보 수정 시 기존 ID
        /// </summary>
        public string OriginUserId { get; set; }
        /// <summary>
        /// 등록된 ID를 사용할 수 있는지 확인 여부
        /// </summary>
        public bool IsConfirmedUserId { get; set; }

        /// <summary>
        /// 파트너 비밀번호.
        /// </summary>
        private string _password;
        /// <summary>
        /// The password must be between 10 and 20 characters, but it is validated only while
        /// CanEditPassword is true.
        /// </summary>
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        [StringLength(20, MinimumLength = 10, ErrorMessageResourceName = nameof(Resources.msg_too_short_password), ErrorMessageResourceType = typeof(Resources))]
        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        /// <summary>
        /// 비밀번호 확인
        /// </summary>        
        private string _confirmPassword;
        /// <summary>
        /// Compare requires an exact match with Password. An empty confirmation fails Required
        /// first.
        /// </summary>
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        [Compare("Password", ErrorMessageResourceName = nameof(Resources.msg_not_matching_password), ErrorMessageResourceType = typeof(Resources))]
        public string ConfirmPassword
        {
            get => _confirmPassword;
            set => SetProperty(ref _confirmPassword, value);
        }
        /// <summary>
        /// When false, Validate skips Password and ConfirmPassword entirely, and a blank Password
        /// is sent as null. Its backing field is declared at the end of the class.
        /// </summary>
        public bool CanEditPassword
        {
            get => _canEditPassword;
            set => SetProperty(ref _canEditPassword, value);
        }
        /// <summary>
        /// 휴대전화 번호(01012345678).
        /// </summary>
        private string _phoneNumber1;
        /// <summary>
        /// Only Required applies here, so any non-blank value passes regardless of length or
        /// characters.
        /// </summary>
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public string PhoneNumber1
        {
            get => _phoneNumber1;
            set => SetProperty(ref _phoneNumber1, value);
        }

        /// <summary>
        /// 전화번호.(선택)
        /// </summary>
        private string _phoneNumber2;
        public string PhoneNumber2
        {
            get => _phoneNumber2;
            set => SetProperty(ref _phoneNumber2, value);
        }

        /// <summary>
        /// 이메일.
        /// </summary>
        private string _email;
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        [RegularExpression(@"^(([^<>()[\]\\.,;:\s@""]+(\.[^<>()[\]\\.,;:\s@""]+)*)|("".+""))@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}])|(([a-zA-Z\-0-9]+\.)+[a-zA-Z]{2,}))$", ErrorMessageResourceName = nameof(Resources.msg_invalid_email), ErrorMessageResourceType = typeof(Resources))]
        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        /// <summary>
        /// 주소.
        /// </summary>
        private Address _address;
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public Address Address
        {
            get => _address;
            set => SetProperty(ref _address, value);
        }

        /// <summary>
        /// 기타 정보(선택)
        /// </summary>
        private string _notes;
        public string Notes
        {
            get => _notes;
            set => SetProperty(ref _notes, value);
        }



        /// <summary>
        /// 가입 일자
        /// </summary>
        private System.DateTime? _createdAt;
        public System.DateTime? CreatedAt
        {
            get => _createdAt;
            set => SetProperty(ref _createdAt, value);
        }


        /// <summary>
        /// KICC TID.
        /// </summary>
        private string _tid;
        /// <summary>
        /// Copied to KiccTid without any validation.
        /// </summary>
        public string TID
        {
            get => _tid;
            set => SetProperty(ref _tid, value);
        }

        /// <summary>
        /// 가상계좌 계좌번호.(입력할 필요는 없고, 출력)
        /// </summary>
        private string _virtualAccountNumber;
        /// <summary>
        /// Output only: it is not validated and not copied into PartnerUpdateInfo.
        /// </summary>
        public string VirtualAccountNumber
        {
            get => _virtualAccountNumber;
            set => SetProperty(ref _virtualAccountNumber, value);
        }

        /// <summary>
        /// 선택한 은행.
        /// </summary>
        private Bank _selectedBank;
        /// <summary>
        /// [Required] only catches null. A Bank with a null Code is rejected separately at the end
        /// of ValidateRequiredProperties.
        /// </summary>
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public Bank SelectedBank
        {
            get => _selectedBank;
            set => SetProperty(ref _selectedBank, value);
        }

        /// <summary>
        /// 은행계좌.
        /// </summary>
        private string _accountNumber;
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public string AccountNumber
        {
            get => _accountNumber;
            set => SetProperty(ref _accountNumber, value);
        }

        /// <summary>
        /// 예금주.
        /// </summary>
        private string _accountHolder;
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public string AccountHolder
        {
            get => _accountHolder;
            set => SetProperty(ref _accountHolder, value);
        }

        /// <summary>
        /// 사업자 유형.
        /// </summary>
        private EnterpriseType _enterpriseType;
        /// <summary>
        /// Being a non-nullable enum, it always holds a value and is sent without validation.
        /// </summary>
        public EnterpriseType EnterpriseType
        {
            get => _enterpriseType;
            set => SetProperty(ref _enterpriseType, value);
        }

        /// <summary>
        /// 대표자명.
        /// </summary>
        private string _ceoName;
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public string CeoName
        {
            get => _ceoName;
            set => SetProperty(ref _ceoName, value);
        }

        /// <summary>
        /// 사업자 등록번호(1234567890).
        /// </summary>
        private string _businessNumber;
        /// <summary>
        /// Must be exactly ten digits with nothing else. "1234567890" passes, while the hyphenated
        /// "123-45-67890" or a nine-digit value fails the pattern.
        /// </summary>
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        [RegularExpression(@"^\d{10}$", ErrorMessageResourceName = nameof(Resources.msg_invalid_business_number), ErrorMessageResourceType = typeof(Resources))]
        public string BusinessNumber
        {
            get => _businessNumber;
            set => SetProperty(ref _businessNumber, value);
        }

        /// <summary>
        /// 상호.
        /// </summary>
        private string _enterpriseName;
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public string EnterpriseName
        {
            get => _enterpriseName;
            set => SetProperty(ref _enterpriseName, value);
        }

        /// <summary>
        /// 업종.
        /// </summary>
        private string _businessType;
        /// <summary>
        /// Optional and copied without validation, as are BusinessCondition and Website.
        /// </summary>
        public string BusinessType
        {
            get => _businessType;
            set => SetProperty(ref _businessType, value);
        }

        /// <summary>
        /// 업태.
        /// </summary>
        private string _businessCondition;
        public string BusinessCondition
        {
            get => _businessCondition;
            set => SetProperty(ref _businessCondition, value);
        }

        /// <summary>
        /// 공식 사이트.
        /// </summary>
        private string _website;
        public string Website
        {
            get => _website;
            set => SetProperty(ref _website, value);
        }

        /// <summary>
        /// 모델을 새로운 파트너 정보 생성용 객체로 변환.
        /// </summary>
        /// <returns><see cref="PartnerUpdateInfo"/>.</returns>
        public PartnerUpdateInfo GetPartnerUpdateInfo()
        {
            // Username is null when UserId equals OriginUserId, and Password is null when blank.
            // For example, OriginUserId "p01" with UserId "p01" and an empty password sends
            // neither. CreatedAt, Number, ZoneCode and VirtualAccountNumber are not part of the
            // payload.
            return new PartnerUpdateInfo
            {
                PartnerId = Id,
                PartnerName = Name,
                Name = UserName,
                Username = (OriginUserId != UserId) ? UserId : null,
                Password = !string.IsNullOrWhiteSpace(Password) ? Password : null,
                Phone1 = PhoneNumber1,
                Phone2 = PhoneNumber2,
                Email = Email,
                Address = Address,
                Notes = Notes,
                // 파트너 상세 정보
                KiccTid = TID,
                BankAccount = new BankAccount()
                {
                    Bank = SelectedBank,
                    AccountNumber = AccountNumber,
                    AccountHolder = AccountHolder
                },
                EnterpriseType = EnterpriseType,
                CeoName = CeoName,
                BusinessNumber = BusinessNumber,
                EnterpriseName = EnterpriseName,
                BusinessType = BusinessType,
                BusinessCondition = BusinessCondition,
                Website = Website
            };
        }

        /// <summary>
        /// 모델의 필수 속성 검증.        
        /// </summary>
        /// <returns>모든 필수 속성이 유효하면 true, 그렇지 않으면 false.</returns>
        public override bool Validate()
        {
            // Errors are cleared first so a previous run's results are not mixed into this one.
            // ErrorsChanged is raised only after every check.
            ClearValidationErrors();
            ValidateRequiredProperties();

            RaiseAllErrorsChanged();
            return !HasErrors;
        }

        private void ValidateRequiredProperties()
        {
            // When OriginUserId is null, any non-null UserId counts as changed and must be
            // confirmed before Validate passes.
            if (OriginUserId != UserId && !IsConfirmedUserId)
            {
                AddValidationError(nameof(UserId), Resources.msg_checke_id);
            }
            if (CanEditPassword)
            {
                ValidateProperty(() => Password);
                ValidateProperty(() => ConfirmPassword);
            }            
            ValidateProperty(() => Name);
            ValidateProperty(() => UserName);
            // UserId also goes through Required here, so an empty ID is reported even when it
            // equals OriginUserId.
            ValidateProperty(() => UserId);
            ValidateProperty(() => PhoneNumber1);
            ValidateProperty(() => Address);
            ValidateProperty(() => SelectedBank);
            ValidateProperty(() => AccountNumber);
            ValidateProperty(() => AccountHolder);
            ValidateProperty(() => CeoName);
            ValidateProperty(() => EnterpriseName);
            ValidateProperty(() => BusinessNumber);
            ValidateProperty(() => Email);

            // [Required] on SelectedBank misses a Bank whose Code is null. This check adds that
            // case under the same message.
            if (SelectedBank?.Code == null)
            {
                AddValidationError(nameof(SelectedBank), Resources.msg_field_required);
            }
        }
        /// <summary>
        /// Backing field of CanEditPassword. Its default of false means password checks are skipped
        /// until the flag is set.
        /// </summary>
        private bool _canEditPassword;
    }
}
