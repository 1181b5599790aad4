/*
 * Wraps a .NET reference object in a Java.Lang.Object so it can travel through Java APIs. Equality
 * and hashing follow the wrapped object.
 */
using System;
using Libronix.Utility.IfNotNull;
using Java.Lang;

namespace Lorvinix.Mobile.Android
{
  public class DotNetJavaObject<T> : Java.Lang.Object
    where T : class
  {
    public DotNetJavaObject(T dotNetObject)
    {
      DotNetObject = dotNetObject;
    }

    public T DotNetObject { get; private set; }

    public override bool Equals(object obj)
    {
      // The exact runtime types must match, so instances of different subclasses never compare
      // equal.
      if ((obj == null) || (GetType() != obj.GetType()))
      {
        return false;
      }
      // The static object.Equals is used, so two wrappers around null are equal.
      return Equals(DotNetObject, ((DotNetJavaObject<T>)obj).DotNetObject);
    }

    public override int GetHashCode()
    {
      return DotNetObject.IfNotNull(x => x.GetHashCode());
    }
  }
}
