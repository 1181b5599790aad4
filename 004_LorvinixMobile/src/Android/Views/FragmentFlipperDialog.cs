/*
 * Dialog that shows a stack of child fragments. Only the top fragment is visible, and pushes and
 * pops slide fragments in and out. The first fragment is created from an assembly-qualified type
 * name in the arguments. After recreation, the stack is rebuilt from fragment tags saved in the
 * instance state. Back key presses go to the top fragment through IOnBackPressedListener.
 * m_fragments exists only after OnCreateView, so push, pop and lookup need the view to have been
 * created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Java.Lang;
using Libronix.Utility.IfNotNull;
using Libronix.Utility.Logging;
using Android.Content;
using Lorvinix.Mobile.Android.Utility.Java;

namespace Lorvinix.Mobile.Android.Views
{
  public sealed class FragmentFlipperDialog : DialogFragment, IFragmentFlipperHost
  {
    private static readonly Logger Log = LogManager.GetLogger(typeof(FragmentFlipperDialog).Name);

    public const string FirstFragmentTypeAssemblyQualifiedNameArgument = "FirstFragmentType";

    private const string c_fragmentStackKey = "FragmentStack";

    private const string c_firstFragmentTag = "FirstFragment";
    /// <summary>
    /// Holds tag/fragment pairs, with the visible fragment on top. The tags are also the child
    /// fragment manager's tags, so they let fragments be found again after recreation.
    /// </summary>
    private System.Collections.Generic.Stack<System.Tuple<string, global::Android.Support.V4.App.Fragment>> m_fragments;
    private string m_title;

    public FragmentFlipperDialog()
    {
      Log.Debug("ctor");
      Cancelable = false;
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
      Log.Debug("OnCreateView");
      base.OnCreateView(inflater, container, savedInstanceState);

      var view = inflater.Inflate(Resource.Layout.FragmentFlipperView, null);
      m_fragments = new Stack<System.Tuple<string, global::Android.Support.V4.App.Fragment>>();

      var rootFragment = ChildFragmentManager.FindFragmentByTag(c_firstFragmentTag);
      // No child with the root tag means a fresh start. The same Arguments bundle goes to the root
      // fragment, which receives the type-name entry too.
      if (rootFragment == null)
      {
        var fragmentTypeName = Arguments.GetString(FirstFragmentTypeAssemblyQualifiedNameArgument);
        rootFragment = global::Android.Support.V4.App.Fragment.Instantiate(Activity, JavaUtility.GetJavaName(System.Type.GetType(fragmentTypeName)), Arguments);

        PushFragment(c_firstFragmentTag, rootFragment);
      }
      else
      {
        // This branch expects a saved bundle, since the child fragments already exist. The tags
        // are stored bottom-first, so pushing them in order rebuilds the original stack.
        var fragmentList = savedInstanceState.GetStringArrayList(c_fragmentStackKey);
        foreach (var fragmentTag in fragmentList)
        {
          var fragment = ChildFragmentManager.FindFragmentByTag(fragmentTag);
          if (fragment != null)
            m_fragments.Push(new System.Tuple<string, global::Android.Support.V4.App.Fragment>(fragmentTag, fragment));
          else
            Log.Error("Couldn't find fragment for tag {0}", fragmentTag);
        }

        if (m_fragments.Count > 1)
        {
          var transaction = ChildFragmentManager.BeginTransaction();
          // Stack enumeration starts at the top, so skipping one hides every fragment except the
          // visible one.
          foreach (var otherFragment in m_fragments.Skip(1))
          {
            transaction.Hide(otherFragment.Item2);
          }
          transaction.Commit();
        }
      }

      return view;
    }

    public override void OnSaveInstanceState(Bundle outState)
    {
      Log.Debug("OnSaveInstanceState");
      base.OnSaveInstanceState(outState);
      // Stack.Select yields tags from top to bottom, and Reverse saves them bottom-first. For
      // example, root, A, B with B on top is saved as root, A, B, and replaying those pushes
      // leaves B on top again.
      outState.PutStringArrayList(c_fragmentStackKey, m_fragments.Select(x => x.Item1).Reverse().ToList());
    }

    public override global::Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
    {
      global::Android.App.Dialog dialog = base.OnCreateDialog(savedInstanceState);
      // m_title may have been set by SetTitle before the dialog existed.
      dialog.SetTitle(m_title);
      dialog.KeyPress += Dialog_KeyPress;

      return dialog;
    }

    public void SetTitle(string title)
    {
      if (Dialog != null)
      {
        Dialog.SetTitle(title);
      }

      // The title is stored so that a dialog created later by OnCreateDialog picks it up.
      m_title = title;
    }

    public void PushFragment(string key, global::Android.Support.V4.App.Fragment fragment)
    {
      Log.Debug("PushFragment {0}", key);
      var fragmentTransaction = ChildFragmentManager.BeginTransaction();
      // The first fragment is added without animation. Later pushes hide the current top and slide
      // the new one in from the right.
      if (m_fragments.Count != 0)
      {
        fragmentTransaction.SetCustomAnimations(
            Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
        fragmentTransaction.Hide(m_fragments.Peek().Item2);
      }
      fragmentTransaction.Add(Resource.Id.FragmentContainer, fragment, key).Commit();

      // The stack is updated at once, even though the committed transaction runs later.
      m_fragments.Push(new System.Tuple<string, global::Android.Support.V4.App.Fragment>(key, fragment));
    }

    public void PopFragment()
    {
      Log.Debug("PopFragment {0}", m_fragments.Count);
      // The root fragment is never popped, so at least two entries are needed.
      if (m_fragments.Count < 2)
      {
        Log.Error("Got PopFragment request when < 2 fragments.");
        return;
      }

      var fragmentTransaction = ChildFragmentManager.BeginTransaction();
      fragmentTransaction.SetCustomAnimations(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right, Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
      // Pop takes the top entry off before Peek runs, so Show targets the fragment beneath it.
      fragmentTransaction.
        Remove(m_fragments.Pop().Item2).
        Show(m_fragments.Peek().Item2).
        Commit();
    }

    public global::Android.Support.V4.App.Fragment GetFragment(string key)
    {
      // Stack enumeration goes from the top, so with duplicate tags the most recently pushed
      // fragment is returned.
      return m_fragments.FirstOrDefault(x => x.Item1 == key).IfNotNull(x => x.Item2);
    }

    private void OnBackPressed()
    {
      var listener = m_fragments.Peek().Item2 as IOnBackPressedListener;
      if (listener == null)
      {
        Log.Error("Fragment {0} does not implement {1}", m_fragments.Peek(), typeof(IOnBackPressedListener));
        return;
      }

      listener.OnBackPressed();
    }

    private void Dialog_KeyPress(object sender, DialogKeyEventArgs dialogKeyEventArgs)
    {
      // Back is consumed on both key down and key up, so the dialog never handles it itself. The
      // action runs only on up, so one press triggers once.
      if (dialogKeyEventArgs.KeyCode == Keycode.Back)
      {
        if (dialogKeyEventArgs.Event.Action == KeyEventActions.Up)
        {
          OnBackPressed();
        }
        dialogKeyEventArgs.Handled = true;
        return;
      }
      
      dialogKeyEventArgs.Handled = false;
    }
  }
}
