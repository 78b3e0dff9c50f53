/*
 * Wraps the partner API's overload request calls, turning each reply into an IApiResponse through
 * ApiHelper and publishing the number of awaiting requests through the AwaitingCountChanged event.
 * The constructor subscribes to the notification service, so each overload status notification
 * triggers a new count request and, once it completes, an event carrying the new count. The list
 * query first maps the caller's filter into the API's request model; approve and reject return
 * only the call's outcome.
 */
using System.Threading.Tasks;
using TorviVex.Api.Interface;
using ObleMex.Core.Application.Mapping;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure.Service.Interface;

namespace ObleMex.Core.Application.Service;

/// <summary>
/// 추가요청 API 구현
/// </summary>
public class OverloadService : IOverloadService
{
    private readonly IPartnerApi _partnerApi;
    private readonly INotificationService _notificationService;

    public event AwaitingCountChangedHandler? AwaitingCountChanged;
    
    public OverloadService(
        IPartnerApi partnerApi,
        INotificationService notificationService)
    {
        _partnerApi = partnerApi;
        _notificationService = notificationService;

        _notificationService.OverloadStatusChanged += NotificationService_OverloadStatusChanged;
    }

    [Auth]
    public async Task RefreshOverloadRequestAwaitingCountAsync()
    {
        var res = await _partnerApi.GetOverloadRequestAwaitingCountAsync();
        // A missing reply or count is reported as zero, so listeners see zero awaiting requests
        // rather than no event.
        AwaitingCountChanged?.Invoke(res?.Count  ?? 0);
    }
    
    [Auth]
    public async Task<IApiResponse<ItemList<OverloadRequest>>> FindOverloadRequestListAsync(OverloadRequestFilter filter)
    {
        var req = Mapper.Map<TorviVex.Model.Overload.FindOverloadRequestListReq>(filter);
        var res = await _partnerApi.FindOverloadRequestListAsync(req);
        // The raw reply serves both as the source of the status and as the list data.
        return ApiHelper.CreateApiResponse<ItemList<OverloadRequest>>(res, res);
    }

    [Auth]
    public async Task<IApiResponse<OverloadRequestDetail>> GetOverloadRequestAsync(long requestId)
    {
        var res = await _partnerApi.GetOverloadRequestAsync(requestId);
        return ApiHelper.CreateApiResponse<OverloadRequestDetail>(res, res?.Data);
    }
   
    [Auth]
    public async Task<IApiResponse> ApproveOverloadRequestAsync(long requestId)
    {
        var res = await _partnerApi.ApproveOverloadRequestAsync(requestId);
        return ApiHelper.CreateApiResponse(res);
    }
    
    [Auth]
    public async Task<IApiResponse> RejectOverloadRequestAsync(long requestId, string? decisionReason)
    {
        var res = await _partnerApi.RejectOverloadRequestAsync(requestId, decisionReason);
        return ApiHelper.CreateApiResponse(res);
    }
    
    private void NotificationService_OverloadStatusChanged()
    {
        // Started without await, so the handler returns at once and the new count arrives later
        // through the event.
        RefreshOverloadRequestAwaitingCountAsync();
    }
    
}
