// Stand-in for Android.Views.LayoutInflater of Mono.Android (stubs/Android): builds view trees from the project's embedded layout files; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
	/// <summary>
	/// Inflates Resources/layout/NAME.xml (found through Resource.Layout): each element becomes a view (plain names are
	/// Android.Widget/Android.Views/Android.Webkit classes, dotted names a .NET type by full or Java name, or a type
	/// registered with RegisterViewType); android:id, text, hint, visibility, enabled and checked are applied and every
	/// attribute is kept in View.LayoutAttributes. &lt;include layout="@layout/x"/&gt; and &lt;merge&gt; are honoured.
	/// </summary>
	public abstract class LayoutInflater : Java.Lang.Object
	{
		private static readonly Dictionary<string, Type> s_registered = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
		private static readonly Dictionary<string, Type> s_found = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

		protected LayoutInflater(Context context)
		{
			Context = context;
		}

		public virtual Context Context { get; }

		public static LayoutInflater From(Context context) => new DeviceLayoutInflater(context);

		/// <summary>Lets a library name the view class for a layout element (e.g. "MvxListView").</summary>
		public static void RegisterViewType(string elementName, Type viewType)
		{
			lock (s_registered)
				s_registered[elementName] = viewType;
		}

		public virtual View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

		public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var document = Open(resource);
			var element = document.Root;
			if (element.Name.LocalName == "merge")
			{
				if (root == null || !attachToRoot)
					throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
				AddChildren(root, element);
				return root;
			}

			// root never shapes the view's layout parameters, since Apply sets them from
			// layout_width and layout_height even without a root. Android takes them from the root
			// and sets none when root is null.
			var view = CreateView(element);
			if (root != null && attachToRoot)
			{
				root.AddView(view);
				return root;
			}
			return view;
		}

		private static XDocument Open(int resource)
		{
			var name = ResourceIndex.GetName("layout", resource);
			var document = name == null ? null : ResourceIndex.OpenXml("layout", name);
			if (document == null)
				throw new Resources.NotFoundException($"Resource ID #0x{resource:x} (layout/{name}): no layout file");
			return document;
		}

		private View CreateView(XElement element)
		{
			if (element.Name.LocalName == "include")
			{
				var layout = Attribute(element, "layout");
				// Only the include's id carries over, whereas Android also applies the include's
				// layout_width, layout_height and visibility to the included view.
				var included = Open(ResourceIndex.GetId("layout", layout.Substring(layout.IndexOf('/') + 1))).Root;
				var view = CreateView(included);
				var id = Attribute(element, "id");
				if (id != null)
					view.Id = ParseId(id);
				return view;
			}

			if (element.Name.LocalName == "fragment")
				return CreateFragment(element);

			var attributes = element.Attributes().Where(x => !x.IsNamespaceDeclaration).ToDictionary(x => Prefixed(element, x), x => x.Value);
			var type = FindViewType(element.Name.LocalName == "view" ? Attribute(element, "class") : element.Name.LocalName);
			var set = new LayoutAttributeSet(attributes);
			var constructor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
			// When the class has no (Context, IAttributeSet) constructor, a (Context) one is used,
			// whereas Android fails to inflate such a class.
			var created = constructor != null ? constructor.Invoke(new object[] { Context, set }) : Activator.CreateInstance(type, Context);
			var result = (View)created;
			result.LayoutAttributes = attributes;
			Apply(result, element);
			if (result is ViewGroup group)
				AddChildren(group, element);
			return result;
		}

		/// <summary>&lt;fragment android:name="..."&gt;: the fragment is added to the activity at once, its view in a frame with the element's id.</summary>
		private View CreateFragment(XElement element)
		{
			// The placeholder frame is returned, whereas Android returns the fragment's own view,
			// given the element's id.
			var placeholder = new FrameLayout(Context);
			Apply(placeholder, element);
			var fragment = Activator.CreateInstance(Android.App.FragmentTypes.Find(Attribute(element, "name") ?? Attribute(element, "class")));
			var tag = Attribute(element, "tag");
			if (fragment is Android.Support.V4.App.Fragment support && Context is Android.Support.V4.App.FragmentActivity host)
				host.SupportCore.AddFromLayout(support, placeholder, tag);
			else if (fragment is Android.App.Fragment framework && Context is Android.App.Activity activity)
				activity.FragmentCore.AddFromLayout(framework, placeholder, tag);
			else
				throw new InflateException("Cannot add fragment " + fragment.GetType() + " to " + Context);
			return placeholder;
		}

		private void AddChildren(ViewGroup group, XElement element)
		{
			foreach (var child in element.Elements())
			{
				// requestFocus is skipped, whereas Android makes the enclosing view request focus.
				if (child.Name.LocalName == "requestFocus")
					continue;
				group.AddView(CreateView(child));
			}
		}

		private static void Apply(View view, XElement element)
		{
			var id = Attribute(element, "id");
			if (id != null)
				view.Id = ParseId(id);
			var visibility = Attribute(element, "visibility");
			if (visibility != null)
				view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
			var enabled = Attribute(element, "enabled");
			if (enabled != null)
				view.Enabled = enabled != "false";
			var focusable = Attribute(element, "focusable");
			if (focusable != null)
				view.Focusable = focusable == "true";
			var width = Attribute(element, "layout_width");
			var height = Attribute(element, "layout_height");
			if (width != null && height != null)
				view.LayoutParameters = new ViewGroup.MarginLayoutParams(ParseSize(width), ParseSize(height));
			if (view is TextView textView)
			{
				var text = Attribute(element, "text");
				if (text != null)
					textView.Text = ResourceIndex.Resolve(text);
				var hint = Attribute(element, "hint");
				if (hint != null)
					textView.Hint = ResourceIndex.Resolve(hint);
			}
			if (view is CompoundButton button && Attribute(element, "checked") == "true")
				button.Checked = true;
			if (view is ProgressBar progressBar)
			{
				if (element.Attribute("style")?.Value.Contains("Horizontal") == true)
					progressBar.Indeterminate = false;
				var max = Attribute(element, "max");
				if (max != null)
					progressBar.Max = int.Parse(ResourceIndex.Resolve(max));
				var progress = Attribute(element, "progress");
				if (progress != null)
					progressBar.Progress = int.Parse(ResourceIndex.Resolve(progress));
			}
		}

		private static int ParseSize(string text)
		{
			switch (text)
			{
				case "match_parent":
				case "fill_parent":
					return ViewGroup.LayoutParams.MatchParent;
				case "wrap_content":
					return ViewGroup.LayoutParams.WrapContent;
				default:
					return (int)ResourceIndex.ParseDimension(text);
			}
		}

		/// <summary>"@+id/name", "@id/name" or "@android:id/name" as an id (new names get an id of their own).</summary>
		internal static int ParseId(string text)
		{
			var name = text.Substring(text.IndexOf('/') + 1);
			if (text.StartsWith("@android:", StringComparison.Ordinal))
			{
				var field = typeof(Android.Resource.Id).GetFields().FirstOrDefault(x => string.Equals(x.Name, name.Replace("_", ""), StringComparison.OrdinalIgnoreCase));
				return field == null ? ResourceIndex.GetOrAddId("android:" + name) : (int)field.GetValue(null);
			}
			return ResourceIndex.GetOrAddId(name);
		}

		/// <summary>An android: attribute of the element (by local name), or null.</summary>
		private static string Attribute(XElement element, string localName) => element.Attributes().FirstOrDefault(x => x.Name.LocalName == localName && (x.Name.Namespace == XNamespace.None || x.Name.NamespaceName.EndsWith("/android", StringComparison.Ordinal)))?.Value;

		private static string Prefixed(XElement element, XAttribute attribute)
		{
			if (attribute.Name.Namespace == XNamespace.None)
				return attribute.Name.LocalName;
			var prefix = element.GetPrefixOfNamespace(attribute.Name.Namespace);
			return prefix == null ? attribute.Name.LocalName : prefix + ":" + attribute.Name.LocalName;
		}

		private static Type FindViewType(string name)
		{
			lock (s_registered)
			{
				if (s_registered.TryGetValue(name, out var registered))
					return registered;
			}
			lock (s_found)
			{
				if (s_found.TryGetValue(name, out var found))
					return found;
				var own = typeof(View).Assembly;
				Type type;
				if (!name.Contains('.'))
				{
					type = new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select(x => own.GetType(x + name)).FirstOrDefault(x => x != null);
					// An unknown plain name matches a View of that simple name in any loaded
					// assembly, whereas Android fails to inflate it.
					type = type ?? FindInAssemblies(x => x.Name == name);
				}
				else
				{
					type = FindInAssemblies(x => string.Equals(x.FullName, name, StringComparison.OrdinalIgnoreCase) || string.Equals((x.Namespace ?? "").ToLowerInvariant() + "." + x.Name, name, StringComparison.Ordinal));
				}
				if (type == null || !typeof(View).IsAssignableFrom(type))
					throw new InflateException("Error inflating class " + name);
				s_found[name] = type;
				return type;
			}
		}

		private static Type FindInAssemblies(Func<Type, bool> match)
		{
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(x => !x.IsDynamic))
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException ex)
				{
					types = ex.Types.Where(x => x != null).ToArray();
				}
				var type = types.FirstOrDefault(x => typeof(View).IsAssignableFrom(x) && !x.IsAbstract && match(x));
				if (type != null)
					return type;
			}
			return null;
		}

		private sealed class DeviceLayoutInflater : LayoutInflater
		{
			public DeviceLayoutInflater(Context context)
				: base(context)
			{
			}
		}
	}
}
