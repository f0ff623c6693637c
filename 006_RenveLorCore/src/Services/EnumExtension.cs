/*
 * Lists an enum's distinct values and converts enum values or strings to another enum by member
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// 列挙型の値一覧と、名前による列挙型の変換
    /// </summary>
    public static class EnumExtension
    {
        public static IEnumerable<T> GetValues<T>()
        {
            // Distinct drops aliases that share a value, so ImageType yields five values, not
            // thirteen.
            return Enum.GetValues(typeof(T)).Cast<T>().Distinct();
        }

        public static TEnum ToEnum<TEnum>(this Enum value) where TEnum : struct
        {
            // Enum.Parse throws when TEnum has no member with that name.
            return (TEnum)Enum.Parse(typeof(TEnum), value.ToString());
        }

        public static TEnum ToEnum<TEnum>(this Enum value, TEnum defaultValue) where TEnum : struct
        {
            return value.ToString().ToEnum(defaultValue);
        }

        public static TEnum ToEnum<TEnum>(this string value, TEnum defaultValue) where TEnum : struct
        {
            TEnum result;
            // The match ignores case, and a null or unmatched name returns defaultValue.
            return Enum.TryParse(value, true, out result) ? result : defaultValue;
        }
    }
}
