/*
 * Backs a popup step that transfers Mcash from the current partner to one of its agents. LoadAsync
 * pages the partner's agents into TargetAgents and puts a placeholder entry with no Id at the
 * front. The user then picks an agent and types an amount, which is parsed into Debit. Each change
 * to the selected agent or to Debit sends a CommandsRefreshMessage on the IMcashTransaction
 * channel, so listeners can re-check CanTransact. TransactAsync sends the transfer with a password
 * and returns success, or the API error code on failure.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Interface;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.ItemTemplate;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel.Popup.SubPage;

public class McashTransactionTransferViewModel : ViewModelBase, IMcashTransaction, IMcashWithdrawable
{
    private readonly IPartnerService _partnerService;
    private readonly IPaymentService _paymentService;
    private readonly IUserSettingsService _userSettingsService;
    private readonly IAlertService _alertService;
    private readonly IApiErrorService _apiErrorService;

    private const int PageSize = 100;

    /// <summary>이체할 대상 에이전트 요소</summary>
    private McashTargetItem? _selectedAgent;

    /// <summary>이체할 금액</summary>
    private string? _amount;

    /// <summary>차감할 금액</summary>
    private double? _debit;

    /// <summary>이체할 대상 에이전트 목록</summary>
    public ObservableCollection<McashTargetItem> TargetAgents { get; } = [];

    public string Title => Resources.send_to_agent;

    /// <summary>
    /// The placeholder has a null Id, so this stays false until a real agent is chosen and Amount
    /// parses as a number.
    /// </summary>
    public bool CanTransact => SelectedAgent?.Id is not null && Debit is not null;

    public double WithdrawableAmount { get; set; }

    public McashTargetItem? SelectedAgent
    {
        get => _selectedAgent;
        set
        {
            if (SetProperty(ref _selectedAgent, value))
                WeakReferenceMessenger.Default.Send(CommandsRefreshMessage.Instance, nameof(IMcashTransaction));
        }
    }
    /// <summary>
    /// Every change re-parses the text into Debit: "12345" gives 12345, while "abc" or an empty
    /// string gives null.
    /// </summary>
    public string? Amount
    {
        get => _amount;
        set
        {
            if (SetProperty(ref _amount, value))
                UpdateDebit(value);
        }
    }
    public double? Debit
    {
        get => _debit;
        set
        {
            if (SetProperty(ref _debit, value))
                WeakReferenceMessenger.Default.Send(CommandsRefreshMessage.Instance, nameof(IMcashTransaction));
        }
    }

    /// <summary>
    /// The command is created on first access and the same instance is reused afterwards.
    /// </summary>
    public ICommand InputFullAmountCommand => _inputFullAmountCommand ?? (_inputFullAmountCommand = new RelayCommand(InputFullAmount));
    private ICommand? _inputFullAmountCommand;

    public McashTransactionTransferViewModel(IPartnerService partnerService, IPaymentService paymentService, IUserSettingsService userSettingsService, IAlertService alertService, IApiErrorService apiErrorService)
    {
        _partnerService = partnerService;
        _paymentService = paymentService;
        _userSettingsService = userSettingsService;
        _alertService = alertService;
        _apiErrorService = apiErrorService;
    }

    public McashTransactionTransferViewModel()
    {
        if (IsInDesignMode)
        {
            Amount = "12345";
            TargetAgents.Add(new() { Id = 1, Name = "테스트기사" });
            TargetAgents.Add(new() { Id = 2, Name = "테스트라이더" });
            TargetAgents.Add(new() { Id = 3, Name = "테스트상점" });
            SelectedAgent = TargetAgents[1];

            return;
        }

        throw new DesignTimeConstructorException();
    }

    public async Task LoadAsync()
    {
        var partnerId = _userSettingsService.User.CurrentPartner?.Id;
        // With no current partner, the method returns at once and TargetAgents is left as it was.
        if (partnerId is null) return;

        try
        {
            await GetTargetAgentsAsync(partnerId.Value);

            // The placeholder is inserted after loading, so index 0 is always the placeholder and
            // becomes the default selection.
            TargetAgents.Insert(0, new() { Name = Resources.please_select });
            SelectedAgent = TargetAgents[0];
        }
        catch (Exception e)
        {
            _alertService.ShowError(e);
            _logger.Error(e);
        }
    }

    public async Task<(bool IsSuccess, ErrorCode? ErrorCode)> TransactAsync(string password)
    {
        // Amount is parsed again here rather than read from Debit. Non-numeric, zero and negative
        // values return (false, null) without calling the payment service.
        if (!double.TryParse(Amount, out var amount) || amount <= 0)
        {
            _alertService.ShowMessage(Resources.msg_amount_is_zero, Resources.notice);
            return (false, null);
        }

        var response = await _paymentService.TransferMcashAsync(amount, password, SelectedAgent?.Id);
        if (response.IsSuccess)
        {
            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.MCash_Transfer));

            return (true, null);
        }
        // On failure, the error is shown to the user and its code is handed back to the caller.
        _apiErrorService.ShowMessage(response.Error);
        return (false, response.Error.ErrorCode);
    }

    private void UpdateDebit(string? amount) => Debit = double.TryParse(amount, out var value) ? value : null;

    /// <summary>
    /// Fills Amount from WithdrawableAmount, which the caller must set beforehand.
    /// </summary>
    private void InputFullAmount() => Amount = WithdrawableAmount.ToString();

    private async Task GetTargetAgentsAsync(long partnerId)
    {
        // Clearing first keeps repeated loads from duplicating agents.
        TargetAgents.Clear();

        var filter = new AgentFilter
        {
            PartnerId = partnerId,
            Page = 0,
            Size = PageSize
        };
        // Fetches pages 0, 1, 2 and so on of up to 100 agents each, so 250 agents take three
        // requests. The loop stops on a failed response, a missing item list, or HasNext that is
        // not true, including null. Agents already added are kept.
        while (true)
        {
            var response = await _partnerService.FindAgentsAsync(filter);
            if (!response.IsSuccess) break;
            if (response.Data?.Items is null) break;

            foreach (var x in response.Data.Items)
                TargetAgents.Add(new() { Id = x.Id, Name = x.Name });

            if (response.Data.HasNext != true) break;
            filter.Page++;
        }
    }

    private static readonly ILog _logger = LogManager.GetLogger(typeof(McashTransactionTransferViewModel));
}
