/*
 * Gives each API failure reason a fixed integer, running without gaps from NONE = 0 to
 * DISABLED_USING_PERFORMANCE_DEPOSIT = 99. Every value is written out, so reordering or regrouping
 * members leaves the numbers unchanged; only editing a number changes which member an integer maps
 * to. Member names are upper snake case, so ToString yields text such as "ORDER_NOT_FOUND" for 8.
 */
namespace ObleMex.Core.Domain.Enums
{
    /// <summary>
    /// [API 에러코드]
    /// 
    /// 서버 API Response의 에러코드를 관리하기 위한 열거형여서 에러메시지 지역화를 고려하고 있지 않고 있음.
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// Value 0 is also default(ErrorCode), so a field that is never assigned reads as NONE
        /// rather than as a failure.
        /// </summary>
        NONE = 0,
        /// <summary>
        /// UNKNOWN is a named member at 1. An integer outside 0 to 99, such as 150, still casts to
        /// ErrorCode but matches no name, and Enum.IsDefined returns false for it.
        /// </summary>
        UNKNOWN = 1,
        BAD_DATA_FORMAT = 2,
        PERMISSION_DENIED = 3,
        FAILED = 4,
        INTERNAL_SERVER_ERROR = 5,
        ILLEGAL_DELETION = 6,
        /// <summary>
        /// Codes 7 to 28 are all *_NOT_FOUND entries except 10 to 13, which name agent states.
        /// </summary>
        ANNOUNCEMENT_NOT_FOUND = 7,
        ORDER_NOT_FOUND = 8,
        AGENT_NOT_FOUND = 9,
        AGENT_STATUS_REJECTING_ORDERS = 10,
        AGENT_STATUS_OFF_DUTY = 11,
        AGENT_LEAVE_OF_ABSENCE = 12,
        AGENT_UNEMPLOYED = 13,
        OPERATOR_NOT_FOUND = 14,
        PARTNER_NOT_FOUND = 15,
        CLIENT_NOT_FOUND = 16,
        TO_PARTNER_NOT_FOUND = 17,
        TO_CLIENT_NOT_FOUND = 18,
        SALES_PARTNER_NOT_FOUND = 19,
        MONITORING_PARTNER_NOT_FOUND = 20,
        MANAGEMENT_PARTNER_NOT_FOUND = 21,
        DEPARTMENT_NOT_FOUND = 22,
        ADMIN_USER_NOT_FOUND = 23,
        PAYAT_CLIENT_NOT_FOUND = 24,
        CUSTOMER_NOT_FOUND = 25,
        KICC_TRANSACTION_NOT_FOUND = 26,
        SENDER_NOT_FOUND = 27,
        USER_NOT_FOUND = 28,
        INVALID_ORDER_STATUS = 29,
        ONLY_ONE_ORDER_AVAILABLE = 30,
        INVALID_ACTION = 31,
        INVALID_NAME_CERT = 32,
        MANAGER_NOT_FOUND = 33,
        ONLY_ONE_AGENT_AVAILABLE = 34,
        CANNOT_PUT_SUITABLE_PRICE = 35,
        AGENT_HAS_PENDING_TRANSFER = 36,
        NOT_ENOUGH_AGENT_MCASH = 37,
        NOT_ENOUGH_MCASH_BALANCE = 38,
        NOT_ENOUGH_MCASH_CHARGE = 39,
        MCASH_WITHDRAW_LIMIT_TIME = 40,
        AGENT_NOT_EMPLOYED = 41,
        PARTNER_PICKUP_DELAY_EMPTY_OR_ZERO = 42,
        ALREADY_PARTNER_PICKUP_DELAY_SET = 43,
        PARTNER_PICKUP_DELAY_NOT_SET = 44,
        /// <summary>
        /// 45 and 46 are distinct from INVALID_ORDER_STATUS (29), so a check for one integer does
        /// not match the others.
        /// </summary>
        INVALID_ORDER_STATUS_IS_CANCELED = 45,
        INVALID_ORDER_STATUS_IS_DELIVERED = 46,
        HAS_PAYMENT_HISTORY = 47,
        NOT_ENOUGH_PAYMENT_BALANCE = 48,
        /// <summary>
        /// The PASSWORD_ codes occupy the consecutive range 49 to 54.
        /// </summary>
        PASSWORD_INCORRECT = 49,
        PASSWORD_LENGTH_INVALID = 50,
        PASSWORD_CHARACTER_INVALID = 51,
        PASSWORD_PATTERN_INVALID = 52,
        PASSWORD_SAME_CHAR_REPEATED = 53,
        PASSWORD_EQUAL_TO_OLD_ONE = 54,
        INVALID_ACCOUNT_NUMBER = 55,
        MCASH_TRANSFER_NOT_ALLOWED_DUE_TO_MIGRATION = 56,
        PARTNER_HAS_PENDING_TRANSFER = 57,
        NOT_ENOUGH_PARTNER_MCASH = 58,
        SCHEDULER_IN_PROGRESS_EXIST = 59,
        ORDER_IS_CHANGED = 60,
        MANAGING_STORE_EXIST = 61,
        PICKUP_DELAY_TIME_DISABLED = 62,
        CERTIFICATION_REQUIRED = 63,
        CERTIFICATION_NOT_FOUND = 64,
        AGENT_NOT_BELONG_TO_REQUESTER = 65,
        NOT_ALLOW_WITHDRAW = 66,
        NON_ZERO_BALANCE = 67,
        USER_BECAME_DORMANT = 68,
        ORDER_ASSIGNED_TO_RALNOLIN_FRIENDS = 69,
        INVALID_PARAMETER = 70,
        NOT_ABLE_TO_USE_ORDER_FILTERING = 71,
        NOT_YET_ABLE_TO_CHANGE_ORDER_FILTERING = 72,
        GEO_SERVICE_API_ERROR = 73,
        ORDER_DESTINATION_UPDATE_ERROR = 74,
        INQUIRY_EXTRA_CHARGE_ERROR = 75,
        AGENT_EDIT_POLICY_IS_DISABLED = 76,
        CAN_NOT_EDIT_AGENT_BECAUSE_ASSIGNED_PARTNER_CHANGED = 77,
        NO_ALLOW_UPDATE_AGENT_BY_OPERATOR = 78,
        STORE_CHECK_POLICY_IS_DISABLED = 79,
        STORE_EDIT_POLICY_IS_FALSE = 80,
        STORE_EDIT_POLICY_IS_DISABLED = 81,
        CAN_NOT_CHECK_STORE_BECAUSE_NOT_FOUND_POINT_ACCOUNT = 82,
        ASSIGNED_MONITORING_PARTNER_OF_STORE_IS_CHANGED = 83,
        CAN_NOT_CHECK_STORE_BECAUSE_STORE_OPERATING_STATUS = 84,
        CAN_NOT_CHECK_CORPORATE_STORE = 85,
        CAN_NOT_EDIT_STORE_BECAUSE_STORE_STATUS = 86,
        EXCEED_UPDATE_BUYING_POSSIBLE_UPDATE_DAILY_COUNT = 87,
        ALREADY_DETACHED_STORE_EXTRA_EXIST = 88,
        NOT_ALLOW_SET_PERFORMANCE_DEPOSIT_VALUE = 89,
        AGENT_HAS_PERFORMANCE_DEPOSIT_VALUE = 90,
        NOT_YET_ABLE_TO_CHANGE_PREEMPT_ASSIGNMENT = 91,
        PRIME_API_EXCEPTION = 92,
        CRIMINAL_RECORD_CHECK_INVALID_STATUS_CHANGE = 93,
        /// <summary>
        /// Codes follow in order; a new code takes the next free number after the last one.
        /// </summary>
        OVERLOAD_CANCELED_BY_AGENT = 94,
        CAN_ONLY_UPDATE_OWN_AGENT = 95,
        AGENT_DOES_NOT_ALLOW_OPERATOR = 96,
        AGENT_DOES_NOT_EXIST = 97,
        CAN_NOT_MODIFY_PERFORMANCE_DEPOSIT = 98,
        /// <summary>
        /// This member holds the highest value, 99, so the enum currently defines 100 members.
        /// </summary>
        DISABLED_USING_PERFORMANCE_DEPOSIT = 99,
    }
}
