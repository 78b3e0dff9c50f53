namespace ObleMex.Core.Domain.Model.Store
{
    public class StoreHours
    {
        public string StartTime { get; set; }   // 시작 시각 (HH:mm)
        public string EndTime { get; set; }   // 종료 시각 (HH:mm)
    }
}
