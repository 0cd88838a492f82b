/*
 * Shows a pre-match countdown popup and, when the countdown ends, loads MatchLoadingScene. Start
 * caches a localized format string and subscribes to matchmaking and room events. OnPrepareToPlay,
 * or a third player joining, shows the popup. OnOpen, when called, marks it open and starts the
 * countdown coroutine. A drop below three players or a cancelled match hides the popup. The
 * countTime field holds the countdown length, which the handlers set to 5 or 10 seconds.
 */
using UnityEngine;
using DoozyUI;
using UnityEngine.UI;
using GA.Network;
using UnityEngine.SceneManagement;

namespace GA
{
    public class PopupGameStarting : MonoBehaviour
    {
        public Text bannerText;

        string strGameStart;
        bool opened;

        /// <summary>
        /// Seconds used by the next countdown started without an argument.
        /// </summary>
        int countTime = 5;

        Coroutine countDownCoroutine;

        void Start()
        {
            strGameStart = I2.Loc.ScriptLocalization.Get("matchmaking/starting_time");
            PhotonMatchmaking.Instance.OnPrepareToPlay += OnPrepareToPlay;
            PhotonMatchmaking.Instance.OnMatchCancelled += OnMatchCancelled;
            PhotonNetwork.Instance.OnJoin += OnJoinedPlayer;
            PhotonNetwork.Instance.OnLeave += OnLeavedPlayer;
		}

        public void OnOpen()
        {
            opened = true;
            UIManager.SendGameEvent("screen_battle_show");
            StartCountDownCoroutine();
            Notification.Post("MATCH_SEARCH_FOUND");
            Notification.Post("BUTTON_GROUP_DISABLE", "fulllock");
        }

		public void OnClose()
		{
            Close();
		}

        void StartCountDownCoroutine()
        {
            StartCountDownCoroutine(countTime);
        }

        void StartCountDownCoroutine(int time)
        {
            StopCountDownCoroutine();

            // Starting by name lets OnLeavedPlayer stop it with StopCoroutine("Count"). Stopping
            // first keeps a single countdown running.
            countDownCoroutine = StartCoroutine("Count", time);
        }

        void StopCountDownCoroutine()
        {
            if (countDownCoroutine != null)
            {
                StopCoroutine(countDownCoroutine);
                countDownCoroutine = null;
            }
        }

        System.Collections.IEnumerator Count(int countTime)
        {
            int time = countTime;
            while (time > 0)
            {
                // With 5 seconds the banner shows 5, 4, 3, 2, 1, one second apart, and the scene
                // loads one second after showing 1.
                bannerText.text = string.Format(strGameStart, Mathf.Max(0, time--));
				yield return new WaitForSeconds(1f);
			}
            SceneManager.LoadScene("MatchLoadingScene");
		}

		void OnPrepareToPlay()
        {
            // Resets any 10-second value. If the popup is already open, the countdown restarts
            // from 5.
            countTime = 5;
            if (!opened)
            {
                UIManager.ShowUiElement("Popup/GameStarting");
            }
            else
            {
                StartCountDownCoroutine();
            }
        }

        void OnJoinedPlayer(GAPlayer player)
        {
            int playerCount = PhotonNetwork.Instance.LocalRoom.PlayerCount;

            // From three players on, later countdowns started without an argument use 10 seconds.
            if(playerCount >= 3)
            {
                UIManager.ShowUiElement("Popup/GameStarting");
                countTime = 10;
            }
        }

        void OnLeavedPlayer(GAPlayer player)
        {
            int playerCount = PhotonNetwork.Instance.LocalRoom.PlayerCount;

            // Only an open popup is hidden when the room falls below three players.
            if(opened && playerCount < 3)
            {
                StopCoroutine("Count");
                UIManager.HideUiElement("Popup/GameStarting");
            }
        }

        void OnMatchCancelled()
        {
            UIManager.HideUiElement("Popup/GameStarting");
        }

		/// <summary>
		/// This stops the countdown. It runs from both OnClose and OnDisable; the four event
		/// handlers stay until OnDestroy, so a later match opens the popup again.
		/// </summary>
		void Close()
		{
            opened = false;
            StopCountDownCoroutine();
		}

		void OnDisable()
		{
            Close();
		}

		void OnDestroy()
		{
            // Removes the four handlers subscribed in Start.
            PhotonNetwork.Instance.OnJoin -= OnJoinedPlayer;
            PhotonNetwork.Instance.OnLeave -= OnLeavedPlayer;
			PhotonMatchmaking.Instance.OnPrepareToPlay -= OnPrepareToPlay;
			PhotonMatchmaking.Instance.OnMatchCancelled -= OnMatchCancelled;
		}

    }
}
