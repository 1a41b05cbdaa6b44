/*
 * Holds per-card data for AR targets and a lookup from each card's MetaData string to its
 * CardData, built from ARCardData. GenerateDictionary builds that lookup and hides every card's
 * object and props. GetCard serves lookups, ResetObjectVisibility hides objects and stops their
 * voice, and InitializeAudioClips loads voice files by web request into each card's
 * VoiceAudio.Clip.
 */
using com.kleberswf.lib.core;
using GARRETRA.AR;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
namespace GARRETRA.AR
{
    /// <summary>
    /// MetaData is the lookup key; AnswerDuration feeds the display time computed in
    /// ARMinigameController.PlayCardVisuals.
    /// </summary>
    [System.Serializable]
    public class CardData
    {
        public string MetaData;
        public string CardTitle;
        [TextArea]
        public string TextContent;
        public GameObject RelatedObject;

        public List<GameObject> PropObjects;

        public string AnimatorStateName;
        public string AnimatorKeyName;

        public AudioDetail VoiceAudio;

        public float AnswerDuration = 10;
    }

public partial class MinigameCardDatabase : MonoBehaviour
{
    /// <summary>
    /// Keyed by MetaData and rebuilt from scratch on each GenerateDictionary call.
    /// </summary>
    public CardDataDictionary CardDictionary;


    private void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        GenerateDictionary();
    }

    /// <summary>
    /// Loads the voice clips set on the cards, and starts an asynchronous load for each card's voice
    /// file. Only .mp3 and .wav paths are loaded, and others keep their current Clip. Failures are only logged.
    /// </summary>
    public void InitializeAudioClips()
    {
        if(ARCardData == null)
        {
            return;
        }

        StartCoroutine(AudioLoadCoroutine());

        for (int i = 0; i < ARCardData.Count; i++)
        {
            // index copies the loop variable because the for-loop's i is shared by all iterations;
            // without the copy, each callback would read its final value.
            int index = i;
            if (!string.IsNullOrEmpty(ARCardData[i].VoiceAudio.AudioPath))
            {
                string extension = System.IO.Path.GetExtension(ARCardData[i].VoiceAudio.AudioPath);

                // The extension comparison is case-sensitive, so a path ending in ".MP3" matches
                // neither branch.
                if (string.Equals(extension, ".mp3"))
                {
                    var browser = StaticCoroutine.StartStaticCoroutine(ClipBrowser.GetWebRequest(ARCardData[i].VoiceAudio.AudioPath, AudioType.MPEG));

                    browser.SetupHandler(ARCardData[i].VoiceAudio.AudioPath, (DownloadHandlerAudioClip result) =>
                    {
                        ARCardData[index].VoiceAudio.Clip = result.audioClip;
                    }, 
                    (UnityWebRequest request) =>
                    {
                        Debug.LogWarning(request.error );
                    });
                }

                if (string.Equals(extension, ".wav"))
                {
                    var browser = StaticCoroutine.StartStaticCoroutine(ClipBrowser.GetWebRequest(ARCardData[i].VoiceAudio.AudioPath, AudioType.WAV));
                    browser.SetupHandler(ARCardData[i].VoiceAudio.AudioPath, (DownloadHandlerAudioClip result) =>
                    {
                        ARCardData[index].VoiceAudio.Clip = result.audioClip;
                    }, (UnityWebRequest request) =>
                    {
                        Debug.LogWarning(request.error);
                    });
                }

            }
        }
    }

    /// <summary>
    /// Hides each card's related object while building; props are only touched when RelatedObject
    /// is set.
    /// </summary>
    public void GenerateDictionary()
    {
        CardDictionary = new CardDataDictionary();

        for (int i = 0; i < ARCardData.Count; i++)
        {
            if (ARCardData[i].RelatedObject)
            {
                ARCardData[i].RelatedObject.SetActive(false);

                for (int j = 0; j < ARCardData[i].PropObjects.Count; j++)
                {
                    if (ARCardData[i].PropObjects[j] != null)
                    {
                        ARCardData[i].PropObjects[j].SetActive(false);
                    }
                }
            }

            CardDictionary.Add(ARCardData[i].MetaData, ARCardData[i]);
        }
    }

    /// <summary>
    /// Returns null when no card has this metadata.
    /// </summary>
    public CardData GetCard(string metaData)
    {
        CardData selectedCardData;

        if (CardDictionary.TryGetValue(metaData, out selectedCardData))
        {
            return selectedCardData;
        }

        return null;
    }

    /// <summary>
    /// Hides every card object and its props and stops each card's voice; used between questions
    /// and when leaving free view.
    /// </summary>
    public void ResetObjectVisibility()
    {
        if (ARCardData.Count == 0)
        {
            return;
        }

        for (int i = 0; i < ARCardData.Count; i++)
        {
            if (ARCardData[i].RelatedObject != null)
            {
                ARCardData[i].RelatedObject.SetActive(false);

                if(ARCardData[i].PropObjects.Count > 0)
                {
                    for (int j = 0; j < ARCardData[i].PropObjects.Count; j++)
                    {
                        ARCardData[i].PropObjects[j].SetActive(false);
                    }
                }
            }

            if (ARCardData[i].VoiceAudio != null)
            {
                Singleton<AudioManager>.Instance.StopSFX(ARCardData[i].VoiceAudio);
            }
        }
    }
}
}
