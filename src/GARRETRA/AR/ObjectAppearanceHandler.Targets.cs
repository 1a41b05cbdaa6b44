/*
 * Routes AR target detection into the card UI. AppearTarget looks up the target's card by prefab
 * name and fills the name and info text. During a round it passes the name to
 * ARMinigameController.CheckAnswer; otherwise it shows the free-view popup and object. HideObjects
 * handles target loss by replaying card visuals during a round, or by restoring the normal exit
 * view otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using com.kleberswf.lib.core;
using UnityEngine.Networking;
using UnityEngine.Events;
using GARRETRA.Utility;
using TMPro;

namespace GARRETRA.AR
{
    public partial class ObjectAppearanceHandler : MonoBehaviour
    {
        public GameObject AppearanceObject;
        public GameObject InfoPanelObject;
        public GameObject ExitButtonObject;
        public GameObject PopupModalObject;
        public TextMeshProUGUI NameTextObject;

        /// <summary>
        /// The prefab's name must equal a card's MetaData; with no matching card, contentText stays
        /// empty. The dictionary is rebuilt here if it has no entries.
        /// </summary>
        public void AppearTarget(GameObject prefab)
        {
            AppearanceObject.SetActive(true);

            MinigameCardDatabase cardDB = GetComponent<MinigameCardDatabase>();
            ARMinigameController gameController = GetComponent<ARMinigameController>();

            string contentText = string.Empty;
            if (cardDB.CardDictionary.Count == 0)
            {
                cardDB.GenerateDictionary();
            }

            CardData targetCardData = cardDB.GetCard(prefab.name);
            if (targetCardData != null)
            {
                contentText = targetCardData.TextContent;
            }

            NameTextObject.text = prefab.name;
            InfoPanelObject.GetComponentInChildren<Text>(true).text = contentText;

            // CheckAnswer never sets IsMinigameStarted, so exactly one of these two branches runs.
            if (gameController.IsMinigameStarted)
            {
                gameController.CheckAnswer(prefab.name);
            }

            if (!gameController.IsMinigameStarted)
            {
                PopupModalObject.SetActive(true);
                InfoPanelObject.SetActive(false);
                ExitButtonObject.SetActive(true);
                gameController.ShowObjectFromMinigame(prefab.name);
            }
        }

        public void ClosePopup()
        {
            InfoPanelObject.SetActive(false);
            PopupModalObject.SetActive(true);
            ExitButtonObject.SetActive(true);
        }

        public void HideObjects()
        {
            if (AppearanceObject != null)
            {
                AppearanceObject.SetActive(false);
            }

            ARMinigameController gameController = GetComponent<ARMinigameController>();
            if (gameController.IsMinigameStarted)
            {
                // Target loss during a round calls PlayCardVisuals with no animation or sound
                // delay, which also restarts the controller's timers.
                gameController.PlayCardVisuals(0,0);
            }
            else
            {
                if (ExitButtonObject != null && PopupModalObject != null)
                {
                    SetNormalExitButtonView();
                    gameController.HideMinigameObjects();
                }
            }


        }

        /// <summary>
        /// Hides the popup and exit button and shows the info panel, the layout used when not
        /// viewing a card.
        /// </summary>
        public void SetNormalExitButtonView()
        {
            PopupModalObject.SetActive(false);
            InfoPanelObject.SetActive(true);
            ExitButtonObject.SetActive(false);
        }
    }
}
