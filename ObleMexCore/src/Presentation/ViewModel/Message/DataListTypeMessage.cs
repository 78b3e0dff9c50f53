/*
 * Carries one DataListType value, fixed at construction, for receivers to decide which list
 * applies.
 */
using ObleMex.Core.Presentation.Model.Enums;

namespace ObleMex.Core.Presentation.ViewModel.Message
{
    public class DataListTypeMessage
    {
        public DataListType ListType { get; }

        public DataListTypeMessage(DataListType listType)
        {
            ListType = listType;
        }
    }
}
