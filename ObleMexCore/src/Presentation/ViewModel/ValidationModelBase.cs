/*
 * Tracks validation errors per property name for a view model and exposes them through
 * INotifyDataErrorInfo. Subclasses implement Validate, typically by calling ValidateProperty for
 * each property, which records the first data-annotation failure through AddValidationError.
 * Adding errors raises no event by itself, so callers follow with RaiseErrorsChanged or
 * RaiseAllErrorsChanged, and ClearValidationErrors resets the state before a new pass.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;


namespace ObleMex.Core.Presentation.ViewModel
{
    public abstract class ValidationModelBase : ObservableObject, INotifyDataErrorInfo
    {
        // 클라이언트에서 검증 오류를 추적하기 위한 사전
        private readonly Dictionary<string, List<string>> _validationErrors = new Dictionary<string, List<string>>();

        // INotifyDataErrorInfo 인터페이스 구현 이벤트
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        // INotifyDataErrorInfo 인터페이스 구현 프로퍼티
        public bool HasErrors => this._validationErrors.Count > 0;

        // INotifyDataErrorInfo 인터페이스 구현 메서드
        public IEnumerable GetErrors(string propertyName)
        {
            // Returns null, not an empty sequence, for a null, empty or unrecorded property name.
            if (string.IsNullOrEmpty(propertyName) || !this._validationErrors.ContainsKey(propertyName))
                return null;

            return this._validationErrors[propertyName];
        }

        // 모델의 첫번째 검증 오류 메시지 반환
        public string GetFirstErrorMessage()
        {
            if (this._validationErrors.Count == 0)
                return null;

            // The Count check keeps First from throwing; every stored list holds at least one
            // message because AddValidationError adds right after creating it.
            return this._validationErrors.First().Value[0];
        }

        // 검증 메서드
        public abstract bool Validate();

        // 검증 오류를 추가하는 메서드
        public void AddValidationError(string propertyName, string error)
        {
            // Duplicate messages are appended as-is, and no ErrorsChanged event is raised here.
            if (!this._validationErrors.ContainsKey(propertyName))
                this._validationErrors[propertyName] = new List<string>();

            this._validationErrors[propertyName].Add(error);
        }

        // 오류 변경 이벤트 발생 메서드
        protected void RaiseErrorsChanged(string propertyName)
        {      
            this.ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        // 모든 속성의 오류 변경 이벤트 발생 메서드
        protected void RaiseAllErrorsChanged()
        {
            if (!this.HasErrors) return;
           
            foreach (string propertyName in this._validationErrors.Keys)
                this.RaiseErrorsChanged(propertyName);
        }

        // 모든 속성의 오류 메시지를 지우는 메서드
        protected void ClearValidationErrors()
        {
            // Keys are copied before Clear so each property that had errors still gets an
            // ErrorsChanged notification afterwards.
            var propertyNames = this._validationErrors.Keys.ToList();
            this._validationErrors.Clear();

            foreach (string propertyName in propertyNames)
                this.RaiseErrorsChanged(propertyName);
        }

        // 유효성 검사를 수행하는 메서드
        protected bool ValidateProperty<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
                throw new ArgumentNullException(nameof(propertyExpression));

            // The lambda must be a direct property access such as () => Name; otherwise these
            // casts yield null and the following lines throw.
            MemberExpression memberExpression = propertyExpression.Body as MemberExpression;
            PropertyInfo propertyInfo = memberExpression.Member as PropertyInfo;

            var results = new List<ValidationResult>(1);
            ValidationContext context = new ValidationContext(this) { MemberName = propertyInfo.Name };
            Object value = propertyInfo.GetValue(this);

            // Checks the data-annotation attributes on that property; only the first failure
            // message is recorded, and earlier errors for it are not removed.
            bool isValid = Validator.TryValidateProperty(value, context, results);

            // 검증 실패 시 오류 메시지 설정
            if (!isValid)
                this.AddValidationError(propertyInfo.Name, results.First().ErrorMessage);

            return isValid;
        }
    }
}
