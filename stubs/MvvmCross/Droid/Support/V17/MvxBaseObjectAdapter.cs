// Stand-in of MvvmCross (stubs/MvvmCross): a Leanback object adapter over an items source; not the real library.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using Android.Support.V17.Leanback.Widget;
using MvvmCross.WeakSubscription;

namespace MvvmCross.Droid.Support.V17.Leanback.Adapters
{
	/// <summary>Subclasses give Get and Size; setting ItemsSource, or a change of that collection, raises
	/// DataSetChanged and tells Leanback the data changed.</summary>
	public abstract class MvxBaseObjectAdapter : ObjectAdapter
	{
		private static readonly EventInfo s_collectionChanged = typeof(INotifyCollectionChanged).GetEvent(nameof(INotifyCollectionChanged.CollectionChanged));
		private IEnumerable m_itemsSource;
		private IDisposable m_subscription;

		protected MvxBaseObjectAdapter()
		{
		}

		public event EventHandler DataSetChanged;

		public IEnumerable ItemsSource
		{
			get => m_itemsSource;
			set
			{
				if (ReferenceEquals(m_itemsSource, value))
					return;
				m_subscription?.Dispose();
				m_subscription = null;
				m_itemsSource = value;
				if (value is INotifyCollectionChanged collection)
					m_subscription = s_collectionChanged.WeakSubscribe(collection, OnCollectionChanged);
				RaiseDataSetChanged();
			}
		}

		protected void RaiseDataSetChanged()
		{
			NotifyChanged();
			DataSetChanged?.Invoke(this, EventArgs.Empty);
		}

		private void OnCollectionChanged(object sender, EventArgs e)
		{
			RaiseDataSetChanged();
		}
	}
}
