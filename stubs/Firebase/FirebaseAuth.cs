// Plain stand-in for the Firebase Unity SDK's sign-in (Firebase.Auth): no sign-in service is rebuilt.
// Anonymous sign-in and e-mail sign-up give a new user (a fresh user id, that e-mail or none, no
// display name) who becomes CurrentUser; TokenAsync gives a fresh id token. As the service does,
// e-mail sign-up faults for a malformed e-mail or a password shorter than 6 characters. Sign-ins
// with a provider's credential (Facebook, Play Games, Google, phone) return a real Task that ends
// faulted with a FirebaseException ("sign-in is not available here"), as nobody is logged in to
// those providers.
// Host.onReset clears the auth objects and their users.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Auth
{
    public enum AuthError
    {
        None = 0,
        Failure = 1
    }

    public sealed class FirebaseUser
    {
        internal FirebaseUser(string email)
        {
            DisplayName = "";
            Email = email;
            UserId = Guid.NewGuid().ToString("N");
        }

        public string DisplayName { get; private set; }

        public string Email { get; private set; }

        public string UserId { get; private set; }

        public Task<string> TokenAsync(bool forceRefresh)
        {
            return Task.FromResult(Guid.NewGuid().ToString("N"));
        }
    }

    public sealed class SignInResult
    {
    }

    public class Credential
    {
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken)
        {
            return new Credential();
        }
    }

    public static class GoogleAuthProvider
    {
        public static Credential GetCredential(string idToken, string accessToken)
        {
            return new Credential();
        }
    }

    public static class PlayGamesAuthProvider
    {
        public static Credential GetCredential(string serverAuthCode)
        {
            return new Credential();
        }
    }

    public sealed class ForceResendingToken
    {
    }

    public sealed class PhoneAuthProvider
    {
        public delegate void VerificationCompleted(Credential credential);

        public delegate void VerificationFailed(string error);

        public delegate void CodeSent(string verificationId, ForceResendingToken forceResendingToken);

        public delegate void CodeAutoRetrievalTimeOut(string verificationId);

        public static PhoneAuthProvider GetInstance(FirebaseAuth auth)
        {
            return new PhoneAuthProvider();
        }

        public Credential GetCredential(string verificationId, string verificationCode)
        {
            return new Credential();
        }

        /// No SMS can be sent here: verification fails at once.
        public void VerifyPhoneNumber(string phoneNumber, uint autoVerifyTimeOutMs, ForceResendingToken forceReSendingToken, VerificationCompleted verificationCompleted, VerificationFailed verificationFailed, CodeSent codeSent, CodeAutoRetrievalTimeOut codeAutoRetrievalTimeOut)
        {
            verificationFailed("phone sign-in is not available here");
        }
    }

    public sealed class FirebaseAuth
    {
        static Dictionary<string, FirebaseAuth> auths = new Dictionary<string, FirebaseAuth>();

        static FirebaseAuth()
        {
            Host.onReset += () => {
                lock (auths)
                {
                    auths.Clear();
                }
            };
        }

        FirebaseAuth(FirebaseApp app)
        {
            App = app;
        }

        public event EventHandler StateChanged;

        public event EventHandler IdTokenChanged;

        public static FirebaseAuth DefaultInstance
        {
            get { return GetAuth(FirebaseApp.default_app); }
        }

        /// The game calls this from task continuations too, which run off the main thread.
        public static FirebaseAuth GetAuth(FirebaseApp app)
        {
            lock (auths)
            {
                FirebaseAuth auth;
                if (!auths.TryGetValue(app.Name, out auth))
                {
                    auth = new FirebaseAuth(app);
                    auths[app.Name] = auth;
                }
                return auth;
            }
        }

        public FirebaseApp App { get; private set; }

        public FirebaseUser CurrentUser { get; private set; }

        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            CurrentUser = new FirebaseUser("");
            return Task.FromResult(CurrentUser);
        }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            return signIn<FirebaseUser>();
        }

        public Task<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password)
        {
            if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
            {
                return signIn<FirebaseUser>("The email address is badly formatted.");
            }
            if (password.Length < 6)
            {
                return signIn<FirebaseUser>("The password must be 6 characters long or more.");
            }
            CurrentUser = new FirebaseUser(email);
            return Task.FromResult(CurrentUser);
        }

        public Task<SignInResult> SignInAndRetrieveDataWithCredentialAsync(Credential credential)
        {
            return signIn<SignInResult>();
        }

        /// A faulted sign-in; by default a credential's: nobody is logged in to the providers here.
        Task<T> signIn<T>(string message = "sign-in is not available here")
        {
            TaskCompletionSource<T> source = new TaskCompletionSource<T>();
            source.SetException(new FirebaseException((int)AuthError.Failure, message));
            return source.Task;
        }
    }
}
