/*
 * A WPF ValidationRule that fails a value when it is null or its ToString text has no match for
 * Pattern, returning ErrorMessage in that case, and succeeds otherwise. Subclasses set Pattern in
 * their constructors.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using ObleMex.Core.Application.Util;

namespace ObleMex.Helper.ValidationRules
{
    public class RegexValidationRule : ValidationRule
    {
        #region public member variables
        /// <summary>
        /// Error message returned by <see cref="Validate"/>
        /// </summary>
        public string ErrorMessage { get; set; } = "올바른형식이 아닙니다.";


        private string _pattern;

        /// <summary>
        /// Regular expression pattern
        /// </summary>
        public string Pattern
        {
            get => _pattern;
            set
            {
                _pattern = value;
                // For a null pattern, value?.IsValidRegex() is null, its negation is null, and ??
                // true turns that into true. So both a null and an invalid pattern throw
                // InvalidOperationException; only a valid pattern is compiled.
                _regex = !value?.IsValidRegex() ?? true ? throw new InvalidOperationException($"{_pattern} is invalid regex pattern") : (new Regex(_pattern));
            }
        }
        #endregion public member variables


        #region private member variables
        /// <summary>
        /// Until Pattern is set, .* matches every string, so only null fails.
        /// </summary>
        private Regex _regex = new Regex(@".*");
        #endregion private member variables


        #region Constructors
        public RegexValidationRule() { }
        protected RegexValidationRule(ValidationStep validationStep, bool validatesOnTargetUpdated) : base(validationStep, validatesOnTargetUpdated) { }

        #endregion Constructors

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null || !_regex.IsMatch(value.ToString()))
            {
                return new ValidationResult(false, ErrorMessage);
            }

            return new ValidationResult(true, null);
        }
    }
}
