// Stand-in of MvvmCross (stubs/MvvmCross): binding-inflating Android layouts (local:MvxBind attributes) and the Android binding targets; not the real library.
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.BindingContext;

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
	public static class MvxAndroidBindingInflater
	{
		/// <summary>Inflates the layout and binds every view that has an MvxBind attribute to the owner's data
		/// context. With attachToRoot the view is added to the parent and the parent is returned.</summary>
		public static View BindingInflate(IMvxBindingContextOwner owner, Context context, int resourceId, ViewGroup viewGroup, bool attachToRoot)
		{
			var view = LayoutInflater.From(context).Inflate(resourceId, viewGroup, false);
			BindLayoutViews(owner, view);
			if (viewGroup == null || !attachToRoot)
				return view;
			viewGroup.AddView(view);
			return viewGroup;
		}

		/// <summary>Binds the view and the views below it that came from a layout file (views made in code, such
		/// as the frame holding a layout's &lt;fragment&gt;, have no layout attributes and are not entered).</summary>
		public static void BindLayoutViews(IMvxBindingContextOwner owner, View view)
		{
			var bindingText = view.GetLayoutAttribute("MvxBind");
			if (!string.IsNullOrWhiteSpace(bindingText))
				owner.AddBindings(view, bindingText);
			if (view is ViewGroup group)
			{
				for (var index = 0; index < group.ChildCount; index++)
				{
					var child = group.GetChildAt(index);
					if (child.LayoutAttributes.Count != 0)
						BindLayoutViews(owner, child);
				}
			}
		}
	}
}

namespace MvvmCross.Platforms.Android.Binding
{
	/// <summary>Default target names and the Visible / Hidden / Visibility targets of Android views.</summary>
	internal static class MvxAndroidBindingTargets
	{
		public static void Register()
		{
			MvxTargetBindingFactoryRegistry.RegisterDefaultName(typeof(View), "Click");
			MvxTargetBindingFactoryRegistry.RegisterDefaultName(typeof(TextView), "Text");
			MvxTargetBindingFactoryRegistry.RegisterDefaultName(typeof(CompoundButton), "Checked");
			MvxTargetBindingFactoryRegistry.RegisterFactory(typeof(View), "Visible", x => new VisibilityTargetBinding((View)x, false));
			MvxTargetBindingFactoryRegistry.RegisterFactory(typeof(View), "Hidden", x => new VisibilityTargetBinding((View)x, true));
			MvxTargetBindingFactoryRegistry.RegisterFactory(typeof(View), "Visibility", x => new VisibilityTargetBinding((View)x, false));
		}

		/// <summary>Takes a ViewStates, or a bool (true shows the view; inverted for Hidden).</summary>
		private sealed class VisibilityTargetBinding : IMvxTargetBinding
		{
			private readonly View m_view;
			private readonly bool m_inverted;

			public VisibilityTargetBinding(View view, bool inverted)
			{
				m_view = view;
				m_inverted = inverted;
			}

			public event EventHandler<MvxValueEventArgs<object>> ValueChanged
			{
				add { }
				remove { }
			}

			public Type TargetType => typeof(object);

			public MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

			public void SetValue(object value)
			{
				if (value is ViewStates states)
					m_view.Visibility = states;
				else
					m_view.Visibility = (value is bool flag ? flag : value != null) != m_inverted ? ViewStates.Visible : ViewStates.Gone;
			}

			public void Dispose()
			{
			}
		}
	}
}
