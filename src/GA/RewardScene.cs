/*
 * Scene that shows a CombinedRewardPopup: Init opens it, Exit closes it, and Update does nothing.
 */
using UnityEngine;

namespace GA
{
    public class RewardScene : IScene
    {
        private CombinedRewardPopup panel;

        public RewardScene()
        {
            Name = "RewardScene";

            // The popup is looked up once here, so it must already be in the loaded Unity scene
            // when this constructor runs.
            panel = Object.FindObjectOfType(typeof(CombinedRewardPopup)) as CombinedRewardPopup;
            if (panel == null)
            {
                Debug.Log("Can't Find RewardPanel");
            }
        }

        public override void Init()
        {
            Debug.Log("RewardScene Init");
            panel.Open();
        }

        public override void Exit()
        {
            panel.Close();
        }

        public override void Update()
        {
        }
    }
}
