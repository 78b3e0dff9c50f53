/*
 * Holds a store's editable details, with validation of the name only. Name, AgentBuyingPossible
 * and OrderExposurePolicy raise change notifications through SetProperty. The other properties are
 * plain auto-properties, so changes to them are not announced to bindings. Validate clears earlier
 * errors and returns whether Name passes its Required attribute.
 */
using System;
using System.Collections.Generic;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model.Store;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Properties;
using System.ComponentModel.DataAnnotations;

namespace ObleMex.Core.Presentation.Model
{
    public class StoreManagement : ValidationModelBase
    {
        public int Id { get; set; }
        private string _name;
        /// <summary>
        /// Name is the only property with a validation attribute and the only one Validate checks.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = nameof(Resources.msg_field_required))]
        public string Name { get => _name; set => SetProperty(ref _name, value); }
        public string Phone { get ; set ; }
        public string ContactName { get; set; }
        public string ContactPhone { get; set; }

        public StoreStatus OperatingStatus { get; set; }
        public int MinPickUpRequestTime { get; set; }

        public string UserId { get; set; }

        /// <summary>
        /// Each day of the week maps to a list of StoreHours entries, so one day can hold several.
        /// </summary>
        public Dictionary<DayOfWeek, List<StoreHours>> OperatingHours { get; set; }

        public StoreAddress StoreAddresses { get; set; }
        public StorePricingPolicy PricingPolicy { get; set; }
        public DateTime OpeningDate { get; set; }

        private bool _agentBuyingPossible;
        public bool AgentBuyingPossible { get => _agentBuyingPossible; set => SetProperty(ref _agentBuyingPossible, value); }

        private OrderExposureType _orderExposurePolicy;
        public OrderExposureType OrderExposurePolicy { get => _orderExposurePolicy; set => SetProperty(ref _orderExposurePolicy, value); }

        public StoreManageType ManageType { get; set; }
        public bool UsePoint { get; set; }
        public double PointBalance { get; set; }
        public DateTime CreatedAt { get; set; }
        public StoreBankAccount BankAccount { get; set; }
        public PrepaidProtectServiceSubscribedStatus? PrepaidProtectServiceSubscribedStatus { get; set; }

        public override bool Validate()
        {
            ClearValidationErrors();
            // Returns the check result directly rather than reading HasErrors, so only the Name
            // check decides.
            return ValidateProperty(() => Name);
        }
    }
}
