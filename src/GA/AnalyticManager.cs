/*
 * Fans analytics calls out to a list of pluggable systems. AnalyticManager keeps analyticSystems
 * and forwards Init and each SendAnalyticMessage to every entry in list order; AnalatyicSystem is
 * the base type whose virtual methods only log when a subclass does not override them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GA
{
    namespace Analytic
    {

        [System.Serializable]
        public class AnalatyicSystem : MonoBase
        {
            public bool analyticActive = false;

            public virtual void Initalize(string userID)
            {
                Debug.LogFormat("System {0} hasn't public override void Initalize(string playerID)", userID);
            }

            public virtual void SendData(string eventID, object data)
            {
                Debug.LogFormat("System {0} hasn't public override void SendData(string eventID, object data)", name);
            }
        }

        public class AnalyticManager : MonoBase
        {
            private string userID;

            public List<AnalatyicSystem> analyticSystems;

            protected override void Start()
            {
                base.Start();

                AddListener("CONNECT_LOGINSUCCESS", LoginListener);
            }

            private void LoginListener(EventInfo info)
            {
            }


            public void Init(string userID)
            {
                this.userID = userID;

                for (int i = 0; i < analyticSystems.Count; i++)
                {
                    analyticSystems[i].Initalize(userID);
                }
            }

            /// <summary>
            /// Every system gets the same data object; analyticActive is not checked here, so any
            /// filtering is left to each system.
            /// </summary>
            public void SendAnalyticMessage(string eventID, object data)
            {
                for (int i = 0; i < analyticSystems.Count; i++)
                {
                    analyticSystems[i].SendData(eventID, data);
                }
            }
        }
    }
}
