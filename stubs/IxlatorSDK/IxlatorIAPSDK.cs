// Stands in for the native Ixlator SDK (ads, billing, analytics, notifications, sharing): answers locally, never a real service.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace IxlaTorGame.Tools
{
    public static class IxlatorIAPSDK
    {
        static string _objName, _purchaseMethod;
        static Action<string> _videoFinish, _videoFail;
        static bool _nextPaid, _videoAvailable = true, _videoFinishes = true;
        static IxlatorSDKUpdater _updater;

        // For tests only: the next purchase answers paid (true) or refused (false); after it, purchases are refused again
        public static void SetNextPurchaseResult(bool paid) { _nextPaid = paid; }

        // For tests only: whether a rewarded video is available, and whether showing it finishes (else it fails)
        public static void SetRewardedVideo(bool available, bool finishes)
        {
            _videoAvailable = available;
            _videoFinishes = finishes;
        }

        public static string GetInternalPath() => Application.persistentDataPath;

        public static void setAdShowAndHideCallBack(string objName, Action onShow, Action onHide) { }

        public static void setIncentivizedVedioCallBack(string objName, Action<string> onFinish, Action<string> onFail)
        {
            _videoFinish = onFinish;
            _videoFail = onFail;
        }

        public static void setPurchaseSuccCallBack_android(string objName, string purchaseMethod, string priceMethod)
        {
            _objName = objName;
            _purchaseMethod = purchaseMethod;
        }

        public static void initRewardVideoWithPlacement(IntPtr[] rewardPlacements, IntPtr[] adUnitIds, int count) { }

        public static void getAllProductsInfo(IntPtr[] productIds, int count) => Log("getAllProductsInfo " + count + " products (no prices here)");

        public static int ifSucFetchIncentivizedVideoWithPlacement(string placement) => _videoAvailable ? 1 : 0;

        public static void showIncentivizedVideoWithPlacement(string placement)
        {
            bool ok = _videoAvailable && _videoFinishes;
            Log("showIncentivizedVideoWithPlacement " + placement + (ok ? ": finished" : ": failed"));
            Action<string> cb = ok ? _videoFinish : _videoFail;
            NextFrame(() => cb?.Invoke(placement));
        }

        // Answers in MySdkTool's format: productID:::::result:::::message:::::receipt:::::transaction:::::isRestore
        public static void purchase(string productId, int type)
        {
            string answer = productId + (_nextPaid ? ":::::1:::::paid:::::test_receipt:::::test_transaction" : ":::::0:::::refused:::::none:::::none") + ":::::0";
            _nextPaid = false;
            Log("purchase " + productId + " -> " + answer);
            string objName = _objName, method = _purchaseMethod;
            NextFrame(() => SendMessage(objName, method, answer));
        }

        public static void restorePurchase() => Log("restorePurchase (nothing to restore)");
        public static void setTGAUserPropertiesOnce(string json) => Log("setTGAUserPropertiesOnce " + json);
        public static void setTGAUserProperties(string json) => Log("setTGAUserProperties " + json);
        public static void addTGAUserProperties(string json) => Log("addTGAUserProperties " + json);
        public static void setTGAEventPublicProperties(string json) => Log("setTGAEventPublicProperties " + json);
        public static void TGAEvent(string eventName, string json) => Log("TGAEvent " + eventName + " " + json);
        public static void firebaseEvent(string eventName) => Log("firebaseEvent " + eventName);
        public static void startNotification(int id, int type, int hour, int minute, string title, string body) =>
            Log("startNotification " + id + " type " + type + " at " + hour + ":" + minute + " " + title + ": " + body);
        public static void showRateApp(string packName, string appId) => Log("showRateApp " + packName);
        public static void faceBook(string name, string pageId) => Log("faceBook " + name);
        public static void emailTo(string address, string subject) => Log("emailTo " + address + " " + subject);

        static void Log(string s) => Debug.Log("[IxlatorSDK] " + s);

        static void NextFrame(Action a)
        {
            if (_updater == null)
            {
                GameObject go = new GameObject("[IxlatorSDK]");
                _updater = go.AddComponent<IxlatorSDKUpdater>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            _updater.StartCoroutine(Later(a));
        }

        static IEnumerator Later(Action a)
        {
            yield return null;
            a();
        }

        // As UnitySendMessage: the active GameObject of that name gets the call on each of its scripts that has the method
        static void SendMessage(string objName, string method, string arg)
        {
            GameObject go = objName == null ? null : GameObject.Find(objName);
            if (go == null)
            {
                Log("SendMessage: object " + objName + " not found");
                return;
            }
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>())
            {
                if (mb.gameObject != go) continue;
                // Only a method with exactly one string parameter is found here, so a same-named
                // method with no parameters is not called; Unity's SendMessage also calls such a
                // method and drops the argument.
                MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(string) }, null);
                m?.Invoke(mb, new object[] { arg });
            }
        }

        internal static void Clear()
        {
            _updater = null;
            _objName = _purchaseMethod = null;
            _videoFinish = _videoFail = null;
        }
    }

    internal class IxlatorSDKUpdater : MonoBehaviour
    {
        void OnDestroy() => IxlatorIAPSDK.Clear();
    }
}
