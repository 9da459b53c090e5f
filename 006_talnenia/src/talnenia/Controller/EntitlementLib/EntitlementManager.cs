/*
 * Wraps a shared EntitlementClient so that callers can send entitlement, serial-number, TUD,
 * uninstall and token requests by message key. Initialize points the client at a host and
 * registers one private callback per key. The public methods either send with Request, whose reply
 * comes back later as a raised event, or with SyncRequest, which blocks and returns the raw reply
 * object. Each callback casts the reply to a Newtonsoft JObject, deserializes it into
 * EntitlementResponseMessage or TUDResponse, and raises the matching event. Error replies are
 * turned into a string dictionary for ErrorEvent, and Instance hands out one lazily created shared
 * manager.
 */
using System;
using System.Collections.Generic;
using talnenia.EntitlementDefinitions;
using talnenia.EntitlementDefinitions.Constants;
using talnenia.EntitlementDefinitions.Entitlements;
using talnenia.EntitlementDefinitions.TUDs;
using Newtonsoft.Json.Linq;

namespace talnenia.Controller.EntitlementLib
{
	 /// <summary>
	 /// The constructor is public, so other instances can exist next to Instance. Initialize binds
	 /// its callbacks to the instance it is called on, so subscribers must attach to that same
	 /// instance to receive events.
	 /// </summary>
	 public sealed class EntitlementManager
	 {
		  #region EVENT
		  public static LogEvent LogEvent;
		  public static NetSocketEvent NetSocketEvent;
		  #endregion

		  #region EVENT CALLBACK
		  public event EventHandler<EventArgs<EntitlementResponseMessage>> GetEntitlementsEvent;
		  public event EventHandler<EventArgs<EntitlementResponseMessage>> CreateSerialNumberEvent;
		  public event EventHandler<EventArgs<EntitlementResponseMessage>> GetRegistrationTokenEvent;
		  public event EventHandler<EventArgs<EntitlementResponseMessage>> GetEcommIdEvent;
		  public event EventHandler<EventArgs<EntitlementResponseMessage>> GetSerialNumberEvent;
		  public event EventHandler<EventArgs<EntitlementResponseMessage>> GetSDKProfileEvent;
		  /// <summary>
		  /// Unlike the other reply events, this one carries a TUDResponse, matching what
		  /// OnTUDsReceived deserializes.
		  /// </summary>
		  public event EventHandler<EventArgs<TUDResponse>> GetTUDsEvent;
		  public event EventHandler<EventArgs<EntitlementResponseMessage>> UninstallEvent;
		  /// <summary>
		  /// Error replies arrive here as flat string key/value pairs rather than a typed message;
		  /// see OnErrorReceived for how unparseable payloads are wrapped.
		  /// </summary>
		  public event EventHandler<EventArgs<Dictionary<string, string>>> ErrorEvent;
		  public event EventHandler<EventArgs<EntitlementResponseMessage>> GetEntitlementsByAppIdEvent;
		  public event EventHandler<EventArgs<EntitlementResponseMessage>> GetSerialNumberByAppIdEvent;
		  public event EventHandler<EventArgs<EntitlementResponseMessage>> CreateSerialNumberByAppIdEvent;
		  public event EventHandler<EventArgs<EntitlementResponseMessage>> GetEntitlementsByProductEvent;
		  public event EventHandler<EventArgs<EntitlementResponseMessage>> GetSerialNumberByProductEvent;

		  #endregion

		  /// <summary>
		  /// Lazy&lt;T&gt; built with only a factory uses its default thread-safe mode, so
		  /// concurrent first reads still construct exactly one manager.
		  /// </summary>
		  public static EntitlementManager Instance => InstanceCreator.Value;

		  public EntitlementManager()
		  {
		  }

		  /// <summary>
		  /// The private callbacks are referenced only here, so no event in this class is raised
		  /// for replies that arrive before this has run on the instance.
		  /// </summary>
		  public void Initialize(string hostUrl)
		  {
				// Any exception from UseHost or a registration is logged and swallowed.
				// Registrations after the failing call are then skipped, and the caller gets no
				// signal beyond the log line.
				try
				{
					 // The host is set first, before any handler is registered.
					 EntitlementClient.Instance.UseHost(hostUrl);

					 EntitlementClient.Instance.RegisterHandler(MessageKey.ENTITLEMENT_REQUEST_KEY, OnEntitlementsReceived);
					 // E-commerce id responses go through their own callback,
					 // so they raise GetEcommIdEvent.
					 EntitlementClient.Instance.RegisterHandler(MessageKey.GET_ECOMMID, OnGetEcommIdReceived);
					 EntitlementClient.Instance.RegisterHandler(MessageKey.GET_SN_REQUEST_KEY, OnGetSNReceived);
					 EntitlementClient.Instance.RegisterHandler(MessageKey.GET_REGISTRATION_REQUEST_TOKEN, OnGetRegistrationReceived);
					 EntitlementClient.Instance.RegisterHandler(MessageKey.CREATE_SN_REQUEST_KEY, OnCreateSNReceived);
					 EntitlementClient.Instance.RegisterHandler(MessageKey.GET_SDKPROFILE_KEY, OnGetSDKProfileReceived);
					 EntitlementClient.Instance.RegisterHandler(MessageKey.TUD_REQUEST_KEY, OnTUDsReceived);
					 EntitlementClient.Instance.RegisterHandler(MessageKey.UNINSTALL_KEY, OnUninstallReceived);
					 EntitlementClient.Instance.RegisterHandler(MessageKey.ERROR_RESPONSE_KEY, OnErrorReceived);
					 EntitlementClient.Instance.RegisterHandler(MessageKey.ENTITLEMENT_BY_APPID_REQUEST_KEY, OnEntitlementsByAppIdReceived);
					 EntitlementClient.Instance.RegisterHandler(MessageKey.GET_SN_BY_APPID_REQUEST_KEY, OnGetSNByAppIdReceived);
					 EntitlementClient.Instance.RegisterHandler(MessageKey.CREATE_SN_BY_APPID_REQUEST_KEY, OnCreateSNByAppIdReceived);

					 EntitlementClient.Instance.RegisterHandler(MessageKey.ENTITLEMENT_BY_PRODUCT_REQUEST_KEY, OnEntitlementsByProductReceived);
					 EntitlementClient.Instance.RegisterHandler(MessageKey.GET_SN_BY_PRODUCT_REQUEST_KEY, OnGetSNByProductReceived);
				}
				catch (Exception e)
				{
					 EntitlementClient.WriteLog("EntitlementManager:initialize exception: " + e.ToString());
				}
		  }

		  //=============================================================================================
		  // entitlement
		  //=============================================================================================
		  public void GetEntitlement(EntitlementRequest request)
		  {
				// Returns at once. The reply goes to OnEntitlementsReceived, which Initialize
				// registered under the same key, and reaches subscribers through
				// GetEntitlementsEvent.
				EntitlementClient.Instance.Request(MessageKey.ENTITLEMENT_REQUEST_KEY, request);
		  }

		  /// <summary>
		  /// Blocks and returns the client's reply untyped. When that reply is a JObject,
		  /// GetEntitlementResponse can turn it into an EntitlementResponseMessage.
		  /// </summary>
		  public object GetEntitlementSynchronously(EntitlementRequest request)
		  {
				return EntitlementClient.Instance.SyncRequest(MessageKey.ENTITLEMENT_REQUEST_KEY, request);
		  }

		  //=============================================================================================
		  // serial
		  //=============================================================================================
		  public object GetSyncSerialNumber(EntitlementRequest request)
		  {
				// Same key as GetSerialNumber, but the caller waits and gets the raw reply instead
				// of GetSerialNumberEvent.
				return EntitlementClient.Instance.SyncRequest(MessageKey.GET_SN_REQUEST_KEY, request);
		  }

		  public void GetSerialNumber(EntitlementRequest request)
		  {
				EntitlementClient.Instance.Request(MessageKey.GET_SN_REQUEST_KEY, request);
		  }

		  public void CreateSerialNumber(EntitlementRequest request)
		  {
				EntitlementClient.Instance.Request(MessageKey.CREATE_SN_REQUEST_KEY, request);
		  }

		  public void GetEcommId(EntitlementRequest request)
		  {
				// The reply is handled by OnGetEcommIdReceived.
				EntitlementClient.Instance.Request(MessageKey.GET_ECOMMID, request);
		  }

		  public void GetSDKProfile(EntitlementRequest request)
		  {
				EntitlementClient.Instance.Request(MessageKey.GET_SDKPROFILE_KEY, request);
		  }

		  //tud
		  public void GetTUDs(TUDRequest request)
		  {
				// Sends a TUDRequest rather than an EntitlementRequest; the reply is typed as
				// TUDResponse in OnTUDsReceived.
				EntitlementClient.Instance.Request(MessageKey.TUD_REQUEST_KEY, request);
		  }

		  //uninstall
		  public void Uninstall(EntitlementRequest request)
		  {
				// Uses the blocking call but discards its return value, so the caller waits for
				// the client and receives nothing back.
				EntitlementClient.Instance.SyncRequest(MessageKey.UNINSTALL_KEY, request);
		  }

		  //register token
		  public void GetRegistrationToken(EntitlementRequest request)
		  {
				EntitlementClient.Instance.Request(MessageKey.GET_REGISTRATION_REQUEST_TOKEN, request);
		  }

		  /// <summary>
		  /// Public counterpart of the callbacks' parsing for results of the synchronous methods. A
		  /// non-JObject argument throws InvalidCastException. A null argument casts to null, so
		  /// the ToObject call then throws NullReferenceException.
		  /// </summary>
		  public EntitlementResponseMessage GetEntitlementResponse(object responseData)
		  {
				JObject jsonObj = (JObject)responseData;
				return jsonObj.ToObject<EntitlementResponseMessage>();
		  }

		  /// <summary>
		  /// Every reply callback below follows this pattern. A failed cast or deserialization
		  /// throws back into the client's dispatch, and with no subscribers the null-conditional
		  /// Invoke drops the parsed message.
		  /// </summary>
		  void OnEntitlementsReceived(object responseData)
		  {
				JObject jsonObj = (JObject)responseData;
				EntitlementResponseMessage respMessage = jsonObj.ToObject<EntitlementResponseMessage>();
				GetEntitlementsEvent?.Invoke(this, new EventArgs<EntitlementResponseMessage>(respMessage));
		  }

		  /// <summary>
		  /// Handles replies for GetSerialNumber, the asynchronous serial lookup.
		  /// </summary>
		  void OnGetSNReceived(object responseData)
		  {
				JObject jsonObj = (JObject)responseData;
				EntitlementResponseMessage respMessage = jsonObj.ToObject<EntitlementResponseMessage>();
				GetSerialNumberEvent?.Invoke(this, new EventArgs<EntitlementResponseMessage>(respMessage));
		  }

		  /// <summary>
		  /// Handles replies for CreateSerialNumber.
		  /// </summary>
		  void OnCreateSNReceived(object responseData)
		  {
				JObject jsonObj = (JObject)responseData;
				EntitlementResponseMessage respMessage = jsonObj.ToObject<EntitlementResponseMessage>();
				CreateSerialNumberEvent?.Invoke(this, new EventArgs<EntitlementResponseMessage>(respMessage));
		  }

		  /// <summary>
		  /// Handles replies for GetRegistrationToken.
		  /// </summary>
		  void OnGetRegistrationReceived(object responseData)
		  {
				JObject jsonObj = (JObject)responseData;
				EntitlementResponseMessage respMessage = jsonObj.ToObject<EntitlementResponseMessage>();
				GetRegistrationTokenEvent?.Invoke(this, new EventArgs<EntitlementResponseMessage>(respMessage));
		  }

		  void OnGetEcommIdReceived(object responseData)
		  {
				JObject jsonObj = (JObject)responseData;
				EntitlementResponseMessage respMessage = jsonObj.ToObject<EntitlementResponseMessage>();
				GetEcommIdEvent?.Invoke(this, new EventArgs<EntitlementResponseMessage>(respMessage));
		  }

		  /// <summary>
		  /// Handles replies for GetSDKProfile.
		  /// </summary>
		  void OnGetSDKProfileReceived(object responseData)
		  {
				JObject jsonObj = (JObject)responseData;
				EntitlementResponseMessage respMessage = jsonObj.ToObject<EntitlementResponseMessage>();
				GetSDKProfileEvent?.Invoke(this, new EventArgs<EntitlementResponseMessage>(respMessage));
		  }

		  void OnTUDsReceived(object responseData)
		  {
				JObject jsonObj = (JObject)responseData;
				// The only callback that deserializes into TUDResponse instead of
				// EntitlementResponseMessage.
				TUDResponse respMessage = jsonObj.ToObject<TUDResponse>();
				GetTUDsEvent?.Invoke(this, new EventArgs<TUDResponse>(respMessage));
		  }

		  /// <summary>
		  /// Registered under the same key that Uninstall sends through SyncRequest.
		  /// </summary>
		  void OnUninstallReceived(object responseData)
		  {
				JObject jsonObj = (JObject)responseData;
				EntitlementResponseMessage respMessage = jsonObj.ToObject<EntitlementResponseMessage>();
				UninstallEvent?.Invoke(this, new EventArgs<EntitlementResponseMessage>(respMessage));
		  }

		  void OnErrorReceived(object errorData)
		  {
				// This empty dictionary is always replaced by one of the two branches below.
				Dictionary<string, string> jsonObj = new Dictionary<string, string>();
				try
				{
					 // Succeeds when the payload is a JObject whose values convert to strings, for
					 // example {"code":"404","message":"x"}.
					 jsonObj = ((JObject)errorData).ToObject<Dictionary<string, string>>();
				}
				catch
				{
					 // Fallback when the cast or conversion throws: the payload's ToString text
					 // goes under the single key "message". If errorData is null, this ToString
					 // call itself throws NullReferenceException, and nothing here catches it.
					 jsonObj = new Dictionary<string, string>
					 {
						  {"message", errorData.ToString() }
					 };
				}

				ErrorEvent?.Invoke(this, new EventArgs<Dictionary<string, string>>(jsonObj));
		  }

		  #region application
		  /// <summary>
		  /// Requests keyed by application id mirror the plain ones; the reply reaches
		  /// GetEntitlementsByAppIdEvent through OnEntitlementsByAppIdReceived.
		  /// </summary>
		  public void GetEntitlementByAppId(EntitlementRequest request)
		  {
				EntitlementClient.Instance.Request(MessageKey.ENTITLEMENT_BY_APPID_REQUEST_KEY, request);
		  }

		  public object GetSyncSerialNumberByAppId(EntitlementRequest request)
		  {
				// Blocking variant; its key is the one OnGetSNByAppIdReceived is registered under.
				return EntitlementClient.Instance.SyncRequest(MessageKey.GET_SN_BY_APPID_REQUEST_KEY, request);
		  }

		  public void CreateSerialNumberByAppId(EntitlementRequest request)
		  {
				// The reply is raised as CreateSerialNumberByAppIdEvent.
				EntitlementClient.Instance.Request(MessageKey.CREATE_SN_BY_APPID_REQUEST_KEY, request);
		  }

		  /// <summary>
		  /// Handles replies for GetEntitlementByAppId.
		  /// </summary>
		  void OnEntitlementsByAppIdReceived(object responseData)
		  {
				JObject jsonObj = (JObject)responseData;
				EntitlementResponseMessage respMessage = jsonObj.ToObject<EntitlementResponseMessage>();
				GetEntitlementsByAppIdEvent?.Invoke(this, new EventArgs<EntitlementResponseMessage>(respMessage));
		  }

		  void OnGetSNByAppIdReceived(object responseData)
		  {
				JObject jsonObj = (JObject)responseData;
				EntitlementResponseMessage respMessage = jsonObj.ToObject<EntitlementResponseMessage>();
				GetSerialNumberByAppIdEvent?.Invoke(this, new EventArgs<EntitlementResponseMessage>(respMessage));
		  }

		  /// <summary>
		  /// Handles replies for CreateSerialNumberByAppId.
		  /// </summary>
		  void OnCreateSNByAppIdReceived(object responseData)
		  {
				JObject jsonObj = (JObject)responseData;
				EntitlementResponseMessage respMessage = jsonObj.ToObject<EntitlementResponseMessage>();
				CreateSerialNumberByAppIdEvent?.Invoke(this, new EventArgs<EntitlementResponseMessage>(respMessage));
		  }
		  #endregion

		  #region Product
		  /// <summary>
		  /// Product-keyed entitlement lookup, answered through OnEntitlementsByProductReceived.
		  /// </summary>
		  public void GetEntitlementByProduct(EntitlementRequest request)
		  {
				EntitlementClient.Instance.Request(MessageKey.ENTITLEMENT_BY_PRODUCT_REQUEST_KEY, request);
		  }

		  public object GetSyncSerialNumberByProduct(EntitlementRequest request)
		  {
				// Blocking variant; its key is the one OnGetSNByProductReceived is registered
				// under.
				return EntitlementClient.Instance.SyncRequest(MessageKey.GET_SN_BY_PRODUCT_REQUEST_KEY, request);
		  }

		  void OnEntitlementsByProductReceived(object responseData)
		  {
				JObject jsonObj = (JObject)responseData;
				EntitlementResponseMessage respMessage = jsonObj.ToObject<EntitlementResponseMessage>();
				GetEntitlementsByProductEvent?.Invoke(this, new EventArgs<EntitlementResponseMessage>(respMessage));
		  }

		  /// <summary>
		  /// Raises GetSerialNumberByProductEvent with the parsed reply.
		  /// </summary>
		  void OnGetSNByProductReceived(object responseData)
		  {
				JObject jsonObj = (JObject)responseData;
				EntitlementResponseMessage respMessage = jsonObj.ToObject<EntitlementResponseMessage>();
				GetSerialNumberByProductEvent?.Invoke(this, new EventArgs<EntitlementResponseMessage>(respMessage));
		  }
		  #endregion

		  /// <summary>
		  /// Static field initializers run before any static member of the type is first used, so
		  /// Instance can read this field even though it is declared at the end of the class.
		  /// </summary>
		  static readonly Lazy<EntitlementManager> InstanceCreator = new Lazy<EntitlementManager>(CreateInstance);
		  /// <summary>
		  /// Factory passed to Lazy; it uses the public constructor, so the shared instance starts
		  /// with no handlers registered and no host until Initialize is called.
		  /// </summary>
		  static EntitlementManager CreateInstance()
		  {
				return new EntitlementManager();
		  }
	 }
}
