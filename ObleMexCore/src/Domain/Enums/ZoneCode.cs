namespace ObleMex.Core.Domain.Enums
{
    // 서울, 인천/경기, 부산/경남, 대구/경북, 대전/충청, 광주/전라, 울산, 강원, 제주
    public enum ZoneCode
    {
        /// <summary>
        /// Order matches the region list above; names are the wire text.
        /// </summary>
        SEOUL,
        INCHEON_GYUNGGI,
        PUSAN_GYUNGNAM,
        DAEGU_GYUNGBUK,
        DAEJUN_CHUNGCHUNG,
        GWANGJU_JUNRA,
        ULSAN,
        GANGWON,
        JEJU
    }
}
