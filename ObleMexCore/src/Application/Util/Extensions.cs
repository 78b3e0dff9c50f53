/*
 * Stateless extension helpers for strings, collections, enums, dates, time spans and a WPF
 * WebBrowser. The script helper hands the page one JSON string, and the enum helpers read members
 * and EnumMember attributes through reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

using Newtonsoft.Json;

namespace ObleMex.Core.Application.Util
{
    public static class Extensions
    {
        public static bool IsValidRegex(this string pattern)
        {
            if (string.IsNullOrEmpty(pattern))
            {
                return false;
            }

            try
            {
                // Matching against empty input forces the pattern to be parsed, and a bad pattern
                // throws ArgumentException.
                Regex.Match("", pattern);
            }
            catch (ArgumentException)
            {
                return false;
            }

            return true;
        }

        public static void ForEach<T>(this IEnumerable<T> enumeration, Action<T> action)
        {
            foreach (T item in enumeration)
            {
                action(item);
            }
        }

        public static void ForEach(this IList list, Action<object> action)
        {
            foreach (object item in list)
            {
                action(item);
            }
        }

        public static void ExecuteScript(this WebBrowser wb, string scriptName, object obj = null)
        {
            if (obj != null)
            {
                var jsonListString = JsonConvert.SerializeObject(obj, new JsonSerializerSettings()
                {
                    DefaultValueHandling = DefaultValueHandling.Include
                });
                // The script gets one JSON string it must parse itself; Include keeps members
                // holding default values such as 0, false or null.
                wb.InvokeScript(scriptName, new object[] { jsonListString });
            }
            else
            {
                wb.InvokeScript(scriptName);
            }
        }

        public static DateTime LastMillisecondsOfDay(this DateTime dt)
        {
            // Start of the next day minus one millisecond, so any time on a day gives 23:59:59.999
            // of that same day.
            return dt.Date.AddDays(1).AddMilliseconds(-1);
        }


        public static IEnumerable<TEnum> Cast<TEnum>() where TEnum : struct
        {
            if (!typeof(TEnum).IsEnum)
            {
                // The struct constraint still admits non-enum structs, so this runtime check
                // rejects them.
                throw new InvalidOperationException();
            }

            return ((TEnum[])Enum.GetValues(typeof(TEnum)))
                .Cast<TEnum>();
        }

        public static List<string> ConvertToStringList<T>(this IList list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }
            
            // OfType drops nulls and items not of type T, so the result can be shorter than the
            // list.
            return list.OfType<T>().Select(i => i.ToString()).ToList();
        }

        public static string ToEnumMember(this Enum @enum)
        {
            // A combined flags value or undefined number matches no member and yields null.
            var memInfo = @enum.GetType().GetTypeInfo()
                               .DeclaredMembers.SingleOrDefault(x => x.Name == @enum.ToString());
            return memInfo == null ? null : memInfo.GetCustomAttribute<EnumMemberAttribute>(false)?.Value;
        }

        public static string ToKoreanTimeFormat(this TimeSpan timeSpan)
        {
            // Days and milliseconds are ignored. Seconds are hidden only when a larger unit shows
            // and they are zero: 1h0m5s gives "1시간 0분 5초", 2h0m0s gives "2시간 0분", zero gives "0초".
            string hoursPart = timeSpan.Hours > 0 ? $"{timeSpan.Hours}시간" : string.Empty;
            string minutesPart = timeSpan.Hours > 0 || timeSpan.Minutes > 0 ? $"{timeSpan.Minutes}분" : string.Empty;
            string secondsPart = (timeSpan.Hours > 0 || timeSpan.Minutes > 0) && timeSpan.Seconds == 0
                ? string.Empty
                : $"{timeSpan.Seconds}초";

            return string.Join(" ",
                new[] { hoursPart, minutesPart, secondsPart }.Where(x => !string.IsNullOrEmpty(x)));
        }
    }
}
