using System;
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Presentation.Model
{
    /// <summary>
    /// One usage tip shown on the screen whose title matches ViewTitle.
    /// </summary>
    public class TipInfo
    {
        /// <summary>
        /// 노출될 뷰의 타이틀
        /// </summary>
        public string ViewTitle { get; set; }

        /// <summary>
        /// 팁 작업명
        /// </summary>
        public string Function { get; set; }

        /// <summary>
        /// 작업 과정
        /// </summary>
        public string Process { get; set; }

        /// <summary>
        /// 작업 과정 중 보여줄 이미지
        /// </summary>
        public Uri ImageUri { get; set; }
    }
}
