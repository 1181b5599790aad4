// Stand-in of MvvmCross (stubs/MvvmCross): property change notification raised on the main thread; not the real library.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MvvmCross.Base;

namespace MvvmCross.ViewModels
{
	public interface IMvxNotifyPropertyChanged : INotifyPropertyChanged
	{
	}

	public abstract class MvxNotifyPropertyChanged : MvxMainThreadDispatchingObject, IMvxNotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public Task RaisePropertyChanged(string whichProperty = "")
		{
			return RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));
		}

		public Task RaisePropertyChanged<T>(Expression<Func<T>> property)
		{
			return RaisePropertyChanged(MvxPropertyNames.LastMember(property));
		}

		public virtual Task RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
		{
			return InvokeOnMainThreadAsync(() => PropertyChanged?.Invoke(this, changedArgs));
		}
	}

	/// <summary>Property names and dotted paths from lambda expressions such as () => Name or vm => vm.Item.Title.</summary>
	public static class MvxPropertyNames
	{
		public static string Of(LambdaExpression expression)
		{
			var body = expression.Body;
			if (body is UnaryExpression unary && unary.NodeType == ExpressionType.Convert)
				body = unary.Operand;

			var path = "";
			while (body is MemberExpression member)
			{
				path = path.Length == 0 ? member.Member.Name : member.Member.Name + "." + path;
				body = member.Expression;
			}

			if (path.Length == 0)
				throw new ArgumentException("Expected a property expression, got " + expression, nameof(expression));
			return path;
		}

		/// <summary>The path relative to the lambda's parameter, or the last member for parameterless lambdas.</summary>
		internal static string LastMember(LambdaExpression expression)
		{
			var path = Of(expression);
			return path.Substring(path.LastIndexOf('.') + 1);
		}
	}
}
