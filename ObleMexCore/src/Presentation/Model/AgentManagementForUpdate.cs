/*
 * Holds the editable state for updating an existing agent and turns it into an AgentUpdateInfo. It
 * adds a personal extra charge (a toggle plus an amount) and a criminal record check status to the
 * base form. ValidateProperties always checks name and employment status. It checks limit order
 * count, performance deposit and the extra charge amount only when their policy or toggle is on.
 * The amount is cleared when the toggle is switched off and must lie within min and max limits
 * that have to be set beforehand.
 */
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Properties;
using System;

namespace ObleMex.Core.Presentation.Model
{
    public class AgentManagementForUpdate : AgentManagementBase
    {
        private bool _agentPersonalExtraChargeActive;
        public bool AgentPersonalExtraChargeActive
        {
            get => _agentPersonalExtraChargeActive;
            set
            {
                // Acts only on a real change; switching the charge off clears the amount so no old
                // value remains.
                if (SetProperty(ref _agentPersonalExtraChargeActive, value))
                {
                    if (value == false)
                    {
                        AgentPersonalExtraChargeAmount = null;
                    }
                }
            }
        }

        private double? _agentPersonalExtraChargeAmount;
        public double? AgentPersonalExtraChargeAmount
        {
            get => _agentPersonalExtraChargeAmount;
            set => SetProperty(ref _agentPersonalExtraChargeAmount, value);
        }

        /// <summary>
        /// Both limits are 0 until set; with both at 0, every amount other than exactly 0 fails the
        /// range check.
        /// </summary>
        public double AgentPersonalExtraChargeMinAmountLimit { get; set; }
        public double AgentPersonalExtraChargeMaxAmountLimit { get; set; }
        /// <summary>
        /// Input length derived from the maximum formatted with grouping in the current culture,
        /// e.g. 100000 as "100,000" gives 7.
        /// </summary>
        public int AgentPersonalExtraChargeAmountMaxLength => AgentPersonalExtraChargeMaxAmountLimit.ToString("N0").Length;

        private CriminalRecordCheckStatus? _criminalRecordCheckStatus;
        public CriminalRecordCheckStatus? CriminalRecordCheckStatus
        {
            get => _criminalRecordCheckStatus;
            set => SetProperty(ref _criminalRecordCheckStatus, value);
        }

        private bool _canEditCriminalRecordCheckStatus;
        public bool CanEditCriminalRecordCheckStatus
        {
            get => _canEditCriminalRecordCheckStatus;
            set => SetProperty(ref _canEditCriminalRecordCheckStatus, value);
        }

        public AgentUpdateInfo GetAgentUpdateInfo()
        {
            // A missing AgentId becomes 0. Purchase permission is sent only when it may be edited.
            // The extra charge amount is null while the charge is inactive.
            return new AgentUpdateInfo()
            {
                PartnerId = SelectedPartner?.Id,
                AgentId = AgentId ?? 0,
                Name = Name,
                Notes = Notes,
                EmploymentType = EmploymentType,
                EmploymentStatus = EmploymentStatus,
                PerformanceDepositAmount = PartnerPerformanceDepositEnabled ? PerformanceDeposit : null,
                JoinedAt = JoinedAt,
                LeftAt = LeftAt,
                RetiredAt = RetiredAt,
                LimitOrderCount = LimitOrderCount,
                PurchasePermissionActivation = CanEditPurchasePermission ? HasPurchasePermission : null,
                AgentPersonalExtraChargeActive = AgentPersonalExtraChargeActive,
                AgentPersonalExtraChargeAmount = AgentPersonalExtraChargeActive ? AgentPersonalExtraChargeAmount : null,
                CriminalRecordCheckStatus = CriminalRecordCheckStatus
            };
        }

        protected override void ValidateProperties()
        {
            ValidateProperty(() => Name);
            ValidateProperty(() => EmploymentStatus);

            if (HasLimitOrderCountPolicy)
            {
                ValidateProperty(() => LimitOrderCount);
            }

            if (PartnerPerformanceDepositEnabled)
            {
                ValidateProperty(() => PerformanceDeposit);
            }

            // The amount is checked only while the extra charge is active.
            if (AgentPersonalExtraChargeActive)
            {
                ValidateAgentPersonalExtraChargeAmount();
            }
        }

        private void ValidateAgentPersonalExtraChargeAmount()
        {
            // A missing amount gets the required error, and the method returns so no range message
            // is added as well.
            if (AgentPersonalExtraChargeAmount == null)
            {
                AddValidationError(nameof(AgentPersonalExtraChargeAmount), Resources.msg_field_required);
                return;
            }

            // Both bounds are inclusive, e.g. with min 1000 and max 5000, 5000 passes and 5001
            // fails. The message is filled with the min and max.
            if (AgentPersonalExtraChargeAmount < AgentPersonalExtraChargeMinAmountLimit ||
                AgentPersonalExtraChargeAmount > AgentPersonalExtraChargeMaxAmountLimit)
            {
                var msg = String.Format(Resources.agent_personal_extra_charge_amount_validation_error, AgentPersonalExtraChargeMinAmountLimit, AgentPersonalExtraChargeMaxAmountLimit);
                AddValidationError(nameof(AgentPersonalExtraChargeAmount), msg);
            }
        }
    }
}
