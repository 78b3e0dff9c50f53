/*
 * Holds the editable state of an agent form. Each property stores its value through SetProperty
 * and carries data-annotation rules for required fields, lengths, ranges and an email pattern.
 * Several setters feed into others: a change of employment status ticks the left or retired flag,
 * which then stamps or clears its date, and turning off the order-limit policy clears the limit.
 * Validate clears earlier errors, runs the derived class's ValidateProperties, then publishes the
 * errors and reports success when none remain. Choosing a partner raises SelectionPartnerChanged
 * for listeners.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ObleMex.Core.Application;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.Model
{
    /// <summary>
    /// Abstract base for agent forms; derived classes supply ValidateProperties to pick which of
    /// the declared rules are checked.
    /// </summary>
    public abstract class AgentManagementBase : ValidationModelBase
    {
        private string _number;
        private string _agentContractType;
        private Partner _selectedPartner;
        private string _name;
        private string _userId;
        private string _password;
        private string _confirmPassword;
        private string _phoneNumber1;
        private string _phoneNumber2;
        private string _email;
        private Address _address;
        private string _notes;
        private DateTime? _createdAt;
        private DateTime? _joinedAt;
        private string _virtualAccountNumber;
        private Bank _selectedBank;
        private string _accountNumber;
        private string _accountHolder;
        /// <summary>
        /// The default is written to the backing field, so none of the setter's side effects run at
        /// construction; IsCheckedLeft and IsCheckedRetired start false and both dates start null.
        /// </summary>
        private EmploymentStatus? _employmentStatus = Domain.Enums.EmploymentStatus.Employed;
        private DateTime? _leftAt;
        private DateTime? _retiredAt;
        private bool _isCheckedAccidentInsurance;
        private bool _isCheckedCargoInsurance;
        private string _driverLicense;
        private string _vehicleNumber;
        private string _certificationID;
        private string _certificationName;
        private bool _useAgentPairingLimitOfPartner;
        private int? _limitOrderCount;
        private string _photoUrl;
        private bool? _withholdingTaxEnabled;
        private EmploymentType _employmentType;
        /// <summary>
        /// Used both as the starting deposit and as the fallback in ResetPerformanceDepositIfNull.
        /// </summary>
        private const long DefaultPerformanceDeposit = 0;
        private long? _performanceDeposit = DefaultPerformanceDeposit;
        private bool _isCheckedLeft;
        private bool _isCheckedRetired;
        private bool _hasLimitOrderCountPolicy;
        private bool _partnerPerformanceDepositEnabled;
        private bool _canEditPerformanceDeposit;
        private bool _hasPurchasePermissionEditPolicy;
        private bool _canEditPurchasePermission;
        private bool _hasPurchasePermission;

        /// <summary>
        /// The user id is confirmed by server or not
        /// </summary>
        public bool IsConfirmedUserId { get; set; }
        public long? AgentId { get; set; }
        public string Number { get => _number; set => SetProperty(ref _number, value); }
        public string AgentContractType { get => _agentContractType; set => SetProperty(ref _agentContractType, value); }

        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public Partner SelectedPartner
        {
            get => _selectedPartner;
            set
            {
                // Both follow-up steps run only on a real change, so assigning the same partner
                // again raises neither; BelongsToUserPartner is announced because it is derived
                // from this value.
                if (SetProperty(ref _selectedPartner, value))
                {
                    OnPropertyChanged(nameof(BelongsToUserPartner));
                    SelectionPartnerChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Recomputed on every read from the selected partner's id; with no partner selected, a
        /// null id is passed.
        /// </summary>
        public bool BelongsToUserPartner => MethodHelper.IsCurrentPartnerOrAdmin(SelectedPartner?.Id);

        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public string Name { get => _name; set => SetProperty(ref _name, value); }

        [Required]
        public string UserId
        {
            get => _userId;
            set
            {
                // Any change of id drops the server confirmation, so it holds only for the id it
                // was made for; IsConfirmedUserId is a plain property, so this reset raises no
                // change notice.
                if (SetProperty(ref _userId, value))
                {
                    IsConfirmedUserId = false;
                }
            }
        }

        /// <summary>
        /// Password must be 10 to 20 characters, so a 9-character entry fails with the too-short
        /// message; ConfirmPassword below must equal it exactly.
        /// </summary>
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        [StringLength(20, MinimumLength = 10, ErrorMessageResourceName = nameof(Resources.msg_too_short_password), ErrorMessageResourceType = typeof(Resources))]
        public string Password { get => _password; set => SetProperty(ref _password, value); }
        
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        [Compare(nameof(Password), ErrorMessageResourceName = nameof(Resources.msg_not_matching_password), ErrorMessageResourceType = typeof(Resources))]
        public string ConfirmPassword { get => _confirmPassword; set => SetProperty(ref _confirmPassword, value); }

        /// <summary>
        /// Only the length is checked, 7 to 12 characters, so "12345678" passes and "123456" fails;
        /// the content is not checked.
        /// </summary>
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        [StringLength(12, MinimumLength = 7, ErrorMessageResourceName = nameof(Resources.msg_invalid_phone_number), ErrorMessageResourceType = typeof(Resources))]
        public string PhoneNumber1 { get => _phoneNumber1; set => SetProperty(ref _phoneNumber1, value); }

        public string PhoneNumber2 { get => _phoneNumber2; set => SetProperty(ref _phoneNumber2, value); }

        [RegularExpression(@"^(([^<>()[\]\\.,;:\s@""]+(\.[^<>()[\]\\.,;:\s@""]+)*)|("".+""))@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}])|(([a-zA-Z\-0-9]+\.)+[a-zA-Z]{2,}))$",
            ErrorMessageResourceName = nameof(Resources.msg_invalid_email), ErrorMessageResourceType = typeof(Resources))]
        public string Email { get => _email; set => SetProperty(ref _email, value); }

        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public Address Address { get => _address; set => SetProperty(ref _address, value); }
        public string Notes { get => _notes; set => SetProperty(ref _notes, value); }
        public DateTime? CreatedAt { get => _createdAt; set => SetProperty(ref _createdAt, value); }

        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public DateTime? JoinedAt { get => _joinedAt; set => SetProperty(ref _joinedAt, value);}

        public string VirtualAccountNumber { get => _virtualAccountNumber; set => SetProperty(ref _virtualAccountNumber, value); }

        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public Bank SelectedBank { get => _selectedBank; set => SetProperty(ref _selectedBank, value); }

        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public string AccountNumber { get => _accountNumber; set => SetProperty(ref _accountNumber, value); }

        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public string AccountHolder { get => _accountHolder; set => SetProperty(ref _accountHolder, value); }

        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public EmploymentStatus? EmploymentStatus
        {
            get => _employmentStatus;
            set
            {
                // LeaveOfAbsence ticks the left flag, Unemployed ticks the retired flag, and any
                // other value, null included, unticks both. For example, going from LeaveOfAbsence
                // to Unemployed clears LeftAt and stamps RetiredAt with the server's current time.
                if (SetProperty(ref _employmentStatus, value))
                {
                    IsCheckedLeft = value == Domain.Enums.EmploymentStatus.LeaveOfAbsence;
                    IsCheckedRetired = value == Domain.Enums.EmploymentStatus.Unemployed;
                }
            }
        }

        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public DateTime? LeftAt { get => _leftAt; set => SetProperty(ref _leftAt, value); }

        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public DateTime? RetiredAt { get => _retiredAt; set => SetProperty(ref _retiredAt, value); }

        public bool IsCheckedAccidentInsurance { get => _isCheckedAccidentInsurance; set => SetProperty(ref _isCheckedAccidentInsurance, value); }
        public bool IsCheckedCargoInsurance { get => _isCheckedCargoInsurance; set => SetProperty(ref _isCheckedCargoInsurance, value); }

        public string DriverLicense { get => _driverLicense; set => SetProperty(ref _driverLicense, value); }
        public string VehicleNumber { get => _vehicleNumber; set => SetProperty(ref _vehicleNumber, value); }
        public string CertificationID { get => _certificationID; set => SetProperty(ref _certificationID, value); }
        public string CertificationName { get => _certificationName; set => SetProperty(ref _certificationName, value); }
        public bool UseAgentPairingLimitOfPartner { get => _useAgentPairingLimitOfPartner; set => SetProperty(ref _useAgentPairingLimitOfPartner, value); }

        /// <summary>
        /// The same message covers a missing value and one outside 1 to 99, so 0, 100 and null all
        /// fail.
        /// </summary>
        [Required(ErrorMessageResourceName = nameof(Resources.limit_order_count_incorrect), ErrorMessageResourceType = typeof(Resources))]
        [Range(1, 99, ErrorMessageResourceName = nameof(Resources.limit_order_count_incorrect), ErrorMessageResourceType = typeof(Resources))]
        public int? LimitOrderCount { get => _limitOrderCount; set => SetProperty(ref _limitOrderCount, value); }
        public string PhotoUrl { get => _photoUrl; set => SetProperty(ref _photoUrl, value); }
        
        /// <summary>
        /// 원천징수 여부
        /// true: 적용, false: 미적용
        /// </summary>
        public bool? WithholdingTaxEnabled { get => _withholdingTaxEnabled; set => SetProperty(ref _withholdingTaxEnabled, value); }
        public EmploymentType EmploymentType { get => _employmentType; set => SetProperty(ref _employmentType, value); }

        /// <summary>
        /// Ticking stamps LeftAt with ServerDateTime.Now and unticking clears it. The flag is not
        /// written back to EmploymentStatus, so ticking it directly leaves the status unchanged.
        /// </summary>
        public bool IsCheckedLeft
        {
            get => _isCheckedLeft;
            set
            {
                if (SetProperty(ref _isCheckedLeft, value))
                {
                    LeftAt = value ? ServerDateTime.Now : (DateTime?)null;
                }
            }
        }
        /// <summary>
        /// Mirrors IsCheckedLeft for RetiredAt: ticking stamps the server's current time, unticking
        /// clears the date, and EmploymentStatus is left untouched.
        /// </summary>
        public bool IsCheckedRetired
        {
            get => _isCheckedRetired;
            set
            {
                if (SetProperty(ref _isCheckedRetired, value))
                {
                    RetiredAt = value ? ServerDateTime.Now : (DateTime?)null;
                }
            }
        }

        public bool HasLimitOrderCountPolicy
        {
            get => _hasLimitOrderCountPolicy;
            set
            {
                // Only a change to false clears LimitOrderCount; switching back to true leaves the
                // count as it is, which is null after an earlier switch-off.
                if (SetProperty(ref _hasLimitOrderCountPolicy, value) &&
                    value == false)
                {
                    LimitOrderCount = null;
                }
            }
        }

        /// <summary>
        /// Must be present and between 0 and 500000, so 500001 fails with the format message and
        /// null fails Required; ResetPerformanceDepositIfNull turns null into the default.
        /// </summary>
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        [Range(0, 500000, ErrorMessageResourceName = nameof(Resources.agent_performance_deposit_validation_error_format), ErrorMessageResourceType = typeof(Resources))]
        public long? PerformanceDeposit { get => _performanceDeposit; set => SetProperty(ref _performanceDeposit, value); }

        /// <summary>
        /// This flag and the four permission flags below only store and announce their values;
        /// nothing in this class reads them.
        /// </summary>
        public bool PartnerPerformanceDepositEnabled
        {
            get => _partnerPerformanceDepositEnabled;
            set => SetProperty(ref _partnerPerformanceDepositEnabled, value);
        }

        public bool CanEditPerformanceDeposit
        {
            get => _canEditPerformanceDeposit;
            set => SetProperty(ref _canEditPerformanceDeposit, value);
        }

        public bool HasPurchasePermissionEditPolicy
        {
            get => _hasPurchasePermissionEditPolicy;
            set => SetProperty(ref _hasPurchasePermissionEditPolicy, value);
        }

        public bool CanEditPurchasePermission
        {
            get => _canEditPurchasePermission;
            set => SetProperty(ref _canEditPurchasePermission, value);
        }

        public bool HasPurchasePermission
        {
            get => _hasPurchasePermission;
            set => SetProperty(ref _hasPurchasePermission, value);
        }

        /// <summary>
        /// PerformanceDeposit의 기본 값은 0원 이다.
        /// 만약 PerformanceDeposit에 할당된 값이 null이면 기본값인 0원을 할당한다.
        /// </summary>
        public void ResetPerformanceDepositIfNull()
        {
            // A null deposit becomes 0; a value such as 30000 is kept, because the null-coalescing
            // operator returns it unchanged.
            PerformanceDeposit = PerformanceDeposit ?? DefaultPerformanceDeposit;
        }

        /// <summary>
        /// Runs between the clearing of old errors and the raising of error notices in Validate, so
        /// each call starts from an empty error set.
        /// </summary>
        protected abstract void ValidateProperties();

        /// <summary>
        /// Clearing first keeps errors from a previous run from surviving. Raising all error
        /// notices after the checks lets bound views refresh with the complete set, and the result
        /// is true only when HasErrors is false.
        /// </summary>
        public override bool Validate()
        {
            ClearValidationErrors();
            
            ValidateProperties();

            RaiseAllErrorsChanged();
            return !HasErrors;
        }

        /// <summary>
        /// Raised only by the SelectedPartner setter, after the BelongsToUserPartner notice.
        /// </summary>
        public event EventHandler SelectionPartnerChanged;
    }
}
