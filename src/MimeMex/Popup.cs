using UnityEngine;

namespace MimeMex
{
    /// <summary>
    /// Base class for popups: on every PopupController.OnPopupOpened event, a popup shows its panel
    /// if the event names its type and hides otherwise. isSelected tracks whether this popup is
    /// currently shown.
    /// </summary>
    public class Popup : MonoBehaviour
    {
        public bool isSelected;

        public PopupType type;

        public GameObject panel;

        public float animSpeed = 4f;

        public virtual void Handle_OnPopupOpened(PopupType popup)
        {
            if (popup != type)
            {
                Hide();
                return;
            }

            Render();

        }

        public virtual void Hide()
        {
            // The isSelected check means only a popup that is currently shown deactivates its
            // panel.
            if (isSelected)
            {
                isSelected = false;
                panel.SetActive(false);
            }
        }

        protected virtual void OnDisable()
        {
            PopupController.OnPopupOpened -= Handle_OnPopupOpened;
        }

        protected virtual void OnEnable()
        {
            PopupController.OnPopupOpened += Handle_OnPopupOpened;
        }

        public virtual void Render()
        {
            isSelected = true;
            panel.SetActive(true);
        }
    }
}
