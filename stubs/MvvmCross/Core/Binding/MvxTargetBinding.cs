// Stand-in of MvvmCross (stubs/MvvmCross): the target side of bindings (properties, events bound to commands); not the real library.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Base;
using MvvmCross.Exceptions;

namespace MvvmCross.Binding.Bindings.Target
{
	public interface IMvxTargetBinding : IDisposable
	{
		Type TargetType { get; }

		MvxBindingMode DefaultMode { get; }

		void SetValue(object value);

		/// <summary>Raised when the target changes its value itself (two-way bindings).</summary>
		event EventHandler<MvxValueEventArgs<object>> ValueChanged;
	}

	/// <summary>Sets a property; an event named PropertyName + "Changed" (or Android's + "Change", as CheckedChange) on the
	/// target makes it two-way by default.</summary>
	public class MvxPropertyTargetBinding : IMvxTargetBinding
	{
		private static readonly MethodInfo s_onTargetEvent = typeof(MvxPropertyTargetBinding).GetMethod(nameof(OnTargetEvent), BindingFlags.Instance | BindingFlags.NonPublic);
		private readonly object m_target;
		private readonly PropertyInfo m_property;
		private readonly EventInfo m_changedEvent;
		private readonly Delegate m_handler;

		public MvxPropertyTargetBinding(object target, PropertyInfo property)
		{
			m_target = target;
			m_property = property;
			m_changedEvent = target.GetType().GetEvent(property.Name + "Changed") ?? target.GetType().GetEvent(property.Name + "Change");
			if (m_changedEvent != null)
			{
				m_handler = Delegate.CreateDelegate(m_changedEvent.EventHandlerType, this, s_onTargetEvent);
				m_changedEvent.AddEventHandler(target, m_handler);
			}
		}

		public event EventHandler<MvxValueEventArgs<object>> ValueChanged;

		public Type TargetType => m_property.PropertyType;

		public MvxBindingMode DefaultMode => m_changedEvent == null ? MvxBindingMode.OneWay : MvxBindingMode.TwoWay;

		public void SetValue(object value)
		{
			if (!Equals(m_property.GetValue(m_target), value))
				m_property.SetValue(m_target, value);
		}

		public void Dispose()
		{
			m_changedEvent?.RemoveEventHandler(m_target, m_handler);
		}

		private void OnTargetEvent(object sender, EventArgs e)
		{
			ValueChanged?.Invoke(this, new MvxValueEventArgs<object>(m_property.GetValue(m_target)));
		}
	}

	/// <summary>Runs the bound command when the target's event fires (if it can execute), and keeps a bool
	/// Enabled property of the target in step with CanExecute.</summary>
	public class MvxEventCommandTargetBinding : IMvxTargetBinding
	{
		private static readonly MethodInfo s_onTargetEvent = typeof(MvxEventCommandTargetBinding).GetMethod(nameof(OnTargetEvent), BindingFlags.Instance | BindingFlags.NonPublic);
		private readonly object m_target;
		private readonly EventInfo m_event;
		private readonly Delegate m_handler;
		private readonly PropertyInfo m_enabled;
		private ICommand m_command;

		public MvxEventCommandTargetBinding(object target, EventInfo targetEvent)
		{
			m_target = target;
			m_event = targetEvent;
			m_handler = Delegate.CreateDelegate(targetEvent.EventHandlerType, this, s_onTargetEvent);
			m_event.AddEventHandler(target, m_handler);
			m_enabled = target.GetType().GetProperty("Enabled", typeof(bool));
		}

		public event EventHandler<MvxValueEventArgs<object>> ValueChanged
		{
			add { }
			remove { }
		}

		public Type TargetType => typeof(ICommand);

		public MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

		public void SetValue(object value)
		{
			if (m_command != null)
				m_command.CanExecuteChanged -= OnCanExecuteChanged;
			m_command = value as ICommand;
			if (m_command != null)
				m_command.CanExecuteChanged += OnCanExecuteChanged;
			OnCanExecuteChanged(this, EventArgs.Empty);
		}

		public void Dispose()
		{
			SetValue(null);
			m_event.RemoveEventHandler(m_target, m_handler);
		}

		private void OnCanExecuteChanged(object sender, EventArgs e)
		{
			if (m_enabled != null && m_enabled.CanWrite)
				m_enabled.SetValue(m_target, m_command == null || m_command.CanExecute(null));
		}

		private void OnTargetEvent(object sender, EventArgs e)
		{
			if (m_command != null && m_command.CanExecute(null))
				m_command.Execute(null);
		}
	}

	/// <summary>Which target binding serves a name on a target: one registered for the target's type (or a base
	/// type), else its property of that name, else its event of that name (bound to a command).</summary>
	public static class MvxTargetBindingFactoryRegistry
	{
		private static readonly Dictionary<(Type, string), Func<object, IMvxTargetBinding>> s_factories = new Dictionary<(Type, string), Func<object, IMvxTargetBinding>>();
		private static readonly Dictionary<Type, string> s_defaultNames = new Dictionary<Type, string>();

		public static void RegisterFactory(Type targetType, string name, Func<object, IMvxTargetBinding> factory)
		{
			lock (s_factories)
				s_factories[(targetType, name)] = factory;
		}

		/// <summary>The name bound when a binding names no target property (e.g. "Text" for text views).</summary>
		public static void RegisterDefaultName(Type targetType, string name)
		{
			lock (s_factories)
				s_defaultNames[targetType] = name;
		}

		public static string DefaultTargetName(Type targetType)
		{
			lock (s_factories)
			{
				for (var type = targetType; type != null; type = type.BaseType)
				{
					if (s_defaultNames.TryGetValue(type, out var name))
						return name;
				}
			}
			throw new MvxException($"No default binding target for {targetType.Name}");
		}

		public static IMvxTargetBinding Create(object target, string name)
		{
			lock (s_factories)
			{
				for (var type = target.GetType(); type != null; type = type.BaseType)
				{
					if (s_factories.TryGetValue((type, name), out var factory))
						return factory(target);
				}
			}

			var property = MvxFullBinding.FindProperty(target.GetType(), name);
			if (property != null && property.CanWrite)
				return new MvxPropertyTargetBinding(target, property);
			var targetEvent = target.GetType().GetEvent(name);
			if (targetEvent != null)
				return new MvxEventCommandTargetBinding(target, targetEvent);
			throw new MvxException($"Cannot bind {name} on {target.GetType().Name}");
		}
	}
}
