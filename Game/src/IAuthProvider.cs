/*
 * Contract for a sign-in provider that exposes account state, starts sign-in and sign-out, and
 * raises an event when authentication ends.
 */
using System;

public interface IAuthProvider
{

    event Action<bool> AuthenticationEnd; // Is Signed in or not | Args

    Boolean HasSignOut
    {
        get;
    }

    Boolean IsSignedIn
    {
        get;
    }

    String AccountName
    {
        get;
    }

    void Init();

    void Authenticate();

    void SignOut();

}
