/*
 * Declares a client component for the player-limit service and the request and response shapes it
 * exchanges. The component holds a fixed server base, a JSON content type, an Inspector-set config
 * id, one device record and the current user id, and exposes four callbacks for other code to
 * subscribe to. The internal classes pair an Input with a Return for each call: login judgement,
 * timing judgement, pay judgement, execution report and pay report, with small shared records for
 * auth, payment and certification data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.PlayerIdentity
{
    public class AntiAddictionClientApi : MonoBehaviour
    {
        #region Private Variables

        /// <summary>
        /// Fixed at compile time, so pointing at another host means editing this constant.
        /// </summary>
        private const string serverUrl = "https://gai-api.unity.cn";
        /// <summary>
        /// MIME type for JSON bodies.
        /// </summary>
        private const string contentType = "application/json";
        /// <summary>
        /// Serialized though private, so it is set per component in the Inspector and stays null
        /// until then.
        /// </summary>
        [SerializeField] private string configId = null;
        /// <summary>
        /// Created once per component instance rather than per request.
        /// </summary>
        private AntiAddictionDevice device = new AntiAddictionDevice();
        /// <summary>
        /// Starts as the empty string rather than null.
        /// </summary>
        private string userId = "";
        #endregion
        #region Message Handle

        /// <summary>
        /// Public delegate fields are null until a listener is assigned, so invoking one without a
        /// null check throws.
        /// </summary>
        public Action<string, string, string> OnMessage;
        public Action<string, string> OnKickOff;
        public Action<int> OnJudgePay;
        public Action<int> OnJudgeTime;
        #endregion
    }

    /// <summary>
    /// Carried by both the login and pay judgement inputs.
    /// </summary>
    internal class AntiAddictionAuthInfo
    {
        public int authUserType;
        public string authAppid;
        public string authUserId;
        public string authKey;
        public string authExt;
    }

    internal class AntiAddictionFcmZoneInfo
    {
        public int area;
        public int platid;
        public int partition;
        public string characterid;
    }

    /// <summary>
    /// Carried by AntiAddictionReportPayInput; payTimestamp is a long, so values beyond the int
    /// limit of 2,147,483,647 still fit.
    /// </summary>
    internal class AntiAddictionPayInfo
    {
        public string userId;
        public int payAmount;
        public long payTimestamp;
        public string payOrderId;
        public string payChannel;
    }

    /// <summary>
    /// Returned inside AntiAddictionJudgePayReturn; adultType and isRealName are ints, not bools.
    /// </summary>
    internal class AntiAddictionCertInfo
    {
        public int adultType;
        public int age;
        public string hopeToken;
        public int isRealName;
    }

    /// <summary>
    /// Login judgement request; it reuses the auth and device types, so the same objects can be
    /// attached here and to other requests.
    /// </summary>
    internal class AntiAddictionJudgeLoginInput
    {
        public string id;
        public string context;
        public string clientId;
        public string userId;
        public AntiAddictionAuthInfo authInfo;
        public AntiAddictionDevice device;
    }

    /// <summary>
    /// ret and msg appear in every Return type here; traceId appears in all but the execution
    /// report return.
    /// </summary>
    internal class AntiAddictionJudgeLoginReturn
    {
        public int ret;
        public string msg;
        public string context;
        public string traceId;
        /// <summary>
        /// Null until filled, so callers must check before iterating.
        /// </summary>
        public List<AntiAddictionInstruction> instructions;
    }

    internal class AntiAddictionJudgeTimingInput
    {
        public string id;
        public string context;
        public int factType;
        public string userId;
        public int duration;
        public AntiAddictionDevice device;
    }

    /// <summary>
    /// Like the login return but also carries a duration value back.
    /// </summary>
    internal class AntiAddictionJudgeTimingReturn
    {
        public int ret;
        public string context;
        public string msg;
        public string traceId;
        public List<AntiAddictionInstruction> instructions;
        public int duration;
    }

    /// <summary>
    /// Pay judgement request; it has authInfo but, unlike the login and timing inputs, no device.
    /// </summary>
    internal class AntiAddictionJudgePayInput
    {
        public string userId;
        public string context;
        public string id;
        public AntiAddictionAuthInfo authInfo;
    }

    internal class AntiAddictionJudgePayReturn
    {
        public int ret;
        public string msg;
        public string traceId;
        public AntiAddictionCertInfo certInfo;
    }

    internal class AntiAddictionReportExecutionInput
    {
        public string id;
        public string context;
        public string ruleName;
        public string userId;
        public string traceId;
        /// <summary>
        /// A long like payTimestamp, so large time values do not overflow.
        /// </summary>
        public long execTime;
    }

    internal class AntiAddictionReportExecutionReturn
    {
        public int ret;
        public string context;
        public string msg;
    }

    /// <summary>
    /// Wraps an AntiAddictionPayInfo instead of listing the payment fields directly.
    /// </summary>
    internal class AntiAddictionReportPayInput
    {
        public string id;
        public string context;
        public AntiAddictionPayInfo payInfo;
    }

    internal class AntiAddictionReportPayReturn
    {
        public int ret;
        public string context;
        public string msg;
        public string traceId;
    }

    /// <summary>
    /// Uses a string errorCode, unlike the int ret of the Return types.
    /// </summary>
    internal class AntiAddictionError
    {
        public string errorCode;
        public string message;
        public string target;
    }
    /// <summary>
    /// Public, unlike the internal request and response types, so code outside this assembly can
    /// use it.
    /// </summary>
    public class Error
    {
        /// <summary>
        /// The structured class of the error.
        /// </summary>
        public ErrorClass errorClass;

        /// <summary>
        /// A type of the error - used for further error categorization.
        /// </summary>
        public string type;

        /// <summary>
        /// Error message.
        /// </summary>
        public string message;
    }

    /// <summary>
    /// User identification from external third party service.
    /// </summary>
    public class ExternalIdInfo
    {
        /// <summary>
        /// Identifies the identity provider the user was authenticated against.
        /// </summary>
        public string providerId;

        /// <summary>
        /// An external ID on the side of the Identity provider.
        /// </summary>
        public string externalId;

        /// <summary>
        /// The display name of the user.
        /// </summary>
        public string displayName;

        /// <summary>
        /// The email address of the user.
        /// </summary>
        public string email;

        /// <summary>
        /// The phone number of the user.
        /// </summary>
        public string phoneNumber;
    }
}
