/*
 * Holds the editable state of an operator form and turns it into an OperatorUpdateInfo for either
 * registering a new operator or editing an existing one. Setters cascade through one another: a
 * real change to UserId clears the ID confirmation flag; a change to EmploymentStatus sets or
 * clears the leave and retirement flags, which in turn stamp or clear LeftAt and RetiredAt;
 * switching off CanEditMultiPartnerMonitoring or UseStoreManagement also switches off the option
 * that depends on it. Validate clears earlier errors, runs the create or the update rule set
 * chosen by IsUpdate, raises ErrorsChanged for all properties and reports whether no error
 * remains. GetCreateOperatorInfo builds the full payload, and GetUpdateOperatorInfo adjusts that
 * payload for an edit.
 */
using System;
using System.ComponentModel.DataAnnotations;

using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.ViewModel;

using ObleMex.Core.Application;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.Model
{
    /// <summary>
    /// 오퍼레이터 정보를 관리하는 모델.
    /// 새로운 오퍼레이터 정보를 저장하거나, 기존 오퍼레이터 정보를 업데이트하는 데 사용됩니다.
    /// </summary>
    public class OperatorManagement : ValidationModelBase
    {
        /// <summary>
        /// 등록된 ID를 사용할 수 있는지 확인 여부
        /// </summary>
        public bool IsConfirmedUserId { get; set; }

        /// <summary>
        /// 오퍼레이터 정보 수정 여부.
        /// 기존 오퍼레이터 정보를 업데이트하는 경우 true로 설정됩니다.
        /// </summary>
        private bool _isUpdate;
        /// <summary>
        /// Read by Validate to choose a rule set. When true, an unchanged UserId needs no
        /// confirmation and the password pair is checked only when CanEditPassword is set. When
        /// false, both checks always apply.
        /// </summary>
        public bool IsUpdate
        {
            get => _isUpdate;
            set => SetProperty(ref _isUpdate, value);
        }

        /// <summary>
        /// 오퍼레이터 번호, admin/#
        /// </summary>
        private string _number;
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public string Number
        {
            get => _number;
            set => SetProperty(ref _number, value);
        }

        /// <summary>
        /// 로그인 후 사용하는 MID, 선택한 오퍼레이터의 파트너
        /// </summary>
        private Partner _selectedPartner;
        /// <summary>
        /// [Required] only catches a null partner. ValidateRequiredProperties separately rejects a
        /// partner object whose Id is null.
        /// </summary>
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public Partner SelectedPartner
        {
            get => _selectedPartner;
            set
            {
                // BelongsToUserPartner is computed from SelectedPartner and has no setter of its
                // own. A notification is therefore raised for it here whenever the partner
                // actually changes, so bindings re-read it.
                if (SetProperty(ref _selectedPartner, value))
                {
                    OnPropertyChanged(nameof(BelongsToUserPartner));
                }
            }
        }
        /// <summary>
        /// 사용자와 같은 파트너에 속하는지 여부
        /// </summary>
        public bool BelongsToUserPartner => 
            MethodHelper.IsCurrentPartnerOrAdmin(SelectedPartner?.Id);

        /// <summary>
        /// 오퍼레이터의 id
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        /// 오퍼레이터 이름
        /// </summary>
        private string _name;
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        /// <summary>
        /// 오퍼레이터의 로그인 ID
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
        /// 비밀번호 수정 가능 여부.
        /// 기존 비밀번호를 변경할지 여부를 나타냅니다.
        /// </summary>
        private bool _canEditPassword;
        /// <summary>
        /// This flag only matters on the update path. When it is false, Password and
        /// ConfirmPassword are not validated, and a blank Password is later sent as null by
        /// GetUpdateOperatorInfo.
        /// </summary>
        public bool CanEditPassword
        {
            get => _canEditPassword;
            set => SetProperty(ref _canEditPassword, value);
        }

        /// <summary>
        /// 새로운 비밀번호.
        /// 선택적으로 제공되며, 빈 문자열일 경우 기존 비밀번호를 유지합니다.
        /// </summary>        
        private string _password;
        /// <summary>
        /// The password must be between 10 and 20 characters. For example, a 9-character value
        /// fails with the too-short message, and a 21-character value fails the same attribute.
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
        /// Compare checks equality with Password, so both are validated together. An empty
        /// confirmation already fails Required before matching is considered.
        /// </summary>
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        [Compare("Password", ErrorMessageResourceName = nameof(Resources.msg_not_matching_password), ErrorMessageResourceType = typeof(Resources))]
        public string ConfirmPassword
        {
            get => _confirmPassword;
            set => SetProperty(ref _confirmPassword, value);
        }

        /// <summary>
        /// 휴대전화 번호(01012345678).
        /// </summary>
        private string _phoneNumber1;
        /// <summary>
        /// Accepts 7 to 12 characters, so the 11-digit example passes while a 6-digit value fails.
        /// No digits-only rule is applied.
        /// </summary>
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        [StringLength(12, MinimumLength = 7, ErrorMessageResourceName = nameof(Resources.msg_invalid_phone_number), ErrorMessageResourceType = typeof(Resources))]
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
        /// <summary>
        /// Only a pattern is applied, with no Required. RegularExpressionAttribute treats null or
        /// empty as valid, so a blank email passes. A non-empty value such as name@host fails
        /// because the domain needs at least one dot and a top level of two or more letters.
        /// </summary>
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
        private DateTime? _createdAt;
        /// <summary>
        /// Neither validated nor copied into the payload by GetCreateOperatorInfo.
        /// </summary>
        public DateTime? CreatedAt
        {
            get => _createdAt;
            set => SetProperty(ref _createdAt, value);
        }

        /// <summary>
        /// 입사 일자
        /// </summary>
        private DateTime? _joinedAt;
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public DateTime? JoinedAt
        {
            get => _joinedAt;
            set => SetProperty(ref _joinedAt, value);
        }

        /// <summary>
        /// 퇴사일자
        /// </summary>
        private DateTime? _leftAt;
        /// <summary>
        /// Although marked Required, LeftAt is validated only while IsCheckedLeft is true. The
        /// IsCheckedLeft setter keeps it null otherwise.
        /// </summary>
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public DateTime? LeftAt
        {
            get => _leftAt;
            set => SetProperty(ref _leftAt, value);
        }

        /// <summary>
        /// 은퇴일자
        /// </summary>
        private DateTime? _retiredAt;
        /// <summary>
        /// Like LeftAt, RetiredAt is validated only while IsCheckedRetired is true, and its value
        /// follows that flag.
        /// </summary>
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public DateTime? RetiredAt
        {
            get => _retiredAt;
            set => SetProperty(ref _retiredAt, value);
        }

        /// <summary>
        /// 선택한 은행.
        /// </summary>
        private Bank _selectedBank;
        /// <summary>
        /// [Required] only catches null. A Bank whose Code is null is rejected separately in
        /// ValidateRequiredProperties.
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
        /// 근무 변경 정보.
        /// </summary>
        private EmploymentStatus? _employmentStatus = Domain.Enums.EmploymentStatus.Employed;
        /// <summary>
        /// The field initializer sets the status to Employed without going through the setter. Both
        /// flags therefore start false and both dates start null.
        /// </summary>
        [Required(ErrorMessageResourceName = nameof(Resources.msg_field_required), ErrorMessageResourceType = typeof(Resources))]
        public EmploymentStatus? EmploymentStatus
        {
            get => _employmentStatus;
            set
            {
                if (SetProperty(ref _employmentStatus, value))
                {
                    // At most one flag ends up true. For example, moving from LeaveOfAbsence to
                    // Unemployed clears IsCheckedLeft, so LeftAt becomes null, and sets
                    // IsCheckedRetired, so RetiredAt becomes the server time. Any other status
                    // clears both flags.
                    IsCheckedLeft = value == Domain.Enums.EmploymentStatus.LeaveOfAbsence;
                    IsCheckedRetired = value == Domain.Enums.EmploymentStatus.Unemployed;
                }
            }
        }

        private bool _isCheckedLeft;
        /// <summary>
        /// Can also be set directly. In that case only LeftAt follows the change, and
        /// EmploymentStatus is left as it was.
        /// </summary>
        public bool IsCheckedLeft
        {
            get => _isCheckedLeft;
            set
            {
                if (SetProperty(ref _isCheckedLeft, value))
                {
                    // Checking the flag stamps the current server time, so LeftAt has a value when
                    // it is validated. Unchecking removes the date, so no leave date is sent.
                    LeftAt = value ? ServerDateTime.Now : null;
                }

            }
        }

        private bool _isCheckedRetired;
        public bool IsCheckedRetired
        {
            get => _isCheckedRetired;
            set
            {
                if (SetProperty(ref _isCheckedRetired, value))
                {
                    // Follows the same pattern as IsCheckedLeft, giving RetiredAt the server time
                    // on check and null on uncheck.
                    RetiredAt = value ? ServerDateTime.Now : null;
                }
            }
        }

        private bool _canEditMultiPartnerMonitoring;
        public bool CanEditMultiPartnerMonitoring
        {
            get => _canEditMultiPartnerMonitoring;
            set
            {
                if (SetProperty(ref _canEditMultiPartnerMonitoring, value))
                {
                    // 비활성화도록 변경한 것이면 프로퍼티도 원상복귀
                    if (!value)
                    {
                        // Revoking the permission resets the feature. After that,
                        // GetCreateOperatorInfo sends UseMultiPartnerMonitoring as false unless it
                        // is set again.
                        UseMultiPartnerMonitoring = false;
                    }
                }
            }
        }

        private bool _useMultiPartnerMonitoring;
        public bool UseMultiPartnerMonitoring
        {
            get => _useMultiPartnerMonitoring;
            set => SetProperty(ref _useMultiPartnerMonitoring, value);
        }

        private bool _useStoreManagement;
        public bool UseStoreManagement
        {
            get => _useStoreManagement;
            set
            {
                if (SetProperty(ref _useStoreManagement, value))
                {
                    // 비활성화도록 변경한 것이면 프로퍼티도 원상복귀
                    if(!value)
                    {
                        // UsePartnerSubmitOrder depends on store management. Turning store
                        // management off resets it, so both options are sent as false.
                        UsePartnerSubmitOrder = false;
                    }
                }
            }
        }

        private bool _usePartnerSubmitOrder;
        public bool UsePartnerSubmitOrder
        {
            get => _usePartnerSubmitOrder;
            set => SetProperty(ref _usePartnerSubmitOrder, value);
        }

        private bool _usePartnerToAgentNotice;
        public bool UsePartnerToAgentNotice
        {
            get => _usePartnerToAgentNotice;
            set => SetProperty(ref _usePartnerToAgentNotice, value);
        }

        /// <summary>
        /// 모델의 속성을 검증.
        /// </summary>
        /// <returns>모든 속성이 유효하면 true, 그렇지 않으면 false.</returns>
        public override bool Validate()
        {
            // Errors are cleared first so that results from a previous run do not linger alongside
            // the new ones.
            ClearValidationErrors();
            if (IsUpdate)
            {
                ValidateUpdateProperties();
            }
            else
            {
                ValidateCreateProperties();
            }

            // ErrorsChanged is raised once, after every check, so bound views refresh all fields'
            // error states together. HasErrors then reflects only this run.
            RaiseAllErrorsChanged();
            return !HasErrors;
        }

        public OperatorUpdateInfo GetUpdateOperatorInfo()
        {
            // Starts from the full create payload, then overrides the three fields whose meaning
            // differs on update.
            var updateInfo = GetCreateOperatorInfo();

            updateInfo.OperatorId = Id;
            // A null Username means the ID is unchanged. For example, OriginUserId "op01" with
            // UserId "op01" sends null, while UserId "op02" sends "op02".
            updateInfo.Username = (OriginUserId != UserId) ? UserId : null;
            // Whitespace-only input also counts as blank, so "   " is sent as null rather than as
            // a password.
            updateInfo.Password = string.IsNullOrWhiteSpace(Password) ? null : Password;

            return updateInfo;
        }

        /// <summary>
        /// Copies the form as it stands, including the raw UserId and Password. The three bank
        /// fields are bundled into a new BankAccount on each call.
        /// </summary>
        public OperatorUpdateInfo GetCreateOperatorInfo()
        {
            return new OperatorUpdateInfo
            {
                PartnerId = SelectedPartner?.Id,
                Name = Name,
                Username = UserId,
                Password = Password,
                Phone1 = PhoneNumber1,
                Phone2 = PhoneNumber2,
                Email = Email,
                Address = Address,
                Notes = Notes,
                JoinedAt = JoinedAt,
                BankAccount = new BankAccount()
                {
                    Bank = SelectedBank,
                    AccountNumber = AccountNumber,
                    AccountHolder = AccountHolder
                },

                EmploymentStatus = EmploymentStatus,
                LeftAt = LeftAt,
                RetiredAt = RetiredAt,

                UseMultiPartnerMonitoring = UseMultiPartnerMonitoring,
                UseStoreManagement = UseStoreManagement,
                UsePartnerSubmitOrder = UsePartnerSubmitOrder,
                UsePartnerToAgentNotice = UsePartnerToAgentNotice,
            };
        }

        private void ValidateCreateProperties()
        {
            // Registration always requires a confirmed ID, whether or not UserId was edited.
            if (!IsConfirmedUserId)
            {
                AddValidationError(nameof(UserId), Resources.msg_checke_id);
            }
            // On create, the password rules apply unconditionally and CanEditPassword is not
            // consulted.
            ValidateProperty(() => Password);
            ValidateProperty(() => ConfirmPassword);
            ValidateRequiredProperties();
        }

        private void ValidateUpdateProperties()
        {
            // The ID needs confirmation only when it differs from OriginUserId. Typing the
            // original ID back after an edit passes without a new check.
            if (OriginUserId != UserId && !IsConfirmedUserId)
            {
                AddValidationError(nameof(UserId), Resources.msg_checke_id);
            }
            if (CanEditPassword)
            {
                ValidateProperty(() => Password);
                ValidateProperty(() => ConfirmPassword);
            }
            ValidateRequiredProperties();
        }

        private void ValidateRequiredProperties()
        {
            ValidateProperty(() => SelectedPartner);
            ValidateProperty(() => Name);
            ValidateProperty(() => PhoneNumber1);
            ValidateProperty(() => Address);
            ValidateProperty(() => SelectedBank);
            ValidateProperty(() => AccountNumber);
            ValidateProperty(() => AccountHolder);
            ValidateProperty(() => EmploymentStatus);
            ValidateProperty(() => JoinedAt);

            // 기본값이 admin이라서 따로 체크를 해줌
            if (SelectedPartner == null || !SelectedPartner.Id.HasValue)
            {
                // A partner object whose Id is null passes the [Required] check but is rejected
                // here.
                AddValidationError(nameof(SelectedPartner), Resources.msg_field_required);
            }

            if (SelectedBank?.Code == null)
            {
                // The same idea applies to banks: a selected Bank with no Code counts as missing.
                AddValidationError(nameof(SelectedBank), Resources.msg_field_required);
            }

            if (IsCheckedLeft)
            {
                // Date validation follows the flags rather than EmploymentStatus. A date is
                // therefore checked for whichever flag is currently set.
                ValidateProperty(() => LeftAt);
            }

            if (IsCheckedRetired)
            {
                ValidateProperty(() => RetiredAt);
            }

            ValidateProperty(() => Email);
        }
    }
}
