/*
 * A popup with close, Facebook and Twitter buttons; closing it closes every popup through
 * PopupController, and the sharing and Start methods have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MimeMex
{
    public class OnlineUnlockedPopup : Popup
    {
        public Button closeButton;

        public Button facebookButton;

        public Text messageOne;

        public Text title;

        public Button twitterButton;

        private void Handle_Close()
        {
            PopupController.instance.CloseAll();
        }

        public void ShareOnFacebook()
        {

        }

        public void ShareOnTwitter()
        {
            
        }

        private void Start()
        {
            
        }
    }
}
