// Stand-in of MvvmCross (stubs/MvvmCross): finds the view model type a view class is for; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.IoC;
using MvvmCross.Views;

namespace MvvmCross.ViewModels
{
	public interface IMvxViewModelTypeFinder
	{
		Type FindTypeOrNull(Type candidateType);
	}

	/// <summary>For a concrete view class: [MvxViewFor]; else the type of its most derived ViewModel property
	/// when that is a concrete view model; else by name ("XView", "XActivity" or "XFragment" is for "XViewModel"
	/// in the view model assemblies). Null for anything else.</summary>
	public class MvxViewModelViewTypeFinder : IMvxViewModelTypeFinder
	{
		private static readonly string[] s_viewSuffixes = { "View", "Activity", "Fragment" };
		private readonly Lazy<Dictionary<string, Type>> m_viewModelsByName;

		public MvxViewModelViewTypeFinder(IEnumerable<Assembly> viewModelAssemblies)
		{
			m_viewModelsByName = new Lazy<Dictionary<string, Type>>(() => viewModelAssemblies
				.SelectMany(x => x.ExceptionSafeGetTypes())
				.Where(IsConcreteViewModel)
				.GroupBy(x => x.Name)
				.ToDictionary(x => x.Key, x => x.First()));
		}

		public Type FindTypeOrNull(Type candidateType)
		{
			if (candidateType == null || !candidateType.IsClass || candidateType.IsAbstract || candidateType.ContainsGenericParameters || !typeof(IMvxView).IsAssignableFrom(candidateType))
				return null;

			var attribute = candidateType.GetCustomAttribute<MvxViewForAttribute>();
			if (attribute != null)
				return attribute.ViewModel;

			var property = candidateType.GetProperties()
				.Where(x => x.Name == "ViewModel")
				.OrderByDescending(x => Depth(x.DeclaringType))
				.FirstOrDefault();
			if (property != null && IsConcreteViewModel(property.PropertyType))
				return property.PropertyType;

			foreach (var suffix in s_viewSuffixes)
			{
				if (candidateType.Name.EndsWith(suffix, StringComparison.Ordinal) &&
					m_viewModelsByName.Value.TryGetValue(candidateType.Name.Substring(0, candidateType.Name.Length - suffix.Length) + "ViewModel", out var viewModelType))
					return viewModelType;
			}
			return null;
		}

		private static bool IsConcreteViewModel(Type type)
		{
			return type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && typeof(IMvxViewModel).IsAssignableFrom(type);
		}

		private static int Depth(Type type)
		{
			var depth = 0;
			for (; type != null; type = type.BaseType)
				depth++;
			return depth;
		}
	}
}
