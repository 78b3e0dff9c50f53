/*
 * Builds the request for creating an agent from the form state inherited from AgentManagementBase,
 * and checks that state before it is sent. GetAgentCreateInfo copies the form fields into an
 * AgentCreateInfo and attaches a bank account, while ValidateProperties combines per-field checks
 * with rules that depend on checkboxes, the partner's settings and the user-id confirmation.
 */
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Properties;
using System.Collections.Generic;

namespace ObleMex.Core.Presentation.Model
{
    public class AgentManagementForCreate : AgentManagementBase
    {
        public AgentCreateInfo GetAgentCreateInfo()
        {
            // SelectedPartner.Id is read without a null check, so a partner must be selected
            // before this runs; ValidateProperties reports a missing partner.
            var res = new AgentCreateInfo()
            {
                PartnerId = SelectedPartner.Id,
                Name = Name,
                Username = UserId,
                Password = Password,
                Phone1 = PhoneNumber1,
                Phone2 = PhoneNumber2,
                Email = Email,
                Address = Address,
                Notes = Notes,
                JoinedAt = JoinedAt,
            };

            res.BankAccount = new BankAccount()
            {
                Bank = SelectedBank,
                AccountNumber = AccountNumber,
                AccountHolder = AccountHolder
            };

            // The deposit is sent only when the partner has performance deposits enabled,
            // otherwise null; the same flag decides whether ValidateProperties checks it.
            res.PerformanceDepositAmount = PartnerPerformanceDepositEnabled ? PerformanceDeposit : null;
            res.EmploymentType = EmploymentType;
            res.EmploymentStatus = EmploymentStatus;
            res.LeftAt = LeftAt;
            res.RetiredAt = RetiredAt;
            res.HasAccidentInsurance = IsCheckedAccidentInsurance;
            res.HasCargoInsurance = IsCheckedCargoInsurance;
            res.DriverLicense = DriverLicense;
            res.VehicleNumber = VehicleNumber;
            // Vehicle type and handled cargo types are fixed here rather than taken from the form.
            res.VehicleType = "MOTORCYCLE";
            res.HandlingCargoTypes = new List<string>() { "FOOD" };

            return res; 
        }

        protected override void ValidateProperties()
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

            // A partner whose Id is null, or a bank whose Code is null, also gets the
            // required-field error.
            if (SelectedPartner?.Id == null) AddValidationError(nameof(SelectedPartner), Resources.msg_field_required);
            if (SelectedBank?.Code == null) AddValidationError(nameof(SelectedBank), Resources.msg_field_required);
            // Leave and retirement dates are checked only when their checkbox is ticked.
            if (IsCheckedLeft) ValidateProperty(() => LeftAt);
            if (IsCheckedRetired) ValidateProperty(() => RetiredAt);

            ValidateProperty(() => Email);

            // The user id must be confirmed first; otherwise an error is recorded under the key
            // "UserId".
            if (!IsConfirmedUserId)
            {
                AddValidationError("UserId", Resources.msg_checke_id);
            }

            ValidateProperty(() => Password);
            ValidateProperty(() => ConfirmPassword);

            if (PartnerPerformanceDepositEnabled)
            {
                ValidateProperty(() => PerformanceDeposit);
            }
        }
    }
}
