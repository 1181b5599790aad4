using System;

namespace Lorvinix.Mobile.Accounts
{
    public static class AuthenticationManagerUtility
    {
	    /// <summary>
	    /// Performs the specified action once the user is signed in.
	    /// </summary>
	    /// <param name="authenticationManager">The authentication manager.</param>
	    /// <param name="whenSignedInAction">The action to perform.</param>
	    public static void WhenSignedIn(this AuthenticationManager authenticationManager, Action whenSignedInAction)
	    {
		    if (authenticationManager.IsSignedIn)
		    {
			    whenSignedInAction();
		    }
		    else
		    {
			    // The handler removes itself on the first AuthenticationStateChanged. That event
			    // also fires on sign-out, so the action can run while not signed in.
			    EventHandler eventHandler = null;
			    eventHandler = (sender, e) =>
			    {
				    authenticationManager.AuthenticationStateChanged -= eventHandler;
				    whenSignedInAction();
			    };
			    authenticationManager.AuthenticationStateChanged += eventHandler;
		    }
	    }
	}
}
