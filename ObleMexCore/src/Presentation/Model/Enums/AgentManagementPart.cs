namespace ObleMex.Core.Presentation.Model.Enums
{
    /// <summary>
    /// 배달원 관리뷰 섹션 구분
    /// </summary>
    public enum AgentManagementPart
    {
        Basic,
        UnsharedStores
    }
}
