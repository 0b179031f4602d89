/*
 * Converts possibly missing model values into objects for document properties. A present value is
 * returned as is, boxed where it is a value type. Null, or an empty nullable, becomes one of two
 * markers, NotSupportedValue.Value or NotAvailableValue.Value, chosen by the method name.
 * Returning object lets one property slot hold either the real value or the marker.
 */
using System;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;

namespace Devart.SytaTor.Documenter.SqlServer.ModelBuilder
{
  public static class NullableExtensions
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static object GetValueOrNotSupported(this Enum value)
    {
      // An Enum parameter is a boxed reference, so null here means no value was supplied at all.
      return value == null ? (object) NotSupportedValue.Value : (object) value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static object GetValueOrNotAvailable(this DateTime? value)
    {
      return value.HasValue ? (object) value : (object) NotAvailableValue.Value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static object GetValueOrNotSupported(this DateTime? value)
    {
      return value.HasValue ? (object) value : (object) NotSupportedValue.Value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static object GetValueOrNotAvailable(this string value)
    {
      return value == null ? (object) NotAvailableValue.Value : (object) value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static object GetNameOrNotAvailable(this IDbObjectReference value)
    {
      // Only the referenced object's Name is kept, not the reference itself.
      return value == null ? (object) NotAvailableValue.Value : (object) value.Name;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static object GetValueOrNotSupported(this string value)
    {
      return value == null ? (object) NotSupportedValue.Value : (object) value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static object GetValueOrNotSupported(this bool? value)
    {
      return value.HasValue ? (object) value : (object) NotSupportedValue.Value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static object GetValueOrNotSupported(this int? value)
    {
      return value.HasValue ? (object) value : (object) NotSupportedValue.Value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static object GetValueOrNotAvailable(this UnitByte? value)
    {
      // A present size is turned into text by FormatUnitByte, so the result is a string rather
      // than the UnitByte.
      return value.HasValue ? (object) Formatting.ModelHelpers.FormatUnitByte(value.Value) : (object) NotAvailableValue.Value;
    }
  }
}
