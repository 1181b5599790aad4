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
			    // The handler removes itself on the first AuthenticationStateChanged that leaves the
			    // user signed in; that event also fires on sign-out, which it passes over.
			    EventHandler eventHandler = null;
			    eventHandler = (sender, e) =>
			    {
				    if (!authenticationManager.IsSignedIn)
					    return;
				    authenticationManager.AuthenticationStateChanged -= eventHandler;
				    whenSignedInAction();
			    };
			    authenticationManager.AuthenticationStateChanged += eventHandler;
		    }
	    }
	}
}
