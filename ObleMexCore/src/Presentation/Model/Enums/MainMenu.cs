namespace ObleMex.Core.Presentation.Model.Enums
{
    /// <summary>
    /// 메인 메뉴. Setting is not the 0 default, so selecting it after login changes the selection
    /// and opens the first page.
    /// </summary>
    public enum MainMenu
    {
        Monitoring,     // 모니터링
        Accounting,     // 회계
        ExtraCharge,    // 할증
        Management,     // 관리
        Setting         // 설정
    }
}
