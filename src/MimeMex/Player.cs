/*
 * Steers the player's unit from several inputs: direction-button events, D-pad events or swipes,
 * depending on the controller type, plus the keyboard arrow keys. Every path ends in the base
 * class's ChooseDirection, and Update calls Move once per frame. Initialize applies the selected
 * skin and addons and points the main camera's FollowingCamera at this unit.
 */
using UnityEngine;

namespace MimeMex
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class Player : Unit
    {
        public KeyCode down = KeyCode.S;

        public KeyCode left = KeyCode.A;

        public KeyCode right = KeyCode.D;

        public KeyCode up = KeyCode.W;

        /// <summary>
        /// Codes 0 to 3 pass straight through as integer directions. Code 4 tries Up and then
        /// Right, and code 5 tries Down and then Left; each call is made only if previousDirection
        /// differs from that direction when it is checked.
        /// </summary>
        private void DirectionHandler(int direction)
        {
            if (direction >= 0 && direction <= 3)
            {
                ChooseDirection(direction);
            }
            else if (direction == 4)
            {
                if (previousDirection != UnitDirection.Up)
                {
                    ChooseDirection(UnitDirection.Up);
                }

                if (previousDirection != UnitDirection.Right)
                {
                    ChooseDirection(UnitDirection.Right);
                }
            }
            else if (direction == 5)
            {
                if (previousDirection != UnitDirection.Down)
                {
                    ChooseDirection(UnitDirection.Down);
                }

                if (previousDirection != UnitDirection.Left)
                {
                    ChooseDirection(UnitDirection.Left);
                }
            }
        }

        public override void Initialize(int id, string name, GridPosition startPosition, UnitDirection startDirection)
        {
            base.Initialize(id, name, startPosition, startDirection);
            unitType = UnitType.Player;

            hasAddon1 = !string.IsNullOrEmpty(SkinHandler.instance.SelectedAddonOne);
            hasAddon2 = !string.IsNullOrEmpty(SkinHandler.instance.SelectedAddonTwo);
            headSpriteRenderer.sprite = SkinHandler.instance.GetPlayerSkin();
            // Only the default body sprite is tinted with the per-id color from Values; any other
            // skin keeps its own colors by using white.
            if (headSpriteRenderer.sprite.name.Contains("body_default"))
            {
                headSpriteRenderer.color = Values.instance.GetColor(id);
            }
            else
            {
                headSpriteRenderer.color = Color.white;
            }
            
            if (hasAddon1)
            {
                PlayAddon1(true);
            }

            if (hasAddon2)
            {
                PlayAddon2(true);
            }

            Camera.main.GetComponent<FollowingCamera>().SetTarget(transform);
            nameText.characterSize = 0.06f;
        }

        /// <summary>
        /// None is ignored; any other value is cast to its integer and passed to ChooseDirection.
        /// </summary>
        private void JoystickDPad_OnDPadDirectionChanged(DPadDirection direction)
        {
            if (direction != DPadDirection.None)
            {
                ChooseDirection((int)direction);
            }
        }

        private void OnDisable()
        {
            UIEventManager.OnDirectionButtonClick -= DirectionHandler;
            // Uses the same controller-type conditions as OnEnable, so the handlers added there
            // are the ones removed here.
            if(Values.instance.ControllerType == ControllerType.DPadLeft || Values.instance.ControllerType == ControllerType.DPadRight)
            {
                JoystickDPad.OnDPadDirectionChanged -= JoystickDPad_OnDPadDirectionChanged;
            }
            if (Values.instance.ControllerType == ControllerType.Swipe)
            {
                SwipeManager.OnSwipeDetected -= SwipeManager_OnSwipeDetected;
            }
        }

        private void OnEnable()
        {
            UIEventManager.OnDirectionButtonClick += DirectionHandler;
            if (Values.instance.ControllerType == ControllerType.DPadLeft || Values.instance.ControllerType == ControllerType.DPadRight)
            {
                JoystickDPad.OnDPadDirectionChanged += JoystickDPad_OnDPadDirectionChanged;
            }
            if (Values.instance.ControllerType == ControllerType.Swipe)
            {
                SwipeManager.OnSwipeDetected += SwipeManager_OnSwipeDetected;
            }
        }

        private void SwipeManager_OnSwipeDetected(Swipe swipeDirection)
        {
            switch (swipeDirection)
            {
                case Swipe.Up:
                    ChooseDirection(UnitDirection.Up);
                    break;

                case Swipe.Down:
                    ChooseDirection(UnitDirection.Down);
                    break;

                case Swipe.Left:
                    ChooseDirection(UnitDirection.Left);
                    break;

                case Swipe.Right:
                    ChooseDirection(UnitDirection.Right);
                    break;
            }
        }

        private void Update()
        {
            // The else-if chain handles at most one arrow key per frame, checked in the order
            // Left, Right, Up, Down. It goes through the D-pad handler whatever the controller
            // type is.
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                JoystickDPad_OnDPadDirectionChanged(DPadDirection.Left);
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                JoystickDPad_OnDPadDirectionChanged(DPadDirection.Right);
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                JoystickDPad_OnDPadDirectionChanged(DPadDirection.Up);
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                JoystickDPad_OnDPadDirectionChanged(DPadDirection.Down);
            }

            Move();
        }
    }
}
