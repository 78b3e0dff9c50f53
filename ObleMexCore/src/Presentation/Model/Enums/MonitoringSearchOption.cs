/*
 * Lists the sixteen fields a monitoring search can match on, each with a LocalizedEnum resource
 * key for its label. Only OrderNumber has an explicit value, 0; the rest count up in declaration
 * order, so ManagementPartnerName is 14 and MonitoringPartnerName 15. Inserting a member anywhere
 * shifts every value after it.
 */
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Presentation.Model.Enums
{
    /// <summary>
    /// 모니터링 검색 조건
    /// </summary>
    public enum MonitoringSearchOption
    {
        /// <summary>
        /// OrderNumber is 0 and therefore the enum's default, so a field of this type left at its
        /// default holds OrderNumber.
        /// </summary>
        [LocalizedEnum("MONITORING_SEARCH_OPTION_ORDER_NUMBER", NameResourceType = typeof(Properties.Resources))]
        OrderNumber = 0,
        [LocalizedEnum("MONITORING_SEARCH_OPTION_APPLICANT_CLIENT_NAME", NameResourceType = typeof(Properties.Resources))]
        ApplicantClientName,
        [LocalizedEnum("MONITORING_SEARCH_OPTION_APPLICANT_PHONE", NameResourceType = typeof(Properties.Resources))]
        ApplicantPhone,
        [LocalizedEnum("MONITORING_SEARCH_OPTION_APPLICANT_NAME", NameResourceType = typeof(Properties.Resources))]
        ApplicantName,
        [LocalizedEnum("MONITORING_SEARCH_OPTION_AGENT_NUMBER", NameResourceType = typeof(Properties.Resources))]
        AgentNumber,
        [LocalizedEnum("MONITORING_SEARCH_OPTION_AGENT_NAME", NameResourceType = typeof(Properties.Resources))]
        AgentName,
        [LocalizedEnum("MONITORING_SEARCH_OPTION_ORIGIN_PHONE", NameResourceType = typeof(Properties.Resources))]
        OriginPhone,
        [LocalizedEnum("MONITORING_SEARCH_OPTION_DEST_PHONE", NameResourceType = typeof(Properties.Resources))]
        DestPhone,
        [LocalizedEnum("MONITORING_SEARCH_OPTION_ORIGIN_ADDRESS", NameResourceType = typeof(Properties.Resources))]
        OriginAddress,
        /// <summary>
        /// DestAddress, value 9, uses a lowercase key, dest_location_address, unlike most of its
        /// neighbours; its label comes from that key, not from the member name.
        /// </summary>
        [LocalizedEnum("dest_location_address", NameResourceType = typeof(Properties.Resources))]
        DestAddress,
        [LocalizedEnum("dest_location", NameResourceType = typeof(Properties.Resources))]
        DestEupMyunDong,
        /// <summary>
        /// DestAddressBunjiNoOrBuildingNo takes the MONITORING_SEARCH_OPTION_DEST_ADDRESS key, so
        /// labels and member names do not line up one to one here.
        /// </summary>
        [LocalizedEnum("MONITORING_SEARCH_OPTION_DEST_ADDRESS", NameResourceType = typeof(Properties.Resources))]
        DestAddressBunjiNoOrBuildingNo,
        [LocalizedEnum("MONITORING_SEARCH_OPTION_ORIGIN_COMPANY_NAME", NameResourceType = typeof(Properties.Resources))]
        OriginCompanyName,
        [LocalizedEnum("MONITORING_SEARCH_OPTION_OPERATOR_NAME", NameResourceType = typeof(Properties.Resources))]
        OperatorName,
        [LocalizedEnum("MONITORING_SEARCH_OPTION_MANAGERMENT_PARTNER_NAME", NameResourceType = typeof(Properties.Resources))]
        ManagementPartnerName,
        [LocalizedEnum("MONITORING_SEARCH_OPTION_MONITORING_PARTNER_NAME", NameResourceType = typeof(Properties.Resources))]
        MonitoringPartnerName

    }
}
