using System;
using System.ComponentModel;
using System.Linq;

namespace ObleMex.Core.Presentation.Helper
{
    public static class EnumExtension
    {
        /// <summary>
        /// 표시명에 사용할 문자열을 취득한다
        /// 
        /// LocalizedEnumAttribute가 정의 되어 있으면
        /// LocalizedEnumAttribute로 부터 취득한다
        /// 
        /// LocalizedEnumAttribute가 정의되어 있지 않으면
        /// DescriptionAttribute를 사용하여 취득한다
        /// 
        /// 둘다 정의되어 있지 않으면 그 값을 반환
        /// 
        /// </summary>
        /// <param name="enum"></param>
        /// <returns></returns>
        public static string GetLocalizedDescription(this Enum @enum)
        {
            if (null == @enum)
                return null;

            string       enumString = @enum.ToString();
            // GetField returns null when the value matches no single named member, for example a
            // combined flags value, so field would be null here.
            var          field      = @enum.GetType().GetField(enumString);
            if (null == field)
                return enumString;
            // Reading DescriptionAttribute also finds LocalizedEnumAttribute, because it derives
            // from it, so the localized text comes back through the same lookup.
            var          attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes.Any())
                return attributes[0].Description;

            return enumString;
        }
    }
}
