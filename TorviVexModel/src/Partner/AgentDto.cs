/*
 * Holds one agent record as exchanged in JSON: nested DTOs for address, bank and virtual accounts,
 * contact, contract type, partner, user, location and money amounts, alongside status strings,
 * flags and timestamps. Newtonsoft.Json binds each property through its JsonProperty key. Most
 * value-typed members are nullable, so a missing or null key gives null.
 * UseAgentPairingLimitOfPartner, HasPurchasePermission and AgentPersonalExtraChargeActive are
 * plain bools instead.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class AgentDto
	{
		[JsonProperty("address")]
		public AddressDto Address { get; set; }

		[JsonProperty("agentNumber")]
		public string AgentNumber { get; set; }

		[JsonProperty("appVersion")]
		public string AppVersion { get; set; }

		/// <summary>
		/// Shares the BankAccountDto type with VirtualAccount, so both accounts have the same
		/// holder, number and bank layout.
		/// </summary>
		[JsonProperty("bankAccount")]
		public BankAccountDto BankAccount { get; set; }

		[JsonProperty("barcode")]
		public string Barcode { get; set; }

		[JsonProperty("contact")]
		public ContactDto Contact { get; set; }

		[JsonProperty("contractType")]
		public AgentContractTypeDto ContractType { get; set; }

		/// <summary>
		/// Every DateTime? member of this class is null when the JSON gives no value, so callers
		/// must check HasValue before reading a timestamp.
		/// </summary>
		[JsonProperty("createdAt")]
		public DateTime? CreatedAt { get; set; }

		[JsonProperty("currentOrdersCount")]
		public int? CurrentOrdersCount { get; set; }

		[JsonProperty("deletedAt")]
		public DateTime? DeletedAt { get; set; }

		[JsonProperty("driverLicense")]
		public string DriverLicense { get; set; }

		[JsonProperty("employmentType")]
		public string EmploymentType { get; set; }

		[JsonProperty("employmentStatus")]
		public string EmploymentStatus { get; set; }

		[JsonProperty("foreigner")]
		public bool? Foreigner { get; set; }

		/// <summary>
		/// A missing key leaves this list null rather than empty, so check for null before
		/// iterating; VehicleExtras behaves the same way.
		/// </summary>
		[JsonProperty("handlingCargoTypes")]
		public List<string> HandlingCargoTypes { get; set; }

		[JsonProperty("hasAccidentInsurance")]
		public bool? HasAccidentInsurance { get; set; }

		[JsonProperty("hasCargoInsurance")]
		public bool? HasCargoInsurance { get; set; }

		[JsonProperty("hasCreditCardDongle")]
		public bool? HasCreditCardDongle { get; set; }

		[JsonProperty("hasLimitOrderCountPolicy")]
		public bool? HasLimitOrderCountPolicy { get; set; }

		[JsonProperty("id")]
		public long? Id { get; set; }

		[JsonProperty("identificationNumber")]
		public string IdentificationNumber { get; set; }

		[JsonProperty("identificationNumberRequested")]
		public bool? IdentificationNumberRequested { get; set; }

		[JsonProperty("isCertificated")]
		public bool? IsCertificated { get; set; }

		[JsonProperty("joinedAt")]
		public DateTime? JoinedAt { get; set; }

		[JsonProperty("leftAt")]
		public DateTime? LeftAt { get; set; }

		/// <summary>
		/// A plain bool: an omitted key leaves false, and under default settings a JSON null here
		/// makes Newtonsoft.Json throw instead of mapping to a value.
		/// </summary>
		[JsonProperty("useAgentPairingLimitOfPartner")]
		public bool UseAgentPairingLimitOfPartner { get; set; }

		[JsonProperty("limitOrderCount")]
		public int? LimitOrderCount { get; set; }

		[JsonProperty("location")]
		public LatLngDto Location { get; set; }

		[JsonProperty("locationTimestamp")]
		public DateTime? LocationTimestamp { get; set; }

		/// <summary>
		/// MoneyDto is nested rather than flattened, so the amount is null when the key is absent.
		/// </summary>
		[JsonProperty("mcashAmount")]
		public MoneyDto McashAmount { get; set; }

		[JsonProperty("mcashWithdrawAllowStatus")]
		public string McashWithdrawAllowStatus { get; set; }

		[JsonProperty("nameCertification")]
		public NameCertificationDto NameCertification { get; set; }

		[JsonProperty("notes")]
		public string Notes { get; set; }

		[JsonProperty("partner")]
		public PartnerDto Partner { get; set; }

		[JsonProperty("photoUrl")]
		public string PhotoUrl { get; set; }

		[JsonProperty("rank")]
		public string Rank { get; set; }

		[JsonProperty("retiredAt")]
		public DateTime? RetiredAt { get; set; }

		[JsonProperty("startedDutyAt")]
		public DateTime? StartedDutyAt { get; set; }

		[JsonProperty("status")]
		public string Status { get; set; }

		[JsonProperty("user")]
		public RalnolinUserDto User { get; set; }

		[JsonProperty("vehicleExtras")]
		public List<string> VehicleExtras { get; set; }

		[JsonProperty("vehicleNumber")]
		public string VehicleNumber { get; set; }

		[JsonProperty("vehicleType")]
		public string VehicleType { get; set; }

		[JsonProperty("versionCode")]
		public int? VersionCode { get; set; }

		/// <summary>
		/// Uses the same BankAccountDto shape as BankAccount, while VirtualAccountNumber below is a
		/// separate plain string that nothing in this class keeps in step with it.
		/// </summary>
		[JsonProperty("virtualAccount")]
		public BankAccountDto VirtualAccount { get; set; }

		[JsonProperty("virtualAccountNumber")]
		public string VirtualAccountNumber { get; set; }

		[JsonProperty("withholdingTaxEnabled")]
		public bool? WithholdingTaxEnabled { get; set; }

		/// <summary>
		/// Non-nullable like UseAgentPairingLimitOfPartner, so an omitted key and an explicit false
		/// cannot be told apart.
		/// </summary>
		[JsonProperty("hasPurchasePermission")]
		public bool HasPurchasePermission { get; set; }

		/// <summary>
		/// This amount and the AgentPersonalExtraChargeActive flag below are independent fields,
		/// and nothing here ties one to the other.
		/// </summary>
		[JsonProperty("agentPersonalExtraChargeAmount")]
		public MoneyDto AgentPersonalExtraChargeAmount { get; set; }

		[JsonProperty("agentPersonalExtraChargeActive")]
		public bool AgentPersonalExtraChargeActive { get; set; }

		[JsonProperty("criminalRecordCheckStatus")]
		public string CriminalRecordCheckStatus { get; set; }
	}
}
