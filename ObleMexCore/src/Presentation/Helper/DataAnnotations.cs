/*
 * Holds presentation helpers: validation attributes that report failures against the validated
 * member's name, an order-insensitive sequence comparison, a search keyword check that alerts the
 * user, factories for mcash adjustment schedules and schedulers, and the order assignment checks.
 * GetOrderAssignmentCheckResult turns a server check result or an API error into an assignable,
 * confirmation-required or unassignable state with a title and a message, and hands error codes to
 * GetOrderAssignmentErrorMessage. The helpers that need services resolve them through
 * ViewModelLocator at call time, so the locator must be set up before they are used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using ObleMex.Core.Application;
using ObleMex.Core.Domain.Model.Store;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.ViewModel;

namespace ObleMex.Core.Presentation.Helper
{
    /// <summary>
    /// Works like StringLengthAttribute, except that an empty string passes before any length check
    /// and null goes to the base, which treats it as valid. A MinimumLength therefore applies only
    /// to non-empty text: with MinimumLength 3, "" passes and "ab" fails.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class AllowEmptyStringLengthAttribute : StringLengthAttribute
    {
        public AllowEmptyStringLengthAttribute(int maximumLength)
            : base(maximumLength)
        {
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (value is string s && string.IsNullOrEmpty(s))
            {
                return ValidationResult.Success;
            }

            return base.IsValid(value, validationContext);
        }
    }

    /// <summary>
    /// Passes only for a value that implements the non-generic ICollection and has at least one
    /// element. Null, an empty collection, or a sequence that does not implement ICollection all
    /// fail, with ErrorMessage attached to the member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class AnyAttribute : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (value is ICollection collection && collection.Count > 0)
            {
                return ValidationResult.Success;
            }

            return new ValidationResult(ErrorMessage, new[] { validationContext.MemberName });
        }
    }

    public static class EnumerableExtension
    {
        /// <summary>
        /// Compares two sequences as multisets by sorting both and comparing them element by
        /// element. Order is ignored but duplicates count: {2, 1} equals {1, 2}, while {1, 1, 2}
        /// does not equal {1, 2, 2}.
        /// </summary>
        public static bool ContainsSameElements<T>(this IEnumerable<T> first, IEnumerable<T> second)
            where T : IComparable
        {
            // A null on either side gives false, even when both are null.
            if (first == null || second == null)
            {
                return false;
            }

            return first.OrderBy(x => x).SequenceEqual(second.OrderBy(x => x));
        }
    }

    public static class GeoAddressHelper
    {
        /// <summary>
        /// This is the shortest keyword accepted by VerifySearchKeyword, and the same value fills
        /// the placeholder in the guide message.
        /// </summary>
        public const int MinimumSearchKeywordLength = 2;

        /// <summary>
        /// Returns true for a keyword of two or more characters; otherwise it shows an error alert
        /// as a side effect and returns false.
        /// </summary>
        public static bool VerifySearchKeyword(string searchKeyword)
        {
            // For a null keyword the lifted comparison is false, so null takes the alert path just
            // like "a".
            if (searchKeyword?.Length >= MinimumSearchKeywordLength)
            {
                return true;
            }

            var alertService = ViewModelLocator.GetInstance<Service.Interface.IAlertService>();
            alertService.ShowError(string.Format(Properties.Resources.minimum_search_keyword_guide, MinimumSearchKeywordLength));
            return false;
        }
    }

    public static class McashAdjustmentScheduleHelper
    {
        /// <summary>
        /// 조정 주기에 따른 스케줄 객체 생성
        /// </summary>
        /// <param name="interval">조정 주기</param>
        /// <returns>주기에 따른 스케줄링 객체</returns>
        public static Interface.IMcashAdjustmentSchedule CreateSchedule(Model.Enums.McashAdjustmentInterval interval)
        {
            // Only Weekly maps to the weekly schedule; every other interval value, undefined ones
            // included, falls back to the monthly singleton.
            switch (interval)
            {
                case Model.Enums.McashAdjustmentInterval.Weekly:
                    return McashWeeklyAdjustmentSchedule.Instance;
                default:
                    return McashMonthlyAdjustmentSchedule.Instance;
            }
        }

        /// <summary>
        /// 조정 주기에 따른 스케줄 객체 생성
        /// </summary>
        /// <param name="weeklyInterval">매주 조정일</param>
        /// <param name="monthlyInterval">매월 조정일</param>
        /// <returns>주기에 따른 스케줄링 객체</returns>
        public static Interface.IMcashAdjustmentSchedule CreateSchedule(string[] weeklyInterval, string[] monthlyInterval)
        {
            // A non-empty weekly list wins even when a monthly list is also given. When both are
            // null or empty the result is null, so callers must handle a missing schedule.
            if (weeklyInterval?.Any() == true)
            {
                return McashWeeklyAdjustmentSchedule.Instance;
            }

            if (monthlyInterval?.Any() == true)
            {
                return McashMonthlyAdjustmentSchedule.Instance;
            }

            return null;
        }
    }

    /// <summary>
    /// Passes when the value, converted to double, has no fractional part: 3 and 3.0 pass, but 2.5
    /// fails because (int)2.5 is 2. A null value converts to 0 and therefore passes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class DivisibleAttribute : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var parsedValue = Convert.ToDouble(value);
            if (parsedValue == (int) parsedValue)
            {
                return ValidationResult.Success;
            }

            return new ValidationResult(ErrorMessage, new[] { validationContext.MemberName });
        }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class DateRangeAttribute : ValidationAttribute
    {
        /// <summary>
        /// Offset in days from ServerDateTime.Today for the earliest accepted date; 0 means today,
        /// and negative values reach into the past.
        /// </summary>
        public int Days { get; set; }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // Null fails. Otherwise the value must be at or after ServerDateTime.Today plus Days;
            // for example, with Days = -7 any date from seven days before today onward passes.
            if (value != null && Convert.ToDateTime(value) >= ServerDateTime.Today.AddDays(Days))
            {
                return ValidationResult.Success;
            }

            return new ValidationResult(ErrorMessage, new[] { validationContext.MemberName });
        }
    }

    public class McashAdjustmentSchedulerFactory
    {
        /// <summary>
        /// 지급/차감처리 일간 배치 팩토리 메서드
        /// </summary>
        /// <param name="applicantType"></param>
        /// <returns></returns>
        public static McashAdjustmentScheduler CreateScheduler(Domain.Enums.McashApplicantType applicantType)
        {
            // Each call builds a new scheduler. Mesh and any unlisted value throw
            // InvalidEnumArgumentException instead of returning null.
            switch (applicantType)
            {
                // 가맹점 '에스크로' 지급/차감처리 일간 배치
                case Domain.Enums.McashApplicantType.Partner:
                    return new PartnerMcashAdjustmentScheduler();

                // 대리점 '에스크로' 지급/차감처리 일간 배치
                case Domain.Enums.McashApplicantType.Agent:
                    return new AgentMcashAdjustmentScheduler();

                // 본사관리자는 지급/차감 신청에 대한 이력만 갖고 있음
                case Domain.Enums.McashApplicantType.Mesh:
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException();
            }
        }
    }

    public static class OrderAssignmentHelper
    {
        public static int MaxAssignmentOrderCount => 10;

        /// <summary>
        /// Each read returns a new delegate that wraps the data and the target into
        /// MultiOrdersAssignmentInfo. A target of any type other than AgentWithOrderListItem is
        /// passed on as null by the as-cast.
        /// </summary>
        public static System.Func<object, object, MultiOrdersAssignmentInfo> AssignmentInfoConveter => (object data, object target) =>
        {
            return new MultiOrdersAssignmentInfo(data, target as ViewModel.ItemTemplate.AgentWithOrderListItem);
        };

        /// <summary>
        /// These checks are exposed as delegates with a (data, target) signature so callers can
        /// plug them in as predicates; the first one ignores the target.
        /// </summary>
        public static System.Func<object, object, bool> IsAssignableOrder => CheckAssignableOrder;

        public static System.Func<object, object, bool> IsAssignableOrderWithAgent => CheckAssignableOrderWithAgent;

        /// <summary>
        /// Resolved from the user settings service on every read, so a change in the current user's
        /// manager type is seen on the next check.
        /// </summary>
        private static Domain.Enums.ManagerType? UserManagerType => ViewModelLocator.GetInstance<Application.Service.Interface.IUserSettingsService>().User.ManagerType;

        /// <summary>
        /// 주문 배차 가능 여부에 따른 처리
        /// </summary>
        /// <param name="order">주문</param>
        /// <param name="agent">배차 대상 라이더</param>
        /// <param name="result">주문 배차 가능 여부 조회 API 결과</param>
        /// <param name="partnerName">가맹점 이름</param>
        /// <param name="error">API 오류</param>
        /// <param name="isMultiOrdersAssignment">일괄 배차 여부</param>
        /// <returns>주문 배차 가능 여부에 대한 결괏값</returns>
        public static OrderAssignmentCheckResult GetOrderAssignmentCheckResult(Domain.Model.Order order, Domain.Model.AgentOrderCount agent, Domain.Model.OrderStatusForAssign result, string partnerName, Application.Model.ApiError error, bool isMultiOrdersAssignment = false)
        {
            var currentAgentId = agent.AgentId;
            var currentAgentName = agent.Contact?.Name;

            // Without an API error, checks run in a fixed order and the first hard failure wins:
            // canceled, delivered, already assigned to this agent, then the partner checks. Soft
            // warnings are gathered only after all of these pass.
            if (error == null)
            {
                if (result?.OrderStatus == Domain.Enums.OrderStatus.CANCELED)
                {
                    return new OrderAssignmentCheckResult(Model.Enums.OrderAssignmentCheckResultState.Unassignable, Properties.Resources.assign_agent, Properties.Resources.msg_cancel_invalid_order_status);
                }

                if (result?.OrderStatus == Domain.Enums.OrderStatus.DELIVERED)
                {
                    return new OrderAssignmentCheckResult(Model.Enums.OrderAssignmentCheckResultState.Unassignable, Properties.Resources.assign_agent, Properties.Resources.msg_not_completed_invalid_order_status);
                }

                // Choosing the agent that already holds the order is refused, and the message
                // names that agent's contact.
                if (result.AssignedAgentId == currentAgentId)
                {
                    return new OrderAssignmentCheckResult(Model.Enums.OrderAssignmentCheckResultState.Unassignable, Properties.Resources.assign_agent, string.Format(Properties.Resources.msg_alreay_assign_order, currentAgentName));
                }

                // Managers whose type is ADMIN skip the partner pending and partner mcash checks;
                // a null manager type counts as non-admin.
                if (UserManagerType != Domain.Enums.ManagerType.ADMIN)
                {
                    // Nullable flags are compared with == true or == false, so a null flag from
                    // the server never blocks or warns.
                    if (result.PartnerHasPending == true)
                    {
                        return new OrderAssignmentCheckResult(Model.Enums.OrderAssignmentCheckResultState.Unassignable, Properties.Resources.can_not_assign, string.Format(Properties.Resources.alert_assign_partner_pending, partnerName));
                    }

                    if (result.EnoughPartnerMcash == false)
                    {
                        return new OrderAssignmentCheckResult(Model.Enums.OrderAssignmentCheckResultState.Unassignable, Properties.Resources.can_not_assign, string.Format(Properties.Resources.alert_assign_not_enought_partner_mcash, partnerName));
                    }
                }

                // True only when a different agent already holds the order; an unassigned order
                // gives false.
                var isOtherAgentAssignOrder = result.AssignedAgentId != null && result.AssignedAgentId != currentAgentId;

                var warningMessageList = new System.Collections.Generic.List<string>();

                // Add a confirmation message if this is a bulk placement and the agent is already assigned to place
                if (isMultiOrdersAssignment && isOtherAgentAssignOrder)
                {
                    // ASSIGNED or PICKED_UP
                    if (result.OrderStatus == Domain.Enums.OrderStatus.ASSIGNED || result.OrderStatus == Domain.Enums.OrderStatus.PICKED_UP)
                    {
                        warningMessageList.Add(string.Format(Properties.Resources.alert_already_assign_agent, result.AssignedAgentName));
                    }
                }

                if (result.RequestAgentHasPending == true)
                {
                    warningMessageList.Add(Properties.Resources.alert_assign_pending);
                }

                if (result.EnoughAgentMcash == false)
                {
                    warningMessageList.Add(Properties.Resources.alert_not_enought_mcash_question_assign);
                }

                if (result.UnsharedStoreByAgent == true)
                {
                    warningMessageList.Add(Properties.Resources.msg_unshared_store_by_agent);
                }

                // Any warning turns the result into a confirmation: the header line, then a blank
                // line for single assignments only, then one "- " bullet per warning joined by \n.
                // For example, a single assignment with RequestAgentHasPending true and
                // EnoughAgentMcash false yields the header, an empty line and two bullet lines.
                if (warningMessageList.Count > 0)
                {
                    var message = new System.Text.StringBuilder()
                        .AppendLine(Properties.Resources.alert_assignment_confirmation)
                        .AppendLineIf(() => isMultiOrdersAssignment != true)
                        .AppendLine(string.Join("\n", warningMessageList.Select(x => "- " + x)));

                    return new OrderAssignmentCheckResult(Model.Enums.OrderAssignmentCheckResultState.ConfirmationRequired, Properties.Resources.assign_agent, message.ToString());
                }

                // Assignable results carry no title or message.
                return new OrderAssignmentCheckResult(Model.Enums.OrderAssignmentCheckResultState.Assignable, null, null);
            }

            // An agent mcash shortage reported by the API is overridden to Assignable when the
            // order has AgentPurchasePermit set to true; all other errors stay unassignable.
            if (error.ErrorCode == Domain.Enums.ErrorCode.NOT_ENOUGH_AGENT_MCASH && order.AgentPurchasePermit == true)
            {
                return new OrderAssignmentCheckResult(Model.Enums.OrderAssignmentCheckResultState.Assignable, null, null);
            }

            // Every remaining error ends as Unassignable, with a message chosen from the error
            // code and the checked order status.
            var resultMessage = GetOrderAssignmentErrorMessage(error, result.OrderStatus, partnerName, currentAgentName);
            return new OrderAssignmentCheckResult(Model.Enums.OrderAssignmentCheckResultState.Unassignable, Properties.Resources.can_not_assign, resultMessage);
        }

        /// <summary>
        /// Maps an API error code to a localized message and fills in the agent or partner name
        /// where the message names one. Unlisted codes fall through to the server's own
        /// error.Message. So do ORDER_NOT_FOUND and INVALID_ORDER_STATUS when the order status is
        /// neither CANCELED nor DELIVERED.
        /// </summary>
        public static string GetOrderAssignmentErrorMessage(Application.Model.ApiError error, Domain.Enums.OrderStatus? orderStatus, string partnerName, string agentName)
        {
            switch (error.ErrorCode)
            {
                case Domain.Enums.ErrorCode.NOT_ENOUGH_AGENT_MCASH:
                    {
                        return string.Format(Properties.Resources.alert_assign_less_than, agentName);
                    }

                // These two codes pick a message from the order status; the break leaves the
                // switch and falls through to error.Message.
                case Domain.Enums.ErrorCode.ORDER_NOT_FOUND:
                case Domain.Enums.ErrorCode.INVALID_ORDER_STATUS:
                    {
                        if (orderStatus == Domain.Enums.OrderStatus.CANCELED)
                        {
                            return Properties.Resources.msg_cancel_invalid_order_status;
                        }

                        if (orderStatus == Domain.Enums.OrderStatus.DELIVERED)
                        {
                            return Properties.Resources.msg_not_completed_invalid_order_status;
                        }

                        break;
                    }

                case Domain.Enums.ErrorCode.ORDER_IS_CHANGED:
                    {
                        return Properties.Resources.ERROR_CODE_ORDER_IS_CHANGED;
                    }

                case Domain.Enums.ErrorCode.AGENT_STATUS_REJECTING_ORDERS:
                    {
                        return string.Format(Properties.Resources.msg_current_agent_status_rejecting_orders, agentName);
                    }

                case Domain.Enums.ErrorCode.AGENT_STATUS_OFF_DUTY:
                    {
                        return Properties.Resources.msg_current_agent_status_off_duty;
                    }

                case Domain.Enums.ErrorCode.AGENT_LEAVE_OF_ABSENCE:
                    {
                        return Properties.Resources.msg_current_agent_leave_of_absence;
                    }

                case Domain.Enums.ErrorCode.AGENT_UNEMPLOYED:
                    {
                        return Properties.Resources.msg_current_agent_unemployed;
                    }

                case Domain.Enums.ErrorCode.AGENT_NOT_FOUND:
                    {
                        return Properties.Resources.msg_current_agent_not_found;
                    }

                case Domain.Enums.ErrorCode.AGENT_HAS_PENDING_TRANSFER:
                    {
                        return string.Format(Properties.Resources.alert_assign_pending_not_assign, agentName);
                    }

                case Domain.Enums.ErrorCode.PARTNER_HAS_PENDING_TRANSFER:
                    {
                        return string.Format(Properties.Resources.alert_assign_partner_pending, partnerName);
                    }

                case Domain.Enums.ErrorCode.NOT_ENOUGH_PARTNER_MCASH:
                    {
                        return string.Format(Properties.Resources.alert_assign_not_enought_partner_mcash, partnerName);
                    }

                case Domain.Enums.ErrorCode.AGENT_NOT_BELONG_TO_REQUESTER:
                    {
                        return Properties.Resources.alert_assign_partner_has_changed;
                    }

                case Domain.Enums.ErrorCode.INVALID_ORDER_STATUS_IS_CANCELED:
                    {
                        return Properties.Resources.msg_cancel_invalid_order_status;
                    }

                case Domain.Enums.ErrorCode.INVALID_ORDER_STATUS_IS_DELIVERED:
                    {
                        return Properties.Resources.msg_not_completed_invalid_order_status;
                    }

                case Domain.Enums.ErrorCode.INTERNAL_SERVER_ERROR:
                    {
                        return Properties.Resources.internal_server_error_message;
                    }
            }

            return error.Message;
        }

        /// <summary>
        /// Accepts any sequence whose items are all Order objects without checking their statuses;
        /// an empty sequence is accepted too, because All is true on no items. A single Order is
        /// accepted unless it is delivered or canceled, and anything else is refused. The second
        /// argument is ignored.
        /// </summary>
        private static bool CheckAssignableOrder(object orderData, object _)
        {
            if (orderData is System.Collections.Generic.IEnumerable<object> orderList && orderList.All(obj => obj is Domain.Model.Order))
            {
                return true;
            }

            if (orderData is Domain.Model.Order order)
            {
                // 배차 가능한 상태: 배달완료 (DELIVERED), 취소 (CANCELED) 가 아닌 경우만 가능
                return order.Status != Domain.Enums.OrderStatus.DELIVERED && order.Status != Domain.Enums.OrderStatus.CANCELED;
            }

            // orderData가 List 이거나 Order 가 아닌 경우 false
            return false;
        }

        /// <summary>
        /// Follows the same rules as CheckAssignableOrder, but the target must be an
        /// AgentWithOrderListItem and a single order already assigned to that agent is refused.
        /// Sequences are still accepted without checking each order.
        /// </summary>
        private static bool CheckAssignableOrderWithAgent(object orderData, object agentData)
        {
            if (!(agentData is ViewModel.ItemTemplate.AgentWithOrderListItem agent))
            {
                return false;
            }

            if (orderData is System.Collections.Generic.IEnumerable<object> orderList && orderList.All(obj => obj is Domain.Model.Order))
            {
                return true;
            }

            if (orderData is Domain.Model.Order order)
            {
                // 주문의 배정 라이더와 선택된 라이더가 동일하면 불가능
                if (order.Agent?.Id == agent.Agent.AgentId)
                {
                    return false;
                }

                // 배차 가능한 상태: 배달완료 (DELIVERED), 취소 (CANCELED) 가 아닌 경우만 가능
                return order.Status != Domain.Enums.OrderStatus.DELIVERED && order.Status != Domain.Enums.OrderStatus.CANCELED;
            }

            // orderData가 List 이거나 Order 가 아닌 경우 false
            return false;
        }
    }
}
