/*
 * Adapts typed getter and setter delegates to Json.NET's IValueProvider. Target and value are cast
 * on every call, so a wrong runtime type throws InvalidCastException. A null value for a
 * value-type TValue also throws.
 */
using System;
using Newtonsoft.Json.Serialization;

namespace Lorvinix.Mobile.Json
{
	public class CustomValueProvider<TTarget, TValue> : IValueProvider
	{
		private readonly Func<TTarget, TValue> m_getter;
		private readonly Action<TTarget, TValue> m_setter;

		public CustomValueProvider(Func<TTarget, TValue> getter, Action<TTarget, TValue> setter)
		{
			m_getter = getter;
			m_setter = setter;
		}

		public void SetValue(object target, object value)
		{
			m_setter((TTarget)target, (TValue)value);
		}

		public object GetValue(object target)
		{
			return m_getter((TTarget)target);
		}
	}
}
