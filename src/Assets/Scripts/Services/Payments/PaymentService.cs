/*
 * Requests a payment order token from a web service. FetchToken builds a form with the player
 * token, business flag, currency type and, when Steam is ready, the Steam ID, then starts a task
 * that runs WaitForWebService. That coroutine resolves the base URL from the string table, posts
 * the form as JSON, waits, and hands the response to FetchTokenHandler. The handler checks one
 * response header, reads the token from the JSON body and passes it with another header to the
 * success callback, or reports an error and passes a prepared exception to the failure callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MiniJSON;
using Steamworks;
using Svelto.Tasks;
using UnityEngine;

namespace Assets.Scripts.Services.Payments
{
    public class PaymentService
    {
        public PaymentService() { }

        public TaskRoutine FetchToken(string playerToken, bool businessCustomer,
            ulong currencyAmount, string currencyType,
            Action<string, string> OnSuccessCallback, Action<Exception> OnFailCallback)
        {
            // One exception is built per call and shared by both failure paths of the handler.
            var myException = new Exception(StringResolver.ResolveString(85323561));
            var formVars = new Dictionary<string, object>();

            formVars.Add(StringResolver.ResolveString(85323719), playerToken);
            formVars.Add(StringResolver.ResolveString(85323766), businessCustomer);
            formVars.Add(StringResolver.ResolveString(85323746), currencyType);

            // The Steam ID is sent only when the Steam manager reports ready; otherwise the key is
            // left out.
            if (SteamManager.Instance().IsReady())
            {
                formVars.Add(StringResolver.ResolveString(85323676), SteamUser.GetSteamID().m_SteamID);
            }

            // The lambda binds both callbacks and the exception, so WaitForWebService only hands
            // over the response.
            return TaskRunner.Instance.CreateTask().Start(WaitForWebService(StringResolver.ResolveString(85323662), formVars, (www) => FetchTokenHandler(OnSuccessCallback, OnFailCallback, www, myException)), false);
        }

        static void FetchTokenHandler(Action<string,string> OnSuccessCallback, Action<Exception> OnFailCallback, WWW www, Exception myException)
        {
            // Success needs the header to exist and its value to contain a fixed substring;
            // failing either check reports and fails.
            if (www.responseHeaders.ContainsKey(StringResolver.ResolveString(85323698)))
            {
                if (www.responseHeaders[StringResolver.ResolveString(85323698)].Contains(StringResolver.ResolveString(85323695)))
                {
                    // The body is decoded as UTF-8 JSON; the token comes from one key, and a
                    // second response header is passed with it.
                    var message = Json.Deserialize(Encoding.UTF8.GetString(www.bytes)) as Dictionary<string, object>;

                    string _token = (string)message[StringResolver.ResolveString(85323355)];
                    OnSuccessCallback(_token, www.responseHeaders[StringResolver.ResolveString(85323351)]);
                }
                else
                {
                    ErrorReporter.ReportError(StringResolver.ResolveString(85323536), StringResolver.ResolveString(85323334) + www.responseHeaders[StringResolver.ResolveString(85323698)], null, null);
                    OnFailCallback(myException);
                }
            }
            else
            {
                // The report includes the header dictionary's string form.
                ErrorReporter.ReportError(StringResolver.ResolveString(85323536), StringResolver.ResolveString(85323272) + www.responseHeaders, null, null);
                OnFailCallback(myException);
            }
        }

        /// <summary>
        /// Posts formVars as JSON when given and sends a plain GET when null, then calls callback
        /// with the finished request.
        /// </summary>
        public IEnumerator<WWW> WaitForWebService(string API, Dictionary<string, object> formVars, Action<WWW> callback)
        {
            string url;

            // Without a URL entry the coroutine ends without calling callback, so neither
            // FetchToken callback fires.
            if (!StringTable.TryGetLocalized(StringResolver.ResolveString(85323605), out url))
            {
                ErrorReporter.ReportError(StringResolver.ResolveString(85323536), StringResolver.ResolveString(85323524), null, null);
                yield break;
            }

            WWW www;

            if (formVars != null)
            {
                // The JSON is encoded as ASCII and sent with one fixed request header.
                var formData = Encoding.ASCII.GetBytes(Json.Serialize(formVars));
                var postHeader = new Dictionary<string, string>();
                postHeader.Add(StringResolver.ResolveString(85323642), StringResolver.ResolveString(85323625));

                www = new WWW(url + API, formData, postHeader);
            }
            else
            {
                www = new WWW(url + API);
            }

            // Yielding the WWW lets the task runner resume only after the request has finished.
            yield return www;

            // Called on every finished request, including network failures, leaving the handler's
            // header checks to sort them out.
            callback(www);
        }
    }
}
