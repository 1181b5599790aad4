/*
 * Wraps a delegate as an Android dialog click listener, so OnClick passes the dialog and the
 * clicked item's index straight to it.
 */
using System;
using Android.Content;
using Java.Lang;

namespace Lorvinix.Mobile.Android
{
	public class ActionDialogClickListener : Java.Lang.Object, IDialogInterfaceOnClickListener
	{
		private readonly Action<IDialogInterface, int> m_fn;

		public ActionDialogClickListener(Action<IDialogInterface, int> fn)
		{
			m_fn = fn;
		}

		public void OnClick(IDialogInterface dialog, int which)
		{
			m_fn(dialog, which);
		}
	}
}
