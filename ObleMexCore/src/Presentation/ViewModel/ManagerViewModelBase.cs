/*
 * Base for manager screens. It gives each derived view model lifecycle commands that call
 * overridable hooks. It also provides per-type persistence of user settings through
 * IUserSettingsService, and messenger helpers for closing the calling popup and toggling the main
 * loading indicator. Derived classes override OnLoaded, OnClosing and OnClosed, and call the
 * protected helpers from their own logic.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;
using System;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Controls;

namespace ObleMex.Core.Presentation.ViewModel
{
    public class ManagerViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Set through SetCallViewModelType. Its Name is the messenger token for SendCloseMessage,
        /// so it must be assigned before that method runs.
        /// </summary>
        public Type CallViewModelType { get; private set; }

        #region Properties

        /// <summary>
        /// Derived screens can override this to change the page size.
        /// </summary>
        protected virtual int DefaultPageSize => 50;

        #endregion

        #region Commands

        /// <summary>
        /// Each command is created on first access and cached in its backing field, so bindings
        /// always get the same instance.
        /// </summary>
        public ICommand LoadedCommand => _loadedCommand ?? (_loadedCommand = new RelayCommand(OnLoaded));
        public ICommand ClosingCommand => _closingCommand ?? (_closingCommand = new RelayCommand<CancelEventArgs>(OnClosing));
        public ICommand ClosedCommand => _closedCommand ?? (_closedCommand = new RelayCommand(OnClosed));

        private ICommand _loadedCommand;
        private ICommand _closingCommand;
        private ICommand _closedCommand;

        #endregion

        #region Constructor and Destructor

        public ManagerViewModelBase() : base()
        {

        }

        #endregion

        #region Public Method

        public void SetCallViewModelType(Type callViewModelType)
        {
            this.CallViewModelType = callViewModelType;
        }

        protected void SendCloseMessage()
        {
            // Only recipients registered with the caller type's name as token receive the
            // ClosePopup message.
            WeakReferenceMessenger.Default.Send(ViewModelMessage.ClosePopup, CallViewModelType.Name);
        }

        protected void SaveData(IUserSettingsService userSettingsService, object obj)
        {
            // The file name comes from the runtime type, so every instance of the same derived
            // class shares one settings file.
            string filename = GetFileName();
            userSettingsService.Save(filename, obj);
        }

        protected T LoadData<T>(IUserSettingsService userSettingsService)
        {
            string filename = GetFileName();
            return userSettingsService.Read<T>(filename);
        }

        protected void DeleteData(IUserSettingsService userSettingsService)
        {
            string filename = GetFileName();
            userSettingsService.Delete(filename);
        }

        protected void Loading(bool isLoading)
        {
            // Goes only to recipients registered under the "MainViewModel" token.
            WeakReferenceMessenger.Default.Send(new LoadingMessage(isLoading), "MainViewModel");
        }

        #endregion

        #region Private Method

        private string GetFileName()
        {
            // For example, an AgentAdditionViewModel instance yields
            // "AgentAdditionViewModel.data".
            return $"{GetType().Name}.data";
        }

        #endregion

        #region Virtual Method

        protected virtual void OnLoaded()
        {
            
        }

        protected virtual void OnClosing(CancelEventArgs args)
        {

        }

        protected virtual void OnClosed()
        {

        }

        public virtual void SetParameters(params object[] parameters)
        {

        }

        public virtual void OnUndoAction(UndoAction action)
        {

        }

        public virtual void OnRefresh()
        {

        }

        #endregion
    }
}
