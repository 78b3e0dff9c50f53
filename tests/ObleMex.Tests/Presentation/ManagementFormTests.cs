/*
 * Checks the validation of the branch, operator and agent forms. Filled builds a passing form for
 * each key. The key agent gives an agent, operator a new operator and operator-edit an edited one.
 * The key partner gives a branch whose original id matches, and any other key, such as
 * partner-new, a branch with none. Tests change fields by name through Validation.Set, run
 * Validate and compare FirstError with the expected resource text, null meaning none. The limit
 * and extra-charge rules are checked on AgentManagementForUpdate directly.
 */
using System;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Properties;
using Xunit;

namespace ObleMex.Tests.Presentation
{
    /// <summary>
    /// The forms to edit a branch, add or edit an operator and add or edit an
    /// agent): filled in as a manager does, then one field changed.
    /// </summary>
    public class ManagementFormTests
    {
        /// <summary>
        /// New forms have IsConfirmedUserId set, so their id counts as already checked. The edit
        /// forms pass without it only because UserId equals OriginUserId.
        /// </summary>
        private static ValidationModelBase Filled(string form) => form switch
        {
            "agent" => new AgentManagementForCreate
            {
                SelectedPartner = new Partner { Id = 1 }, Name = "홍길동", UserId = "rider01", IsConfirmedUserId = true,
                Password = "secret1234", ConfirmPassword = "secret1234", PhoneNumber1 = "01012345678", Address = new Address(),
                SelectedBank = new Bank { Code = "004" }, AccountNumber = "12345678", AccountHolder = "홍길동", JoinedAt = new DateTime(2024, 1, 2),
            },
            // An operator being edited keeps its id, unconfirmed, and types no new password.
            "operator" or "operator-edit" => new OperatorManagement
            {
                IsUpdate = form == "operator-edit", SelectedPartner = new Partner { Id = 1 }, Name = "김상담", UserId = "op001",
                OriginUserId = form == "operator-edit" ? "op001" : null, IsConfirmedUserId = form == "operator",
                Password = form == "operator" ? "secret1234" : null, ConfirmPassword = form == "operator" ? "secret1234" : null,
                PhoneNumber1 = "01012345678", Address = new Address(), SelectedBank = new Bank { Code = "004" },
                AccountNumber = "12345678", AccountHolder = "김상담", JoinedAt = new DateTime(2024, 1, 2),
            },
            // A branch being edited, with its id unchanged; a new one has no id of its own yet.
            _ => new PartnerManagement
            {
                Id = 1, Name = "강남지사", UserName = "김대표", UserId = "partner01", OriginUserId = form == "partner" ? "partner01" : null,
                PhoneNumber1 = "0212345678", Email = "kim@example.com", Address = new Address(), SelectedBank = new Bank { Code = "004" },
                AccountNumber = "12345678", AccountHolder = "강남상사", CeoName = "김대표", EnterpriseName = "강남상사", BusinessNumber = "1234567890",
            },
        };

        /// <summary>
        /// Phone numbers of 6 and 13 digits fail while 7 and 11 pass. A 9-character and a
        /// 21-character password both give msg_too_short_password, so that message also covers the
        /// upper length. An operator may leave Email empty, but a branch may not leave it null, and
        /// a malformed one fails either way. A business number must be ten digits without dashes,
        /// and a leading zero is allowed. Changing UserId to an unconfirmed value asks for the id
        /// check on new and edited forms alike. A new branch with a null id gets the required
        /// message instead.
        /// </summary>
        [Theory]
        [InlineData("agent", "Name", null, "msg_field_required")]
        [InlineData("agent", "PhoneNumber1", "010123", "msg_invalid_phone_number")]
        [InlineData("agent", "PhoneNumber1", "0212345", null)]
        [InlineData("agent", "Password", "123456789", "msg_too_short_password")]
        [InlineData("agent", "ConfirmPassword", "secret12345", "msg_not_matching_password")]
        [InlineData("agent", "Email", "kim@", "msg_invalid_email")]
        [InlineData("agent", "UserId", "newid01", "msg_checke_id")]
        [InlineData("operator", "Address", null, "msg_field_required")]
        [InlineData("operator", "PhoneNumber1", "0101234567890", "msg_invalid_phone_number")]
        [InlineData("operator", "Password", "123456789012345678901", "msg_too_short_password")]
        [InlineData("operator", "Email", "kim@example", "msg_invalid_email")]
        [InlineData("operator", "Email", "", null)]
        [InlineData("operator", "UserId", "newid01", "msg_checke_id")]
        [InlineData("operator-edit", "UserId", "newid01", "msg_checke_id")]
        [InlineData("partner", "Email", null, "msg_field_required")]
        [InlineData("partner", "BusinessNumber", "123-45-67890", "msg_invalid_business_number")]
        [InlineData("partner", "BusinessNumber", "0123456789", null)]
        [InlineData("partner", "UserId", "newid01", "msg_checke_id")]
        [InlineData("partner-new", "UserId", null, "msg_field_required")]
        public void EachFieldKeepsItsRule(string form, string field, object value, string message)
        {
            var model = Filled(form);
            Validation.Set(model, field, value);

            var valid = model.Validate();

            Assert.Equal(message == null, valid);
            Assert.Equal(Validation.Message(message), model.FirstError(field));
        }

        [Theory]
        [InlineData("agent", "SelectedPartner")]
        [InlineData("agent", "SelectedBank")]
        [InlineData("operator", "SelectedPartner")]
        [InlineData("operator", "SelectedBank")]
        [InlineData("partner", "SelectedBank")]
        public void SelectionWithoutIdOrCodeCountsAsMissing(string form, string field)
        {
            var model = Filled(form);
            // A fresh instance of the property's type has no Id or Code, and it counts the same as
            // no selection.
            Validation.Set(model, field, Activator.CreateInstance(model.GetType().GetProperty(field).PropertyType));

            var valid = model.Validate();

            Assert.False(valid);
            Assert.Equal(Resources.msg_field_required, model.FirstError(field));
        }

        /// <summary>
        /// With an unchanged id, the edit form's empty password only counts once CanEditPassword is
        /// set, and then it is required.
        /// </summary>
        [Theory]
        [InlineData("operator-edit", false, null)]
        [InlineData("operator-edit", true, "msg_field_required")]
        [InlineData("partner", false, null)]
        [InlineData("partner", true, "msg_field_required")]
        public void EditWithUnchangedIdChecksPasswordOnlyWhenChangingIt(string form, bool canEditPassword, string message)
        {
            var model = Filled(form);
            Validation.Set(model, "CanEditPassword", canEditPassword);

            var valid = model.Validate();

            Assert.Equal(message == null, valid);
            Assert.Equal(Validation.Message(message), model.FirstError("Password"));
        }

        /// <summary>
        /// Leave needs LeftAt and Unemployed needs RetiredAt; clearing the matching date makes it
        /// required.
        /// </summary>
        [Theory]
        [InlineData("agent", EmploymentStatus.LeaveOfAbsence, "LeftAt")]
        [InlineData("agent", EmploymentStatus.Unemployed, "RetiredAt")]
        [InlineData("operator", EmploymentStatus.LeaveOfAbsence, "LeftAt")]
        [InlineData("operator", EmploymentStatus.Unemployed, "RetiredAt")]
        public void LeaveAndRetirementNeedTheirDate(string form, EmploymentStatus status, string field)
        {
            var model = Filled(form);
            Validation.Set(model, "EmploymentStatus", status);
            Validation.Set(model, field, null);

            var valid = model.Validate();

            Assert.False(valid);
            Assert.Equal(Resources.msg_field_required, model.FirstError(field));
        }

        /// <summary>
        /// With the branch's deposit enabled, the deposit must lie within 0 to 500000, so 500001
        /// fails and 500000 passes. When disabled, it is neither checked nor sent, and
        /// GetAgentCreateInfo gives a null deposit amount.
        /// </summary>
        [Theory]
        [InlineData(true, 500001L, false)]
        [InlineData(true, 500000L, true)]
        [InlineData(false, 500001L, true)]
        public void PerformanceDepositCountsOnlyWhereBranchUsesIt(bool enabled, long deposit, bool expected)
        {
            var agent = (AgentManagementForCreate)Filled("agent");
            agent.PartnerPerformanceDepositEnabled = enabled;
            agent.PerformanceDeposit = deposit;

            var valid = agent.Validate();
            var info = agent.GetAgentCreateInfo();

            Assert.Equal(expected, valid);
            Assert.Equal(expected ? null : Validation.Message("agent_performance_deposit_validation_error_format", nameof(agent.PerformanceDeposit), 0, 500000),
                agent.FirstError(nameof(agent.PerformanceDeposit)));
            Assert.Equal(enabled ? deposit : null, info.PerformanceDepositAmount);
        }

        /// <summary>
        /// Under the policy, 0 and 100 both fail and 99 passes. Without the policy, a null limit
        /// passes.
        /// </summary>
        [Theory]
        [InlineData(true, 0, false)]
        [InlineData(true, 100, false)]
        [InlineData(true, 99, true)]
        [InlineData(false, null, true)]
        public void AgentOrderLimitIsCheckedOnlyUnderPolicy(bool policy, int? limit, bool expected)
        {
            var agent = new AgentManagementForUpdate { Name = "홍길동", HasLimitOrderCountPolicy = policy, LimitOrderCount = limit };

            var valid = agent.Validate();

            Assert.Equal(expected, valid);
            Assert.Equal(expected ? null : Resources.limit_order_count_incorrect, agent.FirstError(nameof(agent.LimitOrderCount)));
        }

        /// <summary>
        /// With the extra charge active, the amount is required and must lie within the limits set
        /// on the form. So 999 fails below 1000, 1000 passes and 50001 fails above 50000, and the
        /// message is built with both limits.
        /// </summary>
        [Theory]
        [InlineData(null, "msg_field_required")]
        [InlineData(999d, "agent_personal_extra_charge_amount_validation_error")]
        [InlineData(1000d, null)]
        [InlineData(50001d, "agent_personal_extra_charge_amount_validation_error")]
        public void AgentExtraChargeMustLieWithinItsLimits(double? amount, string message)
        {
            var agent = new AgentManagementForUpdate { Name = "홍길동", AgentPersonalExtraChargeActive = true };
            agent.AgentPersonalExtraChargeMinAmountLimit = 1000;
            agent.AgentPersonalExtraChargeMaxAmountLimit = 50000;
            agent.AgentPersonalExtraChargeAmount = amount;

            var valid = agent.Validate();

            Assert.Equal(message == null, valid);
            Assert.Equal(Validation.Message(message, 1000d, 50000d), agent.FirstError(nameof(agent.AgentPersonalExtraChargeAmount)));
        }
    }
}
