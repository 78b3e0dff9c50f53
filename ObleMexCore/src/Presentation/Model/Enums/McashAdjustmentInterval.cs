namespace ObleMex.Core.Presentation.Model.Enums
{
    /// <summary>
    /// Mcash 조정 반복 주기
    /// </summary>
    public enum McashAdjustmentInterval
    {
        Weekly,     // 매주
        Monthly     // 매월
    }
}
