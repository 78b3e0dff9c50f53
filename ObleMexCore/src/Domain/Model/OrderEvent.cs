using System;
using System.Collections.Generic;

namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// One line of an order's change history; Before and After hold the changed fields as text.
    /// </summary>
    public class OrderEvent
    {
        public DateTime? CreatedAt { get; set; }
        public string UserGroup { get; set; }   // 처리자 그룹
        public string UserName { get; set; }   // 처리자
        public string EventName { get; set; }
        public List<string> Before { get; set; }   // 변경 전
        public List<string> After { get; set; }   // 변경 후
    }
}
