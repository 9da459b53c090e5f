/*
 * The entitlement service's message protocol (talnenia.EntitlementDefinitions and .Constants):
 * a payload of keyed messages, sent as JSON through the LockBox encoding, and the TUD request
 * and reply that travel in it. The encoding is the plainest reversible one, Base64 of the UTF-8
 * text; client and server (stubs/LicenceServer) use the same classes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using talnenia.EntitlementDefinitions.Constants;
using talnenia.EntitlementDefinitions.Entitlements;

namespace talnenia.EntitlementDefinitions
{
    /// <summary>A licence's status, which a part names (by alias) and reads no member of.</summary>
    public enum EntitlementStatus
    {
    }

    public interface IPayload
    {
        List<Message> Messages { get; }
    }

    public class Payload : IPayload
    {
        public List<Message> Messages { get; set; } = new List<Message>();
    }

    public class Message
    {
        public string Key { get; set; }

        /// <summary>A request object when sent; a JObject once read back from JSON.</summary>
        public object Data { get; set; }
    }

    /// <summary>The service's refusal: its data holds the message and the EntitlementErrorCode.</summary>
    public class ErrorResponseMessage : Message
    {
        public ErrorResponseMessage(string message, EntitlementErrorCode errorCode = EntitlementErrorCode.EC_SERVER_ERROR)
        {
            Key = MessageKey.ERROR_RESPONSE_KEY;
            Data = new JObject { ["message"] = message, ["ErrorCode"] = (int)errorCode };
        }
    }

    public class LockBoxFactory
    {
        public static string EncryptStringToString(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? ""));
        }

        /// <summary>The text back, or "" when the input is not in this encoding.</summary>
        public static string DecryptStringToString(string text)
        {
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(text));
            }
            catch (FormatException)
            {
                return "";
            }
        }
    }

    public class LockBoxFactoryV2 : LockBoxFactory
    {
    }

    public class LockBoxFactoryV3 : LockBoxFactoryV2
    {
        public static string EncodeString(string text)
        {
            return EncryptStringToString(text);
        }

        public static string DecodeString(string text)
        {
            return DecryptStringToString(text);
        }
    }
}

namespace talnenia.EntitlementDefinitions.Constants
{
    /// <summary>The key of each message kind; each value is its own name.</summary>
    public static class MessageKey
    {
        public const string ENTITLEMENT_REQUEST_KEY = nameof(ENTITLEMENT_REQUEST_KEY);
        public const string GET_ECOMMID = nameof(GET_ECOMMID);
        public const string GET_SN_REQUEST_KEY = nameof(GET_SN_REQUEST_KEY);
        public const string GET_REGISTRATION_REQUEST_TOKEN = nameof(GET_REGISTRATION_REQUEST_TOKEN);
        public const string CREATE_SN_REQUEST_KEY = nameof(CREATE_SN_REQUEST_KEY);
        public const string GET_SDKPROFILE_KEY = nameof(GET_SDKPROFILE_KEY);
        public const string TUD_REQUEST_KEY = nameof(TUD_REQUEST_KEY);
        public const string UNINSTALL_KEY = nameof(UNINSTALL_KEY);
        public const string ERROR_RESPONSE_KEY = nameof(ERROR_RESPONSE_KEY);
        public const string ENTITLEMENT_BY_APPID_REQUEST_KEY = nameof(ENTITLEMENT_BY_APPID_REQUEST_KEY);
        public const string GET_SN_BY_APPID_REQUEST_KEY = nameof(GET_SN_BY_APPID_REQUEST_KEY);
        public const string CREATE_SN_BY_APPID_REQUEST_KEY = nameof(CREATE_SN_BY_APPID_REQUEST_KEY);
        public const string ENTITLEMENT_BY_PRODUCT_REQUEST_KEY = nameof(ENTITLEMENT_BY_PRODUCT_REQUEST_KEY);
        public const string GET_SN_BY_PRODUCT_REQUEST_KEY = nameof(GET_SN_BY_PRODUCT_REQUEST_KEY);
    }
}

namespace talnenia.EntitlementDefinitions.TUDs
{
    public class TUDRequest
    {
    }

    public class TUDResponse
    {
    }
}
