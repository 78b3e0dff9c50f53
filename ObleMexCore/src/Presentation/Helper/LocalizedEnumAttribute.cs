using System;
using System.ComponentModel;
using System.Reflection;

namespace ObleMex.Core.Presentation.Helper
{
    public class LocalizedEnumAttribute : DescriptionAttribute
    {
        private PropertyInfo _nameProperty;
        private Type         _resourceType;

        /// <summary>
        ///     생성자
        /// </summary>
        /// <param name="displayNameKey">Enum 항목에 표시될 문자, 표시 할 상수 이름을 넘긴다.</param>
        public LocalizedEnumAttribute(string displayNameKey)
            : base(displayNameKey)
        {
        }

        /// <summary>
        /// 특정 resource 타입을 지정할 때 사용한다
        /// </summary>
        public Type NameResourceType
        {
            get { return _resourceType; }
            set
            {
                _resourceType = value;
                // The resource property is looked up by the Description key when the type is set,
                // so it must be a public static property on that type. A null type throws here.
                _nameProperty = _resourceType.GetProperty(Description, BindingFlags.Static | BindingFlags.Public);
            }
        }

        /// <summary>
        ///     포맷 문자열을 반환한다.
        /// </summary>
        public string FormatParam { get; set; }

        /// <summary>
        ///     표시할 문자열을 반환한다.
        /// </summary>
        public override string Description
        {
            get
            {
                // When no resource type was set, the raw key passed to the constructor is
                // returned.
                if (null == _nameProperty)
                    return base.Description;

                if (string.IsNullOrEmpty(FormatParam))
                    return (string)_nameProperty.GetValue(_nameProperty.DeclaringType, null);

                // FormatParam fills placeholder {0} in the resource text; for example "Max {0}
                // days" with "92" gives "Max 92 days".
                return string.Format((string)_nameProperty.GetValue(_nameProperty.DeclaringType, null), FormatParam);
            }
        }
    }
}
