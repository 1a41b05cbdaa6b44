/*
 * Sets up the Coloring AR scene's exit flow and paints decoration models with the captured
 * coloring texture. Awake configures the shared exit dialog and pushes an "open popup" action onto
 * HardButtonManager's stack. OpenExitPopup, CloseExitPopup and the Escape handling in Update each
 * swap the top entry between the open and close actions, so the top entry names what the next back
 * press should do. Start applies GameData.ColoringARTexture to every renderer under objects tagged
 * Decoration, closes the loading panel and only then enables Update.
 */
using com.kleberswf.lib.core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GARRETRA.AssetBundleSystem;
using GARRETRA.Utility;

namespace GARRETRA.ColoringAR
{
    public class SceneLoadController : Singleton<SceneLoadController>
    {
        [SerializeField]
        private Button _backButton;
        private GameObject exitDialogue = null;
        private Texture2D texture;
        private GameObject[] targetModel;
        private System.Action<bool> restrictGameActionCallBack = null;
        private bool EnableAction { get; set; }

        private UnityAction OpenExitPopupAction;
        private UnityAction CloseExitPopupAction;

        #region UNITY MONOBEHAVIOUR METHODS

        protected override void Awake()
        {
            base.Awake();
            Singleton<UIGeneral>.Instance.Touch();
            Singleton<UIGeneral>.Instance.Exit.InitView("Kamu yakin ingin keluar dari menu Coloring AR?",string.Empty);
            // Confirming first restores the stack via CloseExitPopup, then unloads the Coloring AR
            // bundle and returns to the main panel.
            Singleton<UIGeneral>.Instance.Exit.SetConfirmExitBtnAction(() =>
             {
                 CloseExitPopup();
                 Singleton<AssetBundleManager>.Instance.UnloadColoringAR();
                 SceneManagerExtensionMethods.GoToMainPanel();
             });
            Singleton<UIGeneral>.Instance.Exit.SetCancelExitBtnAction(() =>
             {
                 CloseExitPopup();
             });

            // Both wrapped actions are kept as fields so Update can compare them by reference
            // against the stack's top entry.
            OpenExitPopupAction = HardButtonManager.CreateAction(Singleton<UIGeneral>.Instance.Exit.Open);
            CloseExitPopupAction = HardButtonManager.CreateAction(Singleton<UIGeneral>.Instance.Exit.Close);
            // This is the only push in Awake; later swaps assume this entry is on top of the
            // stack.
            Singleton<HardButtonManager>.Instance.PushAction(OpenExitPopupAction);

            _backButton.SetButtonAction(OpenExitPopup);
            Singleton<AudioManager>.Instance.Touch();
        }

        void Start()
        {
            texture = Singleton<GameData>.Instance.ColoringARTexture;
            if (texture != null)
            {
                targetModel = GameObject.FindGameObjectsWithTag("Decoration");
                foreach (var obj in targetModel)
                {
                    // Passing true includes renderers on inactive children.
                    var renderers = obj.GetComponentsInChildren<Renderer>(true);
                    foreach (var rend in renderers)
                    {
                        // sharedMaterial edits the shared material, so every renderer using that
                        // material shows the new texture.
                        rend.sharedMaterial.mainTexture = texture;
                    }
                }
            }
            Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
            EnableAction = true;
        }

        void Update()
        {
            // Escape is ignored while loading and until Start has finished.
            if (Singleton<UIGeneral>.Instance.Loading.IsLoading || !EnableAction)
                return;
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                UnityAction lastAction = Singleton<HardButtonManager>.Instance.PeekLastAction();
                if (lastAction == null)
                {
                    return;
                }
                else if (lastAction == OpenExitPopupAction)
                {
                    // The top entry is swapped before the captured action runs. If Open was on
                    // top, Close is pushed and then the dialog opens, so the next Escape closes
                    // it.
                    Singleton<HardButtonManager>.Instance.PopLastAction();
                    Singleton<HardButtonManager>.Instance.PushAction(CloseExitPopupAction);
                }
                else if(lastAction == CloseExitPopupAction)
                {
                    Singleton<HardButtonManager>.Instance.PopLastAction();
                    Singleton<HardButtonManager>.Instance.PushAction(OpenExitPopupAction);
                }

                // Any other top action runs without a swap.
                lastAction();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _backButton = null;
            exitDialogue = null;
            texture = null;
            targetModel = null;
        }
        #endregion
        public void OpenExitPopup()
        {
            // Pops whatever is on top, which the flow expects to be the open action, and replaces
            // it with the close action.
            Singleton<HardButtonManager>.Instance.PopLastAction();
            Singleton<HardButtonManager>.Instance.PushAction(CloseExitPopupAction);
            Singleton<UIGeneral>.Instance.Exit.Open();
        }

        public void CloseExitPopup()
        {
            Singleton<HardButtonManager>.Instance.PopLastAction();
            Singleton<HardButtonManager>.Instance.PushAction(OpenExitPopupAction);
            Singleton<UIGeneral>.Instance.Exit.Close();
        }
    }
}
