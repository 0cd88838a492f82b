/*
 * Copies this scene's poll interval and failure threshold into the GameSparksMonitor singleton.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameSparksMonitorSceneTimer : MonoBehaviour {

	public int statusCheckTime = 1; //seconds

	public int failPromptCount = 5;

	// Use this for initialization
	void Start () {
		// The monitor's coroutine reads statusCheckTime on every loop, so the new interval applies
		// from its next wait.
		MonoSingleton<GameSparksMonitor>.Get.statusCheckTime = this.statusCheckTime;
		MonoSingleton<GameSparksMonitor>.Get.failPromptCount = this.failPromptCount;
	}
}
