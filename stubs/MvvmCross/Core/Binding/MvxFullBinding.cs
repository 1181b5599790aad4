// Stand-in of MvvmCross (stubs/MvvmCross): a binding between a source property path and a target property or event; not the real library.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using MvvmCross.Base;
using MvvmCross.Converters;
using MvvmCross.Exceptions;
using MvvmCross.WeakSubscription;

namespace MvvmCross.Binding.Bindings
{
	public enum MvxBindingMode
	{
		Default,
		TwoWay,
		OneWay,
		OneTime,
		OneWayToSource,
	}

	public class MvxBindingDescription
	{
		public string TargetName { get; set; }

		/// <summary>Dotted property path on the data context; empty or "." is the data context itself.</summary>
		public string SourcePath { get; set; }

		public IMvxValueConverter Converter { get; set; }

		public object ConverterParameter { get; set; }

		public MvxBindingMode Mode { get; set; }
	}

	/// <summary>Parses binding text: "Target Path[, Converter=Name][, ConverterParameter=Value][, Mode=TwoWay]"
	/// or "Target Converter(Path)", several separated by ';'.</summary>
	public static class MvxBindingDescriptionParser
	{
		private static readonly Regex s_converterCall = new Regex(@"^(\w+)\((.*)\)$");

		public static IEnumerable<MvxBindingDescription> Parse(string text)
		{
			foreach (var part in (text ?? "").Split(';').Select(x => x.Trim()).Where(x => x.Length != 0))
			{
				var space = part.IndexOfAny(new[] { ' ', '\t' });
				var description = new MvxBindingDescription { TargetName = space < 0 ? part : part.Substring(0, space), SourcePath = "" };
				var items = space < 0 ? new string[0] : part.Substring(space + 1).Split(',').Select(x => x.Trim()).ToArray();
				foreach (var item in items)
				{
					var equals = item.IndexOf('=');
					if (equals < 0)
					{
						var call = s_converterCall.Match(item);
						description.SourcePath = call.Success ? call.Groups[2].Value.Trim() : item;
						if (call.Success)
							description.Converter = FindConverter(call.Groups[1].Value);
						continue;
					}

					var key = item.Substring(0, equals).Trim();
					var value = item.Substring(equals + 1).Trim().Trim('\'', '"');
					// Keys other than Converter, ConverterParameter and Mode, such as
					// FallbackValue, are silently dropped in this stub, while MvvmCross's Swiss
					// syntax uses FallbackValue when the source gives no value.
					if (key == "Converter")
						description.Converter = FindConverter(value);
					else if (key == "ConverterParameter")
						description.ConverterParameter = value;
					else if (key == "Mode")
						description.Mode = (MvxBindingMode)Enum.Parse(typeof(MvxBindingMode), value);
				}
				yield return description;
			}
		}

		private static IMvxValueConverter FindConverter(string name)
		{
			return Mvx.IoCProvider.Resolve<IMvxValueConverterLookup>().Find(name) ?? throw new MvxException($"Could not find value converter {name}");
		}
	}

	/// <summary>Keeps the target in step with the source path (and, two-way, the source with the target).
	/// Every object along the path that notifies is watched weakly; targets are set on the main thread.</summary>
	public class MvxFullBinding : IDisposable
	{
		private readonly MvxBindingDescription m_description;
		private readonly Target.IMvxTargetBinding m_targetBinding;
		private readonly MvxBindingMode m_mode;
		private readonly List<IDisposable> m_sourceSubscriptions = new List<IDisposable>();
		private object m_dataContext;
		private bool m_updatingTarget;

		public MvxFullBinding(object target, MvxBindingDescription description, object dataContext)
		{
			m_description = description;
			m_targetBinding = Target.MvxTargetBindingFactoryRegistry.Create(target, description.TargetName);
			m_mode = description.Mode == MvxBindingMode.Default ? m_targetBinding.DefaultMode : description.Mode;
			if (m_mode == MvxBindingMode.TwoWay || m_mode == MvxBindingMode.OneWayToSource)
				m_targetBinding.ValueChanged += OnTargetValueChanged;
			DataContext = dataContext;
		}

		public object DataContext
		{
			get => m_dataContext;
			set
			{
				m_dataContext = value;
				SubscribeToSource();
				if (m_mode != MvxBindingMode.OneWayToSource)
					UpdateTarget();
			}
		}

		public void Dispose()
		{
			ClearSourceSubscriptions();
			m_targetBinding.ValueChanged -= OnTargetValueChanged;
			m_targetBinding.Dispose();
		}

		/// <summary>
		/// Only dotted property names are understood here. An indexed step such as Items[0], which
		/// MvvmCross's source path parser accepts, is looked up in this stub as a property with
		/// that literal name, so it yields null.
		/// </summary>
		private string[] PathParts => (m_description.SourcePath ?? "").Split('.', StringSplitOptions.RemoveEmptyEntries);

		private void SubscribeToSource()
		{
			ClearSourceSubscriptions();
			if (m_mode == MvxBindingMode.OneTime || m_mode == MvxBindingMode.OneWayToSource)
				return;

			var current = m_dataContext;
			foreach (var part in PathParts)
			{
				if (current == null)
					break;
				if (current is INotifyPropertyChanged notifying)
					m_sourceSubscriptions.Add(notifying.WeakSubscribe(part, OnSourcePropertyChanged));
				current = GetValue(current, part);
			}
		}

		private void ClearSourceSubscriptions()
		{
			foreach (var subscription in m_sourceSubscriptions)
				subscription.Dispose();
			m_sourceSubscriptions.Clear();
		}

		private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			SubscribeToSource();
			UpdateTarget();
		}

		private void UpdateTarget()
		{
			object value = m_dataContext;
			foreach (var part in PathParts)
				value = value == null ? null : GetValue(value, part);
			if (m_description.Converter != null)
				value = m_description.Converter.Convert(value, m_targetBinding.TargetType, m_description.ConverterParameter, CultureInfo.CurrentUICulture);
			if (value == MvxBindingConstant.UnsetValue)
				return;

			Mvx.IoCProvider.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() =>
			{
				m_updatingTarget = true;
				try
				{
					m_targetBinding.SetValue(CoerceTo(value, m_targetBinding.TargetType));
				}
				finally
				{
					m_updatingTarget = false;
				}
			});
		}

		private void OnTargetValueChanged(object sender, MvxValueEventArgs<object> e)
		{
			if (m_updatingTarget)
				return;

			var parts = PathParts;
			if (parts.Length == 0)
				return;
			var owner = m_dataContext;
			foreach (var part in parts.Take(parts.Length - 1))
				owner = owner == null ? null : GetValue(owner, part);
			var property = owner == null ? null : FindProperty(owner.GetType(), parts[parts.Length - 1]);
			if (property == null || !property.CanWrite)
				return;

			var value = e.Value;
			if (m_description.Converter != null)
				value = m_description.Converter.ConvertBack(value, property.PropertyType, m_description.ConverterParameter, CultureInfo.CurrentUICulture);
			if (value != MvxBindingConstant.UnsetValue)
				property.SetValue(owner, CoerceTo(value, property.PropertyType));
		}

		private static object GetValue(object source, string propertyName)
		{
			return FindProperty(source.GetType(), propertyName)?.GetValue(source);
		}

		/// <summary>The most derived public property of that name (a 'new' property hides its base one).</summary>
		internal static PropertyInfo FindProperty(Type type, string name)
		{
			return type.GetProperties().Where(x => x.Name == name && x.GetIndexParameters().Length == 0).OrderByDescending(x => Depth(x.DeclaringType)).FirstOrDefault();
		}

		private static int Depth(Type type)
		{
			var depth = 0;
			for (; type != null; type = type.BaseType)
				depth++;
			return depth;
		}

		internal static object CoerceTo(object value, Type type)
		{
			if (value == null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value))
				return value;
			if (type == typeof(string))
				return Convert.ToString(value, CultureInfo.CurrentCulture);
			var underlying = Nullable.GetUnderlyingType(type) ?? type;
			if (underlying.IsEnum && value is string text)
				return Enum.Parse(underlying, text, true);
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(underlying))
				return Convert.ChangeType(value, underlying, CultureInfo.CurrentCulture);
			return value;
		}
	}
}
