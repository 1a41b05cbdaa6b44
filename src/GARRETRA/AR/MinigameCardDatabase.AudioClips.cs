/*
 * Loads or unloads the voice audio data of every card in ARCardData inside one coroutine. Each
 * clip is processed one at a time, and the coroutine waits until that clip reaches the target load
 * state before moving to the next. UnloadAudioClips starts the unload pass, while the parameter's
 * default of true selects the load pass. Null clips and clips already in the target state are
 * skipped, and the final log reports the accumulated elapsedTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.AR
{
    public partial class MinigameCardDatabase : MonoBehaviour
    {
        public List<CardData> ARCardData;

        /// <summary>
        /// Runs the unload pass as a coroutine, so it returns at once and clips are unloaded over
        /// the following frames.
        /// </summary>
        public void UnloadAudioClips()
        {
            StartCoroutine(AudioLoadCoroutine(false));
        }

        /// <summary>
        /// isLoad picks the pass: true calls LoadAudioData and waits for Loaded, while false calls
        /// UnloadAudioData and waits for Unloaded.
        /// </summary>
        IEnumerator AudioLoadCoroutine(bool isLoad = true)
        {
            float elapsedTime = 0;

            if (isLoad)
            {
                Debug.Log("Loading minigame audio data...");

                for (int i = 0; i < ARCardData.Count; i++)
                {
                    if (ARCardData[i].VoiceAudio.Clip == null)
                        continue;

                    if (ARCardData[i].VoiceAudio.Clip.loadState == AudioDataLoadState.Loaded)
                        continue;

                    ARCardData[i].VoiceAudio.Clip.LoadAudioData();
                    // The lambda captures the loop variable i by reference, but the coroutine
                    // stays suspended at this yield until the condition holds, so i still points
                    // at the clip that was just requested.
                    yield return new WaitUntil(() => ARCardData[i].VoiceAudio.Clip.loadState == AudioDataLoadState.Loaded);

                    elapsedTime += Time.deltaTime;
                }
            }
            else
            {
                Debug.Log("Unloading minigame audio data...");

                for (int i = 0; i < ARCardData.Count; i++)
                {
                    if (ARCardData[i].VoiceAudio.Clip == null)
                        continue;

                    if (ARCardData[i].VoiceAudio.Clip.loadState == AudioDataLoadState.Unloaded)
                        continue;

                    ARCardData[i].VoiceAudio.Clip.UnloadAudioData();
                    yield return new WaitUntil(() => ARCardData[i].VoiceAudio.Clip.loadState == AudioDataLoadState.Unloaded);

                    elapsedTime += Time.deltaTime;
                }
            }

            // Waits one more frame before logging completion.
            yield return null;
            Debug.Log("[Audio] Audio processing has been completed in " + elapsedTime + " seconds.");
        }
    }
}
