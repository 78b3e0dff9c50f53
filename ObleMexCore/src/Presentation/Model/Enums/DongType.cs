namespace ObleMex.Core.Presentation.Model.Enums
{
    /// <summary>
    /// 영업 지역의 동 구분
    /// </summary>
    public enum DongType
    {
        Legal,  // 법정동
        Admin   // 행정동
    }
}
