namespace ObleMex.Core.Presentation.Interface
{
    /// <summary>
    /// 출금 가능한 Mcash가 필요한 거래 수단
    /// </summary>
    public interface IMcashWithdrawable
    {
        double WithdrawableAmount { get; set; }
    }
}
