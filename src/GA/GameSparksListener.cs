/*
 * Receives GameSparks script messages and rebroadcasts them inside the game. Each message that has
 * an "event" key is posted through Notification under that event id with its "data" object as a
 * JSON string. Extension code that subscribes to handlerDelegates also receives the parsed GSData.
 * Listening starts in Start.
 */
using System;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using GA;
using DoozyUI;
using GA.UI;

namespace GA {
public class GameSparksListener : MonoSingleton <GameSparksListener>
{
	public const string DATA_UPDATE_BATTLE_CONSUMABLE = "data_update_battle_consumable";
	public const string DATA_UPDATE_MOUNT_INFOANDLEVELINFO = "data_update_infoandlevelinfo";
	public const string DATA_UPDATE_LEAGUEBOARD = "data_update_leagueboard";
	public const string DATA_UPDATE_STORE = "data_update_store";
	public const string DATA_UPDATE_PRESTIGEWALLET = "data_update_prestigewallet";

    // Use this for initialization
    protected override void Start()
    {
		base.Start ();
        AddListener("CONNECT_LOGINSUCCESS", OnConnected);
        // Assigning the static Listener replaces any handler set earlier, so only this instance
        // receives script messages.
        ScriptMessage.Listener = (message) => HandleMessage(message);
    }

    void OnConnected(EventInfo info)
    {
    }

    private void HandleMessage(ScriptMessage message)
    {
        GSData notification = message.Data;

        // Messages without an "event" key have nothing to route by and are dropped.
        if (!notification.ContainsKey("event"))
        {
            return;
        }

        string eventId = notification.GetString("event");


        // A placeholder JSON object that is posted when "data" cannot be read as an object.
        string eventData = "{ notfound:0 }";
        GSData data = null;
        try
        {
            data = notification.GetGSData("data");
            eventData = data.JSON;
        }
        catch (Exception)
        {
            // After this catch, data stays null: the placeholder is still posted, but
            // handlerDelegates is not called.
            Debug.LogError("GameSparksListener: data is an array, please embed into an object" + notification.JSON );
        }

        Notification.Post(eventId, eventData);

        //our extension broadcaster
        if (handlerDelegates != null && data != null)
        {
            handlerDelegates(eventId, data);
        }
    }

    /// <summary>
    /// A multicast delegate that subscribers extend with +=; it is only invoked when "data" was
    /// read as an object.
    /// </summary>
    public HandlerDelegate handlerDelegates = null;
    public delegate void HandlerDelegate(string eventId, GSData data);



}

}
