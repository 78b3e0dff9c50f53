/*
 * Overload request plus the list of its photo URLs.
 */
using System.Collections.Generic;

namespace ObleMex.Core.Domain.Model
{
    public class OverloadRequestDetail : OverloadRequest
    {
        public List<string> OverloadPhotoUrlList { get; set; }
    }
}
