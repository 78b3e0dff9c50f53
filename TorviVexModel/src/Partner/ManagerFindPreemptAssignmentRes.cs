/*
 * Response carrying one PreemptAssignmentDto; the save response inherits this shape.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class ManagerFindPreemptAssignmentRes : BaseResponse
	{
		[JsonProperty("preemptAssignment")]
		public PreemptAssignmentDto PreemptAssignment { get; set; }
	}
}
