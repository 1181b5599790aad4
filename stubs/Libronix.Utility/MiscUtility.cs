// Stand-in for the utility library (stubs/Libronix.Utility): written from the project's callers; not the real library.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace Libronix.Utility
{
	public static class ExpressionUtility
	{
		/// <summary>
		/// The name of the property in an expression such as x => x.Name.
		/// </summary>
		public static string GetPropertyName<TSource, TProperty>(Expression<Func<TSource, TProperty>> expression)
		{
			var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
			return ((MemberExpression) body).Member.Name;
		}
	}

	public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Sets the field and raises PropertyChanged if the value differs; true if it did.
		/// </summary>
		protected bool SetPropertyField<T>(string propertyName, T newValue, ref T field)
		{
			if (EqualityComparer<T>.Default.Equals(field, newValue))
				return false;
			field = newValue;
			RaisePropertyChanged(propertyName);
			return true;
		}
	}

	public static class TypeUtility
	{
		public static Assembly GetAssembly(Type type)
		{
			return type.Assembly;
		}
	}

	public static class VersionUtility
	{
		public static string ToInvariantString(this Version version)
		{
			return version.ToString();
		}
	}

	public static class Verify
	{
		public static void IsNotNull<T>(T value)
			where T : class
		{
			if (value == null)
				throw new InvalidOperationException("A value of type " + typeof(T).Name + " was null.");
		}

		public static void IsTrue(bool condition)
		{
			if (!condition)
				throw new InvalidOperationException("A condition was false.");
		}
	}
}
