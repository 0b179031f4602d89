/*
 * Builds string keys from an object's hash code, and wraps DataBinding.Add with fixed pairs of
 * event and update names. For example, a model with hash code 42 gives "Model_42", and a property
 * named "Title" with hash code 7 gives "Property_Title7". Two objects get the same key only when
 * their hash codes, and for properties their names, are also the same.
 */
using Devart.SytaTor.Documenter;
using System.Runtime.CompilerServices;

namespace DocumenterHelpers
{
	internal static class DocumenterNames
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetModelKey(IDocModel model)
		{
			return "Model_" + model.GetHashCode();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetPropertyKey(IProperty prop)
		{
			return "Property_" + prop.Name + prop.GetHashCode();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetIncludableKey(IIncludable includable)
		{
			return "Property_Includable" + includable.GetHashCode();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void BindToggle(this DataBinding binding, object container, string propName, string disabledToggle)
		{
			// Each helper differs only in its pair: "toggleChanged"/"updateToggle",
			// "textChanged"/"updateText" or "imageChanged"/"updateImage".
			binding.Add(propName, "toggleChanged", "updateToggle", container, disabledToggle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void BindText(this DataBinding binding, object container, string propName, string disabledToggle)
		{
			binding.Add(propName, "textChanged", "updateText", container, disabledToggle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void BindImage(this DataBinding binding, object container, string propName, string disabledToggle)
		{
			binding.Add(propName, "imageChanged", "updateImage", container, disabledToggle);
		}
	}
}
