// Stand-in for the game-server SDK's requests and responses (GameSparks.Api.Requests and
// .Responses). Each request is answered by the in-process GSServer on a later frame; setters
// return the concrete request so that calls chain.
using System;
using System.Collections.Generic;
using System.Text.Json;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class GSTypedResponse
    {
        public GSData Errors { get; internal set; }

        public GSData ScriptData { get; internal set; }

        public bool HasErrors { get { return Errors != null; } }

        /// <summary>
        /// Only the class name, the errors and the scriptData go into this text, while the SDK's
        /// JSONString gives the whole JSON the server sent.
        /// </summary>
        public string JSONString
        {
            get
            {
                var json = new Dictionary<string, object> { { "@class", "." + GetType().Name } };
                if (Errors != null) json["error"] = JsonDocument.Parse(Errors.JSON).RootElement;
                if (ScriptData != null) json["scriptData"] = JsonDocument.Parse(ScriptData.JSON).RootElement;
                return JsonSerializer.Serialize(json);
            }
        }
    }

    public class LogEventResponse : GSTypedResponse
    {
    }

    public class AuthenticationResponse : GSTypedResponse
    {
        public bool? NewPlayer { get; internal set; }
    }

    public class RegistrationResponse : GSTypedResponse
    {
    }

    public class ChangeUserDetailsResponse : GSTypedResponse
    {
    }
}

namespace GameSparks.Api.Requests
{
    using GameSparks.Api.Responses;

    public abstract class GSTypedRequest<TRequest, TResponse> where TRequest : GSTypedRequest<TRequest, TResponse> where TResponse : GSTypedResponse, new()
    {
        protected readonly Dictionary<string, object> data = new Dictionary<string, object>();

        protected TRequest Set(string key, object value)
        {
            data[key] = value;
            return (TRequest)this;
        }

        protected string Get(string key) { return data.TryGetValue(key, out var v) ? v as string : null; }

        public TRequest SetDurable(bool durable) { return Set("durable", durable); }

        public TRequest SetMaxResponseTimeInSeconds(int seconds) { return Set("maxResponseTimeInSeconds", seconds); }

        // How long a request that is not durable waits for a server that is down when neither Send
        // nor SetMaxResponseTimeInSeconds gives a time.
        public const int DEFAULT_RESPONSE_TIME_SECONDS = 15;

        public void Send(Action<TResponse> callback) { Send(callback, 0); }

        public void Send(Action<TResponse> callback, int timeoutSeconds)
        {
            int seconds = timeoutSeconds > 0 ? timeoutSeconds : data.TryGetValue("maxResponseTimeInSeconds", out var max) ? (int)max : DEFAULT_RESPONSE_TIME_SECONDS;
            Deliver(callback, UnityEngine.Time.unscaledTime + seconds);
        }

        // Answers on a later frame. While the server is down a durable request waits until it is
        // back, and another one until its deadline, when it fails with a timeout.
        private void Deliver(Action<TResponse> callback, float deadline)
        {
            GSServer.Later(() =>
            {
                // A durable request waits only in memory for this run. The SDK keeps durable
                // requests in a persistent queue, so they are still sent after a restart.
                bool durable = data.TryGetValue("durable", out var d) && (bool)d;
                if (!GSServer.available && (durable || UnityEngine.Time.unscaledTime < deadline))
                {
                    Deliver(callback, deadline);
                    return;
                }
                var response = new TResponse();
                if (!GSServer.available) response.Errors = new GSData(GSServer.Errors("error", "timeout"));
                else Answer(response);
                try
                {
                    callback(response);
                }
                finally
                {
                    if (GSServer.available) Answered();
                }
            });
        }

        // The server's part: fills the response from the server document.
        protected abstract void Answer(TResponse response);

        protected virtual void Answered() { }
    }

    public abstract class ConnectRequest<TRequest> : GSTypedRequest<TRequest, AuthenticationResponse> where TRequest : ConnectRequest<TRequest>
    {
        public TRequest SetDoNotLinkToCurrentPlayer(bool doNotLink) { return Set("doNotLinkToCurrentPlayer", doNotLink); }

        public TRequest SetSwitchIfPossible(bool switchIfPossible) { return Set("switchIfPossible", switchIfPossible); }

        // A connect succeeds when it carries a non-empty token or id.
        protected override void Answer(AuthenticationResponse response)
        {
            // The stub accepts any non-empty token or id, where the real service checks the token
            // with the platform it names before it connects the player.
            if (string.IsNullOrEmpty(Get("accessToken")) && string.IsNullOrEmpty(Get("externalPlayerId"))) response.Errors = new GSData(GSServer.Errors("accessToken", "REQUIRED"));
            else response.NewPlayer = false;
        }
    }

    public class LogEventRequest : LogEventRequest<LogEventRequest>
    {
    }

    public class LogEventRequest<TRequest> : GSTypedRequest<TRequest, LogEventResponse> where TRequest : LogEventRequest<TRequest>
    {
        public TRequest SetEventKey(string eventKey) { return Set("eventKey", eventKey); }

        public TRequest SetEventAttribute(string key, string value) { return Set(key, value); }

        public TRequest SetEventAttribute(string key, int value) { return Set(key, value); }

        protected override void Answer(LogEventResponse response)
        {
            var scriptData = GSServer.Event(Get("eventKey"));
            if (scriptData == null) response.Errors = new GSData(GSServer.Errors("eventKey", "INVALID"));
            else response.ScriptData = new GSData(scriptData);
        }

        protected override void Answered() { GSServer.PushMessages(Get("eventKey")); }
    }

    // The requests generated for the game's own events: the event key is set, and each attribute
    // has its setter.
    public class LogEventRequest_social_appinvite : LogEventRequest<LogEventRequest_social_appinvite>
    {
        public LogEventRequest_social_appinvite() { SetEventKey("social_appinvite"); }

        public LogEventRequest_social_appinvite Set_invite_list(GSData inviteList) { return Set("invite_list", inviteList); }

        public LogEventRequest_social_appinvite Set_platform(string platform) { return Set("platform", platform); }
    }

    public class LogEventRequest_social_claimreward : LogEventRequest<LogEventRequest_social_claimreward>
    {
        public LogEventRequest_social_claimreward() { SetEventKey("social_claimreward"); }

        public LogEventRequest_social_claimreward Set_reward_id(string rewardId) { return Set("reward_id", rewardId); }
    }

    public class LogEventRequest_bulletin_actionhandler : LogEventRequest<LogEventRequest_bulletin_actionhandler>
    {
        public LogEventRequest_bulletin_actionhandler() { SetEventKey("bulletin_actionhandler"); }

        public LogEventRequest_bulletin_actionhandler Set_post_id(string postId) { return Set("post_id", postId); }

        public LogEventRequest_bulletin_actionhandler Set_button_id(string buttonId) { return Set("button_id", buttonId); }

        public LogEventRequest_bulletin_actionhandler Set_action(string action) { return Set("action", action); }
    }

    public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
    {
        public AuthenticationRequest SetUserName(string userName) { return Set("userName", userName); }

        public AuthenticationRequest SetPassword(string password) { return Set("password", password); }

        protected override void Answer(AuthenticationResponse response)
        {
            var account = GSServer.Account(Get("userName"));
            if (account == null || !Equals(account["password"], Get("password"))) response.Errors = new GSData(GSServer.Errors("DETAILS", "UNRECOGNISED"));
            else response.NewPlayer = false;
        }
    }

    public class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
    {
        public RegistrationRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }

        public RegistrationRequest SetUserName(string userName) { return Set("userName", userName); }

        public RegistrationRequest SetPassword(string password) { return Set("password", password); }

        protected override void Answer(RegistrationResponse response)
        {
            if (GSServer.Account(Get("userName")) != null) response.Errors = new GSData(GSServer.Errors("USERNAME", "TAKEN"));
            else GSServer.AddAccount(Get("userName"), Get("password"), Get("displayName"));
        }
    }

    public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
    {
        public DeviceAuthenticationRequest SetSegments(GSRequestData segments) { return Set("segments", segments); }

        /// <summary>
        /// Every device authentication succeeds with NewPlayer false. The real service answers true
        /// when it creates a player for a device it has not seen.
        /// </summary>
        protected override void Answer(AuthenticationResponse response) { response.NewPlayer = false; }
    }

    public class FacebookConnectRequest : ConnectRequest<FacebookConnectRequest>
    {
        public FacebookConnectRequest SetAccessToken(string accessToken) { return Set("accessToken", accessToken); }

        public FacebookConnectRequest SetSyncDisplayName(bool syncDisplayName) { return Set("syncDisplayName", syncDisplayName); }
    }

    public class GooglePlayConnectRequest : ConnectRequest<GooglePlayConnectRequest>
    {
        public GooglePlayConnectRequest SetAccessToken(string accessToken) { return Set("accessToken", accessToken); }
    }

    public class GameCenterConnectRequest : ConnectRequest<GameCenterConnectRequest>
    {
        public GameCenterConnectRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }

        public GameCenterConnectRequest SetExternalPlayerId(string externalPlayerId) { return Set("externalPlayerId", externalPlayerId); }
    }

    public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse>
    {
        public ChangeUserDetailsRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }

        protected override void Answer(ChangeUserDetailsResponse response)
        {
            // The stub stores nothing and echoes the new name under the scriptData key "name",
            // whereas the real service changes the player's details on the server.
            response.ScriptData = new GSData(new Dictionary<string, object> { { "name", Get("displayName") } });
        }
    }
}
