/*
 * Adds no members, so a save reply deserializes exactly like a find reply.
 */
using Newtonsoft.Json;

namespace TorviVex.Model.Partner
{
	public class ManagerSavePreemptAssignmentRes: ManagerFindPreemptAssignmentRes
	{
		
	}
}
