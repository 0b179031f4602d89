/*
 * Defines a property that can be switched in or out of a document, plus two singleton marker
 * values whose ToString gives "N/S" and "N/A". A property starts included unless its value is the
 * NotSupportedValue singleton. The shorter constructors chain to the five-argument one, defaulting
 * to PresentationType.Property, visible and an empty display name.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Devart.SytaTor;

namespace Devart.SytaTor.Documenter
{
  [DebuggerDisplay("{Name}: {Value} ({PresentationType})")]
  public class IncludableProperty: Property, IIncludable
  {
    private bool isIncluded;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IncludableProperty(string name, object value, PresentationType presentationType, bool visible, string displayName)
      : base(name, value, presentationType, visible, displayName)
    {
      // value is typed object, so this is a reference comparison; the private constructor makes
      // Value the only instance, so it identifies the marker exactly.
      if (value == NotSupportedValue.Value)
        Included = false;
      else
        Included = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IncludableProperty(string name, object value, PresentationType presentationType, string displayName)
      : this(name, value, presentationType, true, displayName)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IncludableProperty(string name, object value, bool visible)
      : this(name, value, PresentationType.Property, visible, string.Empty)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IncludableProperty(string name, object value)
      : this(name, value, PresentationType.Property, true, string.Empty)
    {
    }

    /// <summary>
    /// Callers can change inclusion after construction, overriding the initial choice.
    /// </summary>
    public bool Included
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => isIncluded;

      [MethodImpl(MethodImplOptions.NoInlining)]
      set => isIncluded = value;
    }
  }

  public class NotSupportedValue
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    private NotSupportedValue ()
    {
    }

    /// <summary>
    /// Being the only instance, it can be tested with reference equality, as IncludableProperty
    /// does.
    /// </summary>
    public static readonly NotSupportedValue Value = new NotSupportedValue();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString() => "N/S";
  }

  public class NotAvailableValue
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    private NotAvailableValue()
    {
    }

    public static readonly NotAvailableValue Value = new NotAvailableValue();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString() => "N/A";
  }
}
