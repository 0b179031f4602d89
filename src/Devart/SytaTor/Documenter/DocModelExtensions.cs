/*
 * Extension helpers over IDocModel that look up named properties or members, read their values
 * through casts, and walk the Owner chain upward. A missing name gives false from the Has and
 * IsMemberFilled checks but throws InvalidOperationException from the Get methods. A value of the
 * wrong type makes the casts throw.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.Documenter {
  public static class DocModelExtensions {

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool HasProperty(this IDocModel model, string name) {
      return model.GetProperty(name) != null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool HasMember(this IDocModel model, string name) {
      return model.GetMember(name) != null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsMemberFilled(this IDocModel model, string name) {
      var member = model.GetMember(name);
      if (member != null) {
        // True only when the member's value is an IDocModelCollection with at least one object.
        // Any other value type gives false.
        var collection = member.Value as IDocModelCollection;
        if (collection != null)
          return collection.ObjectsCount > 0;
      }
      return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T GetPropertyValue<T>(this IDocModel model, string name) {
      var prop = model.GetProperty(name);
      if(prop == null)
        throw new InvalidOperationException();
      // The cast is unchecked, so a value that is not a T throws InvalidCastException.
      return (T) prop.Value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T GetMemberValue<T>(this IDocModel model, string name) {
      var prop = model.GetMember(name);
      if(prop == null)
        throw new InvalidOperationException();
      return (T)prop.Value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<T> GetMembers<T>(this IDocModel model, string name) {
      var prop = model.GetMember(name);
      if(prop == null)
        throw new InvalidOperationException();
      return (IEnumerable<T>)prop.Value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IDocModel GetServer(this IDocModel model) {
      IDocModel current = model;
      IDocModel result = null;
      // Returns the node just below the one named "Servers". Example: C owned by B owned by
      // Servers gives result C, then B, then stops, so B is returned. If the model itself is
      // Servers or has no owner, the result is null.
      while(current.Owner != null && !current.Name.Equals("Servers")) {
        result = current;
        current = current.Owner;
      }
      return result;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IDocModel GetOwnerOfType(this IDocModel model, string objectType) {
      IDocModel current = model;
      // The model itself is tested first, so the nearest match, including the model, wins. At the
      // root, the check below returns null when no node matched.
      while(current.Owner != null && objectType != current.ObjectType) {
        current = current.Owner;
      }
      if(current.ObjectType != objectType)
        return null;
       return current;
     }
  }
}
