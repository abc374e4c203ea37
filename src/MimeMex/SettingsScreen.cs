/*
 * Manages the settings screen where the player chooses left D-pad, right D-pad or swipe controls.
 * The choice is kept in PlayerPrefs under "ControllerType" and copied into Values.instance. Awake
 * sets up the single instance; if no choice has been stored yet, it stores a default and flags
 * showChooseController. Start sets the localised labels, wires each toggle to save its controller
 * when switched on and to dim its title and image when off, and selects the stored choice. It also
 * makes the grid cells square so they fill the row. While enabled, it listens to
 * UIScreenController.OnScreenChanged to fade the screen in, re-sync the toggles and hide the
 * screen on leaving.
 */
namespace MimeMex
{
	using DG.Tweening;
	using UnityEngine;
	using UnityEngine.UI;
	using System;

	public class SettingsScreen : MonoBehaviour
	{
		public static SettingsScreen instance = null;			// only instance of this class is allowed. It will persist.

		public ControllerType CurrentController
		{
			get
			{
                string type = PlayerPrefs.GetString("ControllerType", "DPadRight");
				// A missing key reads as "DPadRight"; a stored string that is not a ControllerType
				// name makes Enum.Parse throw.
				return (ControllerType) Enum.Parse (typeof(ControllerType), type);
			}
			set
			{
				// Updates the runtime value and the saved value together, so the two stay in step.
				Values.instance.ControllerType = value;
                PlayerPrefs.SetString("ControllerType", value.ToString());
			}
		}
		public bool showChooseController = false;				// indicate whether to show choose controller screen or not

		public ToggleGroup controllerTypeToggleGroup;			// toggle group for controller type

		public Text swipeToggleTitle;							// title for swipe toggle
		public Toggle swipeToggle;								// contains swipe type controller

		public Text dpadLeftTitle;								// title for left dpad toggle
		public Toggle dpadLeftToggle;							// contains left dpad type controller

		public Text dpadRightTitle;								// title for right dpad toggle
		public Toggle dpadRightToggle;							// contains right dpad type controller
		public GridLayoutGroup grid;

		public Color32 selectedColor = new Color32(255, 255, 255, 255);
        public Color32 normalUnselectedColor = new Color32(168,170,168,255);
		public Image dpadLeftImage;
		public Image dpadRightImage;
		public Image swipeImage;
		
		

		public Text okButtonText;

		public GameObject settingScreen;

		void Awake ()
		{
			//check if instance already exists
			if (instance == null)
			{
				instance = this;										// if instance not exist then create one
			}
			else if (instance != this)
			{
				Destroy(gameObject);								// if instance already exists then destroy this one
			}

			// Cleared on every Awake, so it is true only when the key was missing at this start.
			showChooseController = false;
			
			// Runs when no controller has been saved yet; storing one here means HasKey is true
			// from now on.
			if (!PlayerPrefs.HasKey("ControllerType"))
			{
				showChooseController = true;

				if (UIScreenController.instance.SessionCount <= 1)
				{
					CurrentController = ControllerType.DPadRight;
				}
				else
				{
					CurrentController = ControllerType.DPadRight;
				}
			}
		}

		/// <summary>
		/// Fades in only on entry from another screen; if settings is shown again while already
		/// current, only the toggles are re-synced.
		/// </summary>
		private void Handle_OnScreenChange(UIScreenType current, UIScreenType previous)
		{
			if (current == UIScreenType.Settings)
			{
				if (previous != UIScreenType.Settings)
				{
					settingScreen.SetActive(true);
					DOTween.To(()=> settingScreen.GetComponent<CanvasGroup>().alpha,
					           x=> settingScreen.GetComponent<CanvasGroup>().alpha = x,
					           1, 1.0f);
				}

				showChooseController = false;

				PopupController.instance.ChangeControllerShowed = true;

				// Reads the saved choice again, so the toggles show what is stored even if
				// Values.instance was changed elsewhere.
				ControllerType controller = CurrentController;
				Values.instance.ControllerType = controller;

				switch(controller)
				{
				case ControllerType.DPadLeft:
					dpadLeftToggle.isOn = true;
					break;

				case ControllerType.DPadRight:
						dpadRightToggle.isOn = true;
					break;

				case ControllerType.Swipe:
						swipeToggle.isOn = true;
					break;
				}
			}
			else if(previous == UIScreenType.Settings)
			{
				DOTween.To(()=> settingScreen.GetComponent<CanvasGroup>().alpha,
				           x=> settingScreen.GetComponent<CanvasGroup>().alpha = x,
				           0, 1.0f);
				//fade out the game screen
				settingScreen.SetActive(false);
			}
		}

		/// <summary>
		/// Subscribing in OnEnable and unsubscribing here keeps a disabled or destroyed object from
		/// getting screen events and from being added twice.
		/// </summary>
		void OnDisable()
		{
			UIScreenController.OnScreenChanged -= Handle_OnScreenChange;
		}
		
		void OnEnable()
		{
			UIScreenController.OnScreenChanged += Handle_OnScreenChange;
		}
			void Start ()
		{
			ControllerType controller = CurrentController;
			Values.instance.ControllerType = controller;

			swipeToggleTitle.text = LanguageHandler.language.settings.swipe;
			dpadLeftTitle.text = LanguageHandler.language.settings.leftDPad;
			dpadRightTitle.text = LanguageHandler.language.settings.rightDPad;

			// The listeners are added before the switch below, so setting the stored toggle's isOn
			// fires them and styles that toggle at start-up.
			dpadLeftToggle.onValueChanged.AddListener((bool isOn) =>
			{
				Color color = dpadLeftTitle.color;

				if (isOn)
				{
					// A selected entry gets a title alpha of 1 and selectedColor; a deselected one
					// gets alpha 0.5 and normalUnselectedColor.
					color.a = 1;

					// Switching a toggle on saves the controller at once, through the
					// CurrentController setter.
					CurrentController = ControllerType.DPadLeft;
                    dpadLeftImage.color = selectedColor;

				}
				else
				{
					color.a = 0.5f;

                    dpadLeftImage.color = normalUnselectedColor;
				}

				dpadLeftTitle.color = color;
			});

			dpadRightToggle.onValueChanged.AddListener((bool isOn) => 
			{   
				Color color = dpadLeftTitle.color;
				if (isOn)
				{
					color.a = 1;
                    CurrentController = ControllerType.DPadRight;
                    dpadRightImage.color = selectedColor;
				}
				else
				{
					color.a = 0.5f;
                    dpadRightImage.color = normalUnselectedColor;
				}

				dpadRightTitle.color = color;
			});

			swipeToggle.onValueChanged.AddListener((bool isOn) => 
			{
				Color color = dpadLeftTitle.color;
                if (isOn)
                {
                    color.a = 1;
                    CurrentController = ControllerType.Swipe;
                    swipeImage.color = selectedColor;
                }
                else
                {
                    color.a = 0.5f;
                    swipeImage.color = normalUnselectedColor;
                }
					swipeToggleTitle.color = color;
			});

			// Must come after the AddListener calls; otherwise the first selection would not run
			// the styling and saving code.
			switch(controller)
			{
			case ControllerType.DPadLeft:
				dpadLeftToggle.isOn = true;
				break;

			case ControllerType.DPadRight:
				dpadRightToggle.isOn = true;
				break;

			case ControllerType.Swipe:
				swipeToggle.isOn = true;
				break;
			}

			RectTransform rect = grid.transform as RectTransform;
			int count = rect.childCount;
			// Divides the row width among the children after spacing: width 600, 3 children and
			// spacing 30 give (600 − 90) / 3 = 170.
			float size = (rect.rect.width - (count * grid.spacing.x)) / count;
			// ratio compares the new cell size with the old one, e.g. 170 / 200 = 0.85. The
			// titles' y offset is scaled by it, so they keep their place relative to the resized
			// cells.
			float ratio = size / grid.cellSize.x;
			grid.cellSize = new Vector2(size, size);
			// All three titles take the swipe title's scaled position, so they line up at the same
			// height.
			Vector3 currentPosition = (swipeToggleTitle.transform as RectTransform).anchoredPosition;
			currentPosition.y *= ratio;

			(swipeToggleTitle.transform as RectTransform).anchoredPosition = currentPosition;
			(dpadLeftTitle.transform as RectTransform).anchoredPosition = currentPosition;
			(dpadRightTitle.transform as RectTransform).anchoredPosition = currentPosition;
			
			okButtonText.text = LanguageHandler.language.settings.ok;
		}
	}
}
