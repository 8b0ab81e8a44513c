// Plain stand-in for the Facebook SDK for Unity (Facebook.Unity): FB.Init calls back at once; nobody
// is logged in (AccessToken.CurrentAccessToken is null), so a login calls back cancelled with an error,
// and FB.Canvas.Pay calls back unpaid with an error. Host.onReset clears the initialised state.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IPayResult : IResult
    {
    }

    public class AccessToken
    {
        /// Nobody is logged in here.
        public static AccessToken CurrentAccessToken { get; private set; }

        public string TokenString { get; private set; }
    }

    public sealed class FB
    {
        static bool is_initialized;

        static FB()
        {
            Host.onReset += () => is_initialized = false;
        }

        public static bool IsInitialized
        {
            get { return is_initialized; }
        }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            is_initialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (callback == null)
            {
                return;
            }
            callback(new Result("{\"cancelled\":true}"));
        }

        public sealed class Canvas
        {
            /// No payment can be made here: the callback gets an unpaid result with an error.
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                if (callback != null)
                {
                    callback(new Result("{\"error_code\":1,\"error_message\":\"Facebook payments are not available here\"}"));
                }
            }
        }

        class Result : ILoginResult, IPayResult
        {
            public Result(string raw_result)
            {
                RawResult = raw_result;
            }

            public string RawResult { get; private set; }
        }
    }
}
