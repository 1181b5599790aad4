// Stand-in of MvvmCross (stubs/MvvmCross): binding contexts, their owners and the fluent binding API; not the real library.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Converters;
using MvvmCross.Exceptions;
using MvvmCross.ViewModels;

namespace MvvmCross.Binding.BindingContext
{
	public interface IMvxBindingContext
	{
		object DataContext { get; set; }

		event EventHandler DataContextChanged;

		void RegisterBinding(object target, MvxFullBinding binding);

		void ClearAllBindings();
	}

	public interface IMvxBindingContextOwner
	{
		IMvxBindingContext BindingContext { get; set; }
	}

	/// <summary>Holds a view's bindings and gives each the data context (the view model) whenever it changes.</summary>
	public class MvxBindingContext : IMvxBindingContext
	{
		private readonly List<MvxFullBinding> m_bindings = new List<MvxFullBinding>();
		private object m_dataContext;

		public event EventHandler DataContextChanged;

		public object DataContext
		{
			get => m_dataContext;
			set
			{
				if (ReferenceEquals(m_dataContext, value))
					return;
				m_dataContext = value;
				foreach (var binding in m_bindings.ToArray())
					binding.DataContext = value;
				DataContextChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The target argument is ignored here and every binding goes into one flat list, whereas
		/// MvvmCross keeps bindings keyed by their target, so that ClearBindings can remove those
		/// of a single view.
		/// </summary>
		public void RegisterBinding(object target, MvxFullBinding binding)
		{
			m_bindings.Add(binding);
		}

		public void ClearAllBindings()
		{
			foreach (var binding in m_bindings)
				binding.Dispose();
			m_bindings.Clear();
		}
	}

	public static class MvxBindingContextOwnerExtensions
	{
		public static MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>(this TTarget target)
			where TTarget : class, IMvxBindingContextOwner
		{
			return new MvxFluentBindingDescriptionSet<TTarget, TSource>(target);
		}

		/// <summary>Binds the target from a binding text such as "Text Name; Click SaveCommand".</summary>
		public static void AddBindings(this IMvxBindingContextOwner owner, object target, string bindingText)
		{
			// Only the small subset of the Swiss binding syntax that MvxBindingDescriptionParser
			// reads is understood here; MvvmCross also accepts Tibet expressions with nested
			// converter calls, literals and operators.
			foreach (var description in MvxBindingDescriptionParser.Parse(bindingText))
				owner.BindingContext.RegisterBinding(target, new MvxFullBinding(target, description, owner.BindingContext.DataContext));
		}
	}

	public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource>
		where TOwningTarget : class, IMvxBindingContextOwner
	{
		private readonly TOwningTarget m_owner;
		private readonly List<IApplicable> m_descriptions = new List<IApplicable>();

		public MvxFluentBindingDescriptionSet(TOwningTarget bindingContextOwner)
		{
			m_owner = bindingContextOwner;
		}

		public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget)
			where TChildTarget : class
		{
			var description = new MvxFluentBindingDescription<TChildTarget, TSource>(m_owner, childTarget);
			m_descriptions.Add(description);
			return description;
		}

		public void Apply()
		{
			foreach (var description in m_descriptions)
				description.Apply();
			m_descriptions.Clear();
		}
	}

	public interface IApplicable
	{
		void Apply();
	}

	/// <summary>One binding: For(target property or event; the target type's default when omitted), To(source path),
	/// an optional converter and mode. Apply binds it (once).</summary>
	public class MvxFluentBindingDescription<TTarget, TSource> : IApplicable
		where TTarget : class
	{
		private readonly IMvxBindingContextOwner m_owner;
		private readonly TTarget m_target;
		private readonly MvxBindingDescription m_description = new MvxBindingDescription();
		private bool m_applied;

		public MvxFluentBindingDescription(IMvxBindingContextOwner owner, TTarget target)
		{
			m_owner = owner;
			m_target = target ?? throw new ArgumentNullException(nameof(target));
		}

		public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetPropertyPath)
		{
			return For(MvxPropertyNames.Of(targetPropertyPath));
		}

		public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName)
		{
			m_description.TargetName = targetPropertyName;
			return this;
		}

		public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourcePropertyPath)
		{
			return To(MvxPropertyNames.Of(sourcePropertyPath));
		}

		public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePropertyPath)
		{
			m_description.SourcePath = sourcePropertyPath;
			return this;
		}

		public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter converter, object converterParameter = null)
		{
			m_description.Converter = converter;
			m_description.ConverterParameter = converterParameter;
			return this;
		}

		public MvxFluentBindingDescription<TTarget, TSource> WithConversion(string converterName, object converterParameter = null)
		{
			var converter = Mvx.IoCProvider.Resolve<IMvxValueConverterLookup>().Find(converterName) ?? throw new MvxException($"Could not find value converter {converterName}");
			return WithConversion(converter, converterParameter);
		}

		public MvxFluentBindingDescription<TTarget, TSource> OneWay()
		{
			m_description.Mode = MvxBindingMode.OneWay;
			return this;
		}

		public MvxFluentBindingDescription<TTarget, TSource> TwoWay()
		{
			m_description.Mode = MvxBindingMode.TwoWay;
			return this;
		}

		public MvxFluentBindingDescription<TTarget, TSource> OneTime()
		{
			m_description.Mode = MvxBindingMode.OneTime;
			return this;
		}

		public void Apply()
		{
			if (m_applied)
				return;
			m_applied = true;
			if (m_description.TargetName == null)
				m_description.TargetName = MvxTargetBindingFactoryRegistry.DefaultTargetName(m_target.GetType());
			m_owner.BindingContext.RegisterBinding(m_target, new MvxFullBinding(m_target, m_description, m_owner.BindingContext.DataContext));
		}
	}
}
