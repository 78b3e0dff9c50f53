using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ObleMex.Core.Application;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.Helper
{
    public static class MethodHelper
    {
        /// <summary>
        ///     가게 검색 한 페이지의 항목 수
        /// </summary>
        public const int StoreSearchPageSize = 20;

        public static List<Partner> DefaultPartnerList()
        {
            var   partnerList = new List<Partner>();
            partnerList.Add(new Partner()
            {
                Id   = default,
                Name = Resources.not_selected
            });
            return partnerList;
        }

        /// <summary>
        ///     제휴사 리스트 만들기 
        /// </summary>
        /// <returns></returns>
        public static List<Partner> CreatePartnerList(bool hasDefault = true)
        {
            var userSettingsService = ViewModelLocator.GetInstance<IUserSettingsService>();
            var partnerService      = ViewModelLocator.GetInstance<IPartnerService>();

            // 관리자에게만, 제휴사 목록을 보여준다.
            if (userSettingsService.User.ManagerType == ManagerType.ADMIN)
            {
                if (!hasDefault)
                    return new List<Partner>();

                return DefaultPartnerList();
            }

            // Admin 외의 계정 타입에서 단일 제휴사인 경우 멀티 제휴사를 조회해도 하나의 제휴사만 보여짐.
            // Multi Boost 의 경우 단일 제휴사 또는 멀티 제휴사 계정에서 사용하므로 멀티 제휴사의 목록을 보여줘야함.
            if (userSettingsService.IsUsedMultiPartnerMonitoring)
                return userSettingsService.MultiPartners?.Select(e => new Partner()
                {
                    Id                  = e.PartnerId,
                    Name                = e.PartnerName,
                    IsAiDispatchEnabled = e.IsAiDispatchEnabled,
                }).ToList();

            // Admin 외의 계좌 타입에서 단일제휴사 계정인 경우 나의 제휴사만 보여준다. 
            var myList = new List<Partner>();
            myList.Add(userSettingsService.User.CurrentPartner);
            return myList;
        }

        /// <summary>
        ///     은행 리스트 만들기 
        /// </summary>
        /// <returns></returns>
        public static async Task<List<Bank>> CreateBankList()
        {
            var partnerService = ViewModelLocator.GetInstance<IPartnerService>();
            var bankList       = new List<Bank>()
            {
                new Bank()
                {
                    Code = null,
                    Name = Resources.not_selected
                }
            };
            var apiResponse = await partnerService.GetBanksAsync();
            if (apiResponse.IsSuccess)
                apiResponse.Data.ForEach(bank => bankList.Add(bank));
            return bankList;
        }

        public static async Task<bool> CheckId(string userId)
        {
            bool canUseId = false;

            var partnerService = ViewModelLocator.GetInstance<IPartnerService>();
            IAlertService     alertService   = ViewModelLocator.GetInstance<IAlertService>();
            if (userId.Length < 5)
            {
                alertService.ShowMessage(Resources.msg_error_user_id_min_length);
                return canUseId;
            }

            var apiResponse = await partnerService.CheckUsernameAsync(userId);
            if (apiResponse.IsSuccess)
            {
                canUseId = apiResponse.Data.GetValueOrDefault();
                var message = canUseId ? Resources.msg_use_id : Resources.msg_not_user_id;
                alertService.ShowMessage(message);
            }

            return canUseId;
        }

        /// <summary>
        ///     조회 날짜 기간  체크
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="period"> 0, -1 인경우 기간 체크를 하지 않는다. </param>
        /// <returns></returns>
        public static bool VerifySearchDate(DateTime? startDate, DateTime? endDate, int period = 92)
        {
            if (startDate != null && endDate != null)
            {
                if (!VerifySearchDateStartDateGtEndDate(startDate, endDate)) // 검색 시작일은 종료일과 같거나 작아야 한다.
                    return false;

                if (!VerifySearchDatePeriod(startDate, endDate, period))     // 검색 기간은 period 보다 작아야 한다. 
                    return false;
            }

            return true;
        }

        /// <summary>
        ///     시작일 종료일 검증
        /// 
        ///     종료일은 시작일 보다 작을수 없다.
        /// </summary>
        public static bool VerifySearchDateStartDateGtEndDate(this DateTime? startDate, DateTime? endDate)
        {
            if (startDate.Value.Year  >  endDate.Value.Year ||
                
                startDate.Value.Year == endDate.Value.Year 
                && startDate.Value.Month > endDate.Value.Month  ||

                startDate.Value.Year  == endDate.Value.Year &&
                startDate.Value.Month == endDate.Value.Month &&
                startDate.Value.Day   > endDate.Value.Day)
            {
                IAlertService alertService = ViewModelLocator.GetInstance<IAlertService>();
                alertService.ShowMessage(Resources.msg_start_date_greater, Resources.notice, MessageBoxImage.None, MessageBoxButton.OK, false);
                return false;
            }

            return true;
        }

        /// <summary>
        ///     조회 기간 검증
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public static bool VerifySearchDatePeriod(this DateTime? startDate, DateTime? endDate, int period = 92)
        {
            return VerifySearchDatePeriod(startDate, endDate, period, string.Format(Resources.msg_search_period, period));
        }

        /// <summary>
        ///     조회 기간 검증 (메세지 변경 가능)
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="invalidMessage"></param>
        /// <returns></returns>
        public static bool VerifySearchDatePeriod(DateTime? startDate, DateTime? endDate, int period, string invalidMessage)
        {
            // period 기간이 0이하 인경우 검색 기간 확인을 하지 않는다.
            if (period > 0)
            {
                var ds = endDate.Value.Subtract(startDate.Value);
                if (ds.TotalDays > period)
                {
                    IAlertService alertService = ViewModelLocator.GetInstance<IAlertService>();
                    alertService.ShowMessage(invalidMessage, Resources.notice, MessageBoxImage.None, MessageBoxButton.OK, false);
                    return false;
                }

                return true;
            }

            return true;
        }

        /// <summary>
        ///     시작일, 마감일 기준 오늘(0시) 이후는 조회 X
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public static bool VerifySearchDateTodayLater(DateTime? startDate, DateTime? endDate)
        {
            if (startDate != null && endDate != null)
            {
                if (startDate >= ServerDateTime.Today || endDate >= ServerDateTime.Today)
                {
                    IAlertService alertService = ViewModelLocator.GetInstance<IAlertService>();
                    alertService.ShowMessage(Resources.msg_search_period_not_today_and_later, Resources.notice, MessageBoxImage.None, MessageBoxButton.OK, false);
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        ///     다음 페이지로 변경이 가능한지 여부, 현재 페이지 정보를 변경한다.
        /// </summary>
        /// <param name="totalPages"></param>
        /// <param name="page"></param>
        /// <param name="totalItems"></param>
        /// <param name="clear">현재페이지 초기화를 할 것인가</param>
        /// <param name="defaultPage"></param>
        /// <returns></returns>
        public static bool VerifyPage(ref int totalPages, ref int page, long totalItems, bool clear = false, int defaultPage = 0)
        {
            if (clear)
            {
                totalPages = 0;
                page       = defaultPage;
            }
            else
            {
                if (totalPages > 1 && totalPages >= (page + 1))
                    page++;
                else
                    return false;
            }

#if DEBUG
            Console.WriteLine($" 현재 페이지 {page} : 남아있는 페이지  {totalPages} : {totalItems}");
#endif
            return true;
        }

        public static List<T> CreateEnumList<T>()
        {
            var enumType = typeof(T);
            if (enumType.IsGenericType)
                enumType = enumType.GetGenericTypeDefinition() == typeof(Nullable<>) ? Nullable.GetUnderlyingType(typeof(T)) : enumType;

            return Enum.GetValues(enumType).Cast<T>().ToList();
        }

        public static string GetOrderAlertInfo(Order order)
        {
            if (order == null)
                return null;

            string message = "\n\n";
            message += $"{Resources.order}('{{0}}')\n";
            message += $"{Resources.origin_location}: '{{1}}'\n";
            message += $"{Resources.dest_location}: '{{2}}'\n";
            return string.Format(
                message,
                order.Number,
                order.OriginLocation?.CompanyName ?? order.OriginLocation?.Address.EupMyunDong,
                order.DestLocation?.Address?.BunjiAddress ?? order.DestLocation?.Address?.RoadAddress
            );
        }

        public static MultiPartnerMonitoringFilter CreateMultiPartnerMonitoringFilter(
            IUserSettingsService userSettingsService,
            MultiPartnerInitializationMode initializationMode,
            bool myPartnerAdded = true)
        {
            // 내 제휴사 포함 여부에 따라 멀티 제휴사 정보 사용
            var partners = myPartnerAdded
                               ? userSettingsService.MultiPartners
                               : userSettingsService.MultiPartners.Where(p => p.PartnerId != userSettingsService.User.CurrentPartner.Id).ToList();

            return new MultiPartnerMonitoringFilter(partners, userSettingsService.IsUsedMultiPartnerMonitoring, initializationMode);
        }

        public static MultiPartnerMonitoringOption CreateMultiPartnerMonitoringOption(MultiPartnerMonitoringFilter filter, long? basePartnerId)
        {
            return new MultiPartnerMonitoringOption()
            {
                UseMultiPartnerMonitoring = filter.IsUsedMultiPartnerMonitoring,
                BasePartnerId             = filter.IsUsedMultiPartnerMonitoring ? basePartnerId : default,
                MonitoringPartnerIds      = filter.IsUsedMultiPartnerMonitoring ? filter.SelectedMonitoringPartners.Select(e => e.PartnerId) : default,
            };
        }

        public static bool CheckMonitoringPartner(IUserSettingsService userSettingsService, long? parterId)
        {
            // 관리자의 경우 true를 반환
            if (userSettingsService.User.ManagerType == ManagerType.ADMIN)
                return true;

            // 멀티 제휴사를 운영하지 않는 경우 현재 제휴사 아이디로 판단
            if (!userSettingsService.IsUsedMultiPartnerMonitoring)
                return userSettingsService.User.CurrentPartner?.Id == parterId;

            // 멀티 제휴사를 운영하는 경우 서버에서 내려준 모니터링 제휴사 목록으로 판단
            return userSettingsService.MultiPartners?.Exists(e => e.PartnerId == parterId) ?? false;
        }

        /// <summary>
        /// 매니저 비밀번호 검증
        /// </summary>
        /// <param name="password"></param>
        /// <param name="authService"></param>
        /// <param name="alertService"></param>
        /// <param name="userSettingsService"></param>
        /// <returns></returns>
        public static async Task<bool> ValidateManagerPassword(string password, IAuthService authService, IAlertService alertService, IUserSettingsService userSettingsService)
        {
            if (string.IsNullOrWhiteSpace(password))
            {
                alertService.ShowMessage(Resources.msg_input_miss_manager_password);
                return false;
            }

            var apiResponse = await authService.LoginAsync(userSettingsService.User.CurrentUser.UserId, password);
            if (!apiResponse.IsSuccess)
            {
                if (apiResponse.Error != null)
                {
                    alertService.ShowMessage(Resources.msg_not_matching_manager_password);
                }
            }

            return apiResponse.IsSuccess;
        }
        
        /// <summary>
        /// 해당 파트너가 현재 접속중인 파트너 또는 관리자(Admin)인지 확인
        /// 부제휴사는 검증하지 않음
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool IsCurrentPartnerOrAdmin(long? id)
        {
            var userSettingsService = ViewModelLocator.GetInstance<IUserSettingsService>();
            if (userSettingsService.User.ManagerType == ManagerType.ADMIN)
                return true;

            if (id == null)
                return false;
            
            var Partner = userSettingsService.User.CurrentPartner;

            return Partner?.Id == id;
        }
        
        /// <summary>
        ///     관리자 여부
        /// </summary>
        /// <returns></returns>
        public static bool IsAdmin()
        {
            return ManagerType.ADMIN == ViewModelLocator.GetInstance<IUserSettingsService>().User.ManagerType;
        }

        /// <summary>
        /// 요금 관련 항목 접근 가능 여부
        /// </summary>
        /// <param name="targetPartnerId"></param>
        /// <returns></returns>
        public static bool CanAccessFee(long? targetPartnerId)
        {
            var userSettingsService = ViewModelLocator.GetInstance<IUserSettingsService>();
            
            // 어드민은 항상 가능
            if (userSettingsService.User.ManagerType == ManagerType.ADMIN)
                return true;
            
            // 오퍼레이터는 항상 불가능
            if (userSettingsService.User.ManagerType == ManagerType.OPERATOR || targetPartnerId == null)
                return false;
            
            var Partner = userSettingsService.User.CurrentPartner;
            return Partner?.Id == targetPartnerId;
        }
    }
}
