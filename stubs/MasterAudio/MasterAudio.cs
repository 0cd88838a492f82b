// Stand-in for the MasterAudio kit: it prints the sounds it plays. Nothing is heard, so every
// sound is over as soon as it starts.
using System.Collections;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        public static void PlaySound(string soundGroupName) { Debug.Log("MasterAudio.PlaySound " + soundGroupName); }

        public static float GetVariationLength(string soundGroupName, string variationName) { return 0f; }

        public static IEnumerator PlaySoundAndWaitUntilFinished(string soundGroupName)
        {
            PlaySound(soundGroupName);
            yield break;
        }
    }
}
