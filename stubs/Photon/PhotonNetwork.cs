// Stand-in for the game's multiplayer layer over Photon (GA.Network): the local player and room,
// and the matchmaking events. The host or a test plays the other players and the matchmaker
// through Join, Leave, PrepareToPlay and CancelMatch. Nothing goes over a network.
using System;
using UnityEngine;

namespace GA.Network
{
    public enum GameDisconnectedReason
    {
        kNone
    }

    public class GAPlayer
    {
        public bool HasReward;
    }

    public class GARoom
    {
        public int PlayerCount;
    }

    public class PhotonNetwork
    {
        public static PhotonNetwork Instance { get; } = new PhotonNetwork();

        public GAPlayer LocalPlayer = new GAPlayer();
        public GARoom LocalRoom = new GARoom();

        public event Action<GAPlayer> OnJoin;
        public event Action<GAPlayer> OnLeave;

        public void Disconnect(GameDisconnectedReason reason)
        {
            Debug.Log("PhotonNetwork.Disconnect " + reason);
            LocalRoom = new GARoom();
        }

        public void Join(GAPlayer player)
        {
            LocalRoom.PlayerCount++;
            OnJoin?.Invoke(player);
        }

        public void Leave(GAPlayer player)
        {
            LocalRoom.PlayerCount--;
            OnLeave?.Invoke(player);
        }
    }

    public class PhotonMatchmaking
    {
        public static PhotonMatchmaking Instance { get; } = new PhotonMatchmaking();

        public event Action OnPrepareToPlay;
        public event Action OnMatchCancelled;

        public void PrepareToPlay() { OnPrepareToPlay?.Invoke(); }

        public void CancelMatch() { OnMatchCancelled?.Invoke(); }
    }
}
