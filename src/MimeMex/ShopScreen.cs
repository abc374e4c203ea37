/*
 * Shows and hides the shop screen in response to UIScreenController.OnScreenChanged, fading its
 * CanvasGroup in on entry. Each time the shop becomes current, it re-centres the skin list on the
 * selected skin. While enabled, it also subscribes to SkinHandler.OnSkinUpdated, whose handler
 * here only logs. The screen handler and the enable and disable hooks are virtual, so subclasses
 * can extend them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace MimeMex
{
    public class ShopScreen : MonoBehaviour
    {
        public GameObject shopScreen;
        public Image currentSkinImage;
        private Rect rect;
        public SkinListView skinListView;
        // Use this for initialization
        private void Awake()
        {
            // Awake calls the skin handler once directly, before any skin event can arrive.
            SkinHandler_OnSkinUpdated();
        }

        /// <summary>
        /// Virtual so that a subclass can add its own reaction to screen changes.
        /// </summary>
        public virtual void Handle_OnScreenChange(UIScreenType current, UIScreenType previous)
        {
            if (current == UIScreenType.Shop)
            {
                Debug.Log("SkinsOpened");
                // Runs on every Shop event, including one where the previous screen was also Shop,
                // so the selected skin is centred each time.
                skinListView.MakeSelectedCenter();
                // The fade-in runs only on entry from another screen, not when the shop is shown
                // again from itself.
                if (previous != UIScreenType.Shop)
                {
                    shopScreen.SetActive(true);
                    DOTween.To(() => shopScreen.GetComponent<CanvasGroup>().alpha,
                               x => shopScreen.GetComponent<CanvasGroup>().alpha = x,
                               1, 1.0f);
                }
            }
            else if (previous == UIScreenType.Shop)
            {
                DOTween.To(() => shopScreen.GetComponent<CanvasGroup>().alpha,
                           x => shopScreen.GetComponent<CanvasGroup>().alpha = x,
                           0, 1.0f);
                //fade out the game screen
                shopScreen.SetActive(false);
            }
        }

        protected virtual void OnDisable()
        {
            UIScreenController.OnScreenChanged -= Handle_OnScreenChange;
            SkinHandler.OnSkinUpdated -= SkinHandler_OnSkinUpdated;
        }

        /// <summary>
        /// Subscribes on enable and unsubscribes in OnDisable, so each handler is registered once
        /// while the object is active.
        /// </summary>
        protected virtual void OnEnable()
        {
            UIScreenController.OnScreenChanged += Handle_OnScreenChange;
            SkinHandler.OnSkinUpdated += SkinHandler_OnSkinUpdated;
        }

        private void SkinHandler_OnSkinUpdated()
        {
            Debug.Log("SkinHandler_OnSkinUpdated");
        }
    }
}
