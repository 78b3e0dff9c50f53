/*
 * Observable row for one order in a bulk assignment, holding its assignment status, result message
 * and whether confirmation is needed. Each setter uses SetProperty, which raises PropertyChanged
 * only when the new value differs, so bound views update row by row.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Model.Enums;

namespace ObleMex.Core.Presentation.Model
{
    public class MultiOrdresAssignmentItem : ObservableObject
    {
        private Order _order;

        public Order Order
        {
            get => _order;
            set => SetProperty(ref _order, value);
        }

        private AssigningOrderStatus _status;

        public AssigningOrderStatus Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }

        private string _resultMessage;

        public string ResultMessage
        {
            get => _resultMessage;
            set => SetProperty(ref _resultMessage, value);
        }

        private bool _isConfirmationRequired;

        public bool IsConfirmationRequired
        {
            get => _isConfirmationRequired;
            set => SetProperty(ref _isConfirmationRequired, value);
        }
    }
}
