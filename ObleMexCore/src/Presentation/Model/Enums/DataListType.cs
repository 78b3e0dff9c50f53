namespace ObleMex.Core.Presentation.Model.Enums
{
    /// <summary>
    /// Names a data grid whose column settings are saved; the member name is the settings file
    /// name. None = 0 names no grid.
    /// </summary>
    public enum DataListType
    {
        None,
        AccountingAgent,    // 회계 - 배달원
        AccountingPartner   // 회계 - 지점
    }
}
