/*
 * Runs the AR scene. On wake it hides the handled objects and wires the exit popup to both the
 * on-screen back button and the Escape key. Once started, it requests continuous autofocus when
 * Vuforia starts and again on every resume. A scanned tag is matched by its position in
 * ObjectMetadata to an object, which is then shown, named and voiced. The exit popup uses
 * HardButtonManager's action stack, whose top entry is swapped between the open and close actions
 * so that each press undoes the previous one.
 */
namespace GARRETRA.AR
{
	using GARRETRA.Utility;
	using UnityEngine;
	using UnityEngine.UI;
	using Vuforia;

	/// <summary>
	/// The script to handle objects appearance on scan
	/// </summary>
	public partial class ObjectAppearanceHandler : MonoBehaviour
	{
		/// <summary>
		/// Parallel to ObjectMetadata and AudioClips: the object at index i is shown when the tag
		/// ObjectMetadata[i] is scanned.
		/// </summary>
		public GameObject[] ObjectsToHandle;
		public string[] ObjectMetadata;
		public AudioDetail[] AudioClips;
		public Button BackButton;
		public Button FlashButton;

		private UnityEngine.Events.UnityAction OpenExitPopupAction;
		private UnityEngine.Events.UnityAction CloseExitPopupAction;

		/// <summary>
		/// Lets the parameterless ToggleFlashlight flip the torch; it is forced back to false when
		/// turning the torch on fails.
		/// </summary>
		private bool isTorchOn;

		private ARMinigameController minigameController;

		private void Awake()
		{
			this.minigameController = this.GetComponent<ARMinigameController>();
			this.HideObjects();
			this.SetNormalExitButton();
		}

		public void SetNormalExitButton()
		{
            UIGeneral.Instance.Touch();
			UIGeneral.Instance.Exit.InitView("Kamu yakin ingin keluar dari menu AR?", string.Empty);
			UIGeneral.Instance.Exit.SetConfirmExitBtnAction(delegate ()
			{
				this.CloseExitPopup();
				UIGeneral.Instance.Loading.LoadScene("MainMenuARStandalone", true);
			});
			UIGeneral.Instance.Exit.SetCancelExitBtnAction(delegate ()
			{
				this.CloseExitPopup();
			});
			this.OpenExitPopupAction = HardButtonManager.CreateAction(UIGeneral.Instance.Exit.Open);
			this.CloseExitPopupAction = HardButtonManager.CreateAction(UIGeneral.Instance.Exit.Close);
			// Only the open action is pushed here; OpenExitPopup and CloseExitPopup each pop the
			// top entry before pushing, so they rely on this entry being present.
			HardButtonManager.Instance.PushAction(this.OpenExitPopupAction);
			UIUtility.SetButtonAction(this.BackButton, this.OpenExitPopup);

			GameData.Instance.LastSceneType = SceneType.AR;

			AudioManager.Instance.Touch();
			ContentDataManager.Instance.UnloadUnusedResources();
		}

		private void Start()
		{
			UIGeneral.Instance.Loading.CloseLoadingPanel();

			VuforiaARController vuforiaARController = VuforiaARController.Instance;
			vuforiaARController.RegisterVuforiaStartedCallback(this.OnVuforiaStarted);
			vuforiaARController.RegisterOnPauseCallback(this.OnPaused);
		}

		private void OnDestroy()
		{
			this.ObjectsToHandle = null;
			this.ObjectMetadata = null;
			this.NameTextObject = null;
			this.AudioClips = null;
			this.BackButton = null;
		}

		private void OnVuforiaStarted()
		{
			bool focusModeSet = CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);

			if (!focusModeSet)
			{
				Debug.Log("Failed to request focus mode continuous auto");
			}
		}

		private void OnPaused(bool paused)
		{
			if (!paused) // resumed
			{
				// Set again autofocus mode when app is resumed
				bool focusModeSet = CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);

				if (!focusModeSet)
				{
					Debug.Log("Failed to request focus mode continuous auto");
				}
			}
		}

		/// <summary>
		/// Toggle the state of the flash torch
		/// </summary>
		/// <param name="toggle">The torch is on/off</param>
		public void ToggleFlashlight(bool toggle)
		{
			Debug.Log("Flashlight Requested: " + toggle);
			bool result = CameraDevice.Instance.SetFlashTorchMode(toggle);
			this.isTorchOn = toggle;

			// Button alpha shows the torch state: 192 when off, 255 when on, and 128 when turning
			// it on failed. For example, toggle true with SetFlashTorchMode returning false gives
			// alpha 128 and isTorchOn false.
			byte alphaAmount = 192;
			if (toggle)
			{
				alphaAmount = 255;
			}

			if (!result)
			{
				if (toggle)
				{
					Debug.Log("Failed to initialize torch on this camera");
					this.isTorchOn = false;
					alphaAmount = 128;
				}
			}

			if (this.FlashButton != null)
			{
				ColorBlock cb = this.FlashButton.colors;
				cb.normalColor = new Color32(255, 255, 255, alphaAmount);
				cb.highlightedColor = cb.normalColor;
				cb.pressedColor = cb.normalColor;
				this.FlashButton.image.color = cb.normalColor;
				this.FlashButton.colors = cb;
			}
		}

		public void ToggleFlashlight()
		{
			this.ToggleFlashlight(!this.isTorchOn);
		}

		private void Update()
		{
			if (UIGeneral.Instance.Loading.IsLoading)
			{
				return;
			}

			if (Input.GetKeyUp(KeyCode.Escape))
			{
                // The top action is swapped before it is invoked: if it is the open action, it is
                // replaced by the close action, so a second Escape closes what the first one
                // opened. Any other action on top is invoked with the stack left unchanged.
                UnityEngine.Events.UnityAction lastAction = HardButtonManager.Instance.PeekLastAction();
				if (lastAction == null)
				{
					return;
				}

				if (lastAction == this.OpenExitPopupAction)
				{
					HardButtonManager.Instance.PopLastAction();
					HardButtonManager.Instance.PushAction(this.CloseExitPopupAction);
				}
				else if (lastAction == this.CloseExitPopupAction)
				{
					HardButtonManager.Instance.PopLastAction();
					HardButtonManager.Instance.PushAction(this.OpenExitPopupAction);
				}

				lastAction();
			}
		}

		public void ShowObject(string tag)
		{
			// Scans are ignored while the minigame's start splash is active.
			if (this.minigameController.StartSplash.activeSelf)
			{
				return;
			}

			// IndexOf returns the first match, so with duplicate tags only the first matching
			// object is ever shown.
			int index = System.Array.IndexOf(this.ObjectMetadata, tag);

			Debug.Log("Scanned Data index: " + index);

			if (index > -1)
			{
				if (this.ObjectsToHandle.Length > index)
				{
					this.ObjectsToHandle[index].SetActive(true);

					if (this.NameTextObject != null)
					{
						this.NameTextObject.text = this.ObjectsToHandle[index].name;
					}

					if (this.AudioClips[index] != null)
					{
						AudioManager.Instance.PlaySFX(this.AudioClips[index], false);
					}
				}
				else
				{
					Debug.Log("There are no registered objects");
				}
			}
			else
			{
				Debug.Log("Tag " + tag + " is unregistered.");
			}
		}

		public void OpenExitPopup()
		{
			// Replaces the stack top with the close action so that Escape now closes the popup;
			// CloseExitPopup does the reverse.
			HardButtonManager.Instance.PopLastAction();
			HardButtonManager.Instance.PushAction(this.CloseExitPopupAction);
			UIGeneral.Instance.Exit.Open();
		}
		public void CloseExitPopup()
		{
			HardButtonManager.Instance.PopLastAction();
			HardButtonManager.Instance.PushAction(this.OpenExitPopupAction);
			UIGeneral.Instance.Exit.Close();
		}
	}
}
