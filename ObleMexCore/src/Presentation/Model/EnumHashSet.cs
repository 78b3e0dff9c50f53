/*
 * Wraps enum values in items that carry a display text and collects them in a set for selection
 * lists. EnumItem gives a localized description for enum values and a configurable text for a null
 * value. EnumHashSet builds its items from MethodHelper.CreateEnumList, optionally with an extra
 * default-valued item added first, and finds or removes items by value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.Model
{
    public class EnumItem<T>
    {
        public T Value { get; set; }
        /// <summary>
        /// An enum value yields its localized description, a null value yields
        /// NullValueDescription, and a value of any other type yields null.
        /// </summary>
        public string Description
        {
            get
            {
                switch (Value)
                {
                    case Enum enumValue:
                        return enumValue.GetLocalizedDescription();
                    case null:
                        return NullValueDescription;
                    default:
                        return null;
                }
            }
        }
        public string NullValueDescription { get; set; } = Resources.not_selected;

        public EnumItem(T value) => Value = value;
    }

    /// <summary>
    /// EnumItem does not override equality, so the set compares items by reference; lookups by
    /// value go through GetByValue and Remove instead.
    /// </summary>
    public class EnumHashSet<T> : HashSet<EnumItem<T>>
    {
        public EnumItem<T> Default
        {
            get
            {
                // Returns null when no item holds default(T).
                return GetByValue(default(T));
            }
        }
        private EnumHashSet()
        {
        }
        private EnumHashSet(IEnumerable<T> collection)
            : base(collection.Select(x => new EnumItem<T>(x)))
        {
        }

        public static EnumHashSet<T> Create()
        {
            return new EnumHashSet<T>(MethodHelper.CreateEnumList<T>());
        }

        public static EnumHashSet<T> CreateWithDefault(string nullValueDescription = null)
        {
            // For a nullable T this item holds null and shows NullValueDescription, which stays
            // Resources.not_selected unless a text is passed.
            var nullValue = new EnumItem<T>(default(T));
            if (nullValueDescription != null) nullValue.NullValueDescription = nullValueDescription;
            var set = new EnumHashSet<T>
            {
                nullValue
            };

            MethodHelper.CreateEnumList<T>().ForEach(x => set.Add(new EnumItem<T>(x)));

            return set;
        }

        /// <summary>
        /// Removes every item whose value equals member.
        /// </summary>
        public void Remove(T member)
        {
            RemoveWhere(item => EqualityComparer<T>.Default.Equals(item.Value, member));
        }

        public EnumItem<T> GetByValue(T value)
        {
            return this.FirstOrDefault(x => EqualityComparer<T>.Default.Equals(x.Value, value));
        }
    }

}
