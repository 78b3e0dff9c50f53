/*
 * Holds one AutoMapper instance built from every Profile in this assembly and exposes it through
 * static helpers. It also converts text to enums by member name, by EnumMember value or by
 * Description text, and turns an enum value back into its EnumMember text.
 */
namespace ObleMex.Core.Application.Mapping
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Reflection;
	using ObleMex.Core.Domain.Model;
	using ObleMex.Core.Infrastructure.Model;
	using AutoMapper;
	using System.Runtime.Serialization;

	public static class Mapper
	{
		/// <summary>
		/// Created once during static initialization, so profiles that call Mapper.Map inside their
		/// expressions reach this instance at map time.
		/// </summary>
		private static readonly IMapper _instance = CreateMapper();

		public static T Map<T>(object source) => _instance.Map<T>(source);

		/// <summary>
		/// Only skAddress itself is null-checked; a null inner search result would throw.
		/// </summary>
		public static List<Address> ToAddressList(SKAddress skAddress)
		{
			var addressList = new List<Address>();
			if (skAddress != null)
			{
				var pois = skAddress.SearchPoiInfo.Pois.Poi;
				foreach (var poi in pois)
				{
					addressList.Add(Map<Address>(poi));
				}
			}
			return addressList;
		}

		public static T? StringToEnum<T>(string value)
			where T: struct
		{
			return StringToEnum<T>(value, null);
		}

		/// <summary>
		/// TryParse is case-sensitive and also accepts numeric text, so "3" parses even when no
		/// member has that value; anything else returns defaultValue.
		/// </summary>
		public static T? StringToEnum<T>(string value, T? defaultValue)
			where T: struct
		{
			T orderStatus;
			if (Enum.TryParse(value, out orderStatus))
				return orderStatus;
			return defaultValue;
		}

		/// <summary>
		/// Members without EnumMember give a null Value, so a null value returns the first such
		/// member; no match returns null.
		/// </summary>
		public static T? StringToEnumByEnumMember<T>(string value)
			where T: struct
		{
			var type = typeof(T);
			foreach (var name in Enum.GetNames(type))
			{
				var attributes = (EnumMemberAttribute[]) type.GetField(name)
					.GetCustomAttributes(typeof(EnumMemberAttribute), true);
				var member = attributes.SingleOrDefault();
				if (member?.Value == value)
				{
					return (T) Enum.Parse(type, name);
				}
			}
			return null;
		}
		
		public static T? DescriptionToEnum<T>(string description)
			where T: struct
		{
			foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				var attribute = field.GetCustomAttribute<DescriptionAttribute>();
				if (attribute != null && attribute.Description == description)
				{
					return (T) field.GetValue(null);
				}
			}
			return null;
		}

		/// <summary>
		/// With no EnumMember attribute, or when ToString names no field, the plain ToString text
		/// is returned.
		/// </summary>
		public static string GetEnumMemberValue(Enum enumValue)
		{
			var fieldInfo = enumValue.GetType().GetField(enumValue.ToString());
			var enumMemberAttribute = fieldInfo?.GetCustomAttribute<EnumMemberAttribute>();
			return enumMemberAttribute?.Value ?? enumValue.ToString();
		}

		private static IMapper CreateMapper()
		{
			var config = new MapperConfiguration(cfg =>
			{
				cfg.AllowNullDestinationValues = true;
				cfg.AllowNullCollections = true;

				cfg.AddMaps(typeof(Mapper));
			});
			return config.CreateMapper();
		}
	}
}
